using System;
using System.Threading.Tasks;

namespace WELDEREX.SIOT.Client.Http.RequestProvider
{
    /// <summary>
    /// Http请求调度器。
    /// </summary>
    public interface IHttpRequestProvider
    {
        /// <summary>
        /// Http提交数据
        /// </summary>
        /// <param name="uri">URL地址</param>
        /// <param name="content">提交数据的内容</param>
        /// <param name="traceId">服务端用于标识追踪请求过程的唯一标识，不指定则由其内部生成</param>
        /// <returns>返回一个表示内部请求的任务，包含了string.</returns>
        Task<string> PostAsync(string uri, string content, Guid? traceId = default);

        /// <summary>
        /// Http提交数据
        /// </summary>
        /// <param name="uri">URL地址</param>
        /// <param name="content">提交数据的内容</param>
        /// <param name="traceId">服务端用于标识追踪请求过程的唯一标识，不指定则由其内部生成</param>
        /// <returns>返回一个表示内部请求的任务，包含了string.</returns>
        Task<string> PostAsync(string uri, string content, string traceId);
    }
}
