/*
 * Sends a POST with HttpClient and retries on any exception, including the one
 * EnsureSuccessStatusCode raises for a non-success status. A non-blank body goes out as UTF-8 JSON
 * with a traceId header that is new on each attempt; a blank body sends no content and no header.
 * The first successful response body is returned. If every attempt fails, the last exception is
 * thrown, and logging is skipped when no logger was given.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WELDEREX.SIOT.Client;

namespace WELDEREX.SIOT.Client.Http.RequestProvider
{
    /// <summary>
    /// Dotnet HTTP Post调度器
    /// </summary>
    public class DotnetHttpRequestProvider : IHttpRequestProvider
    {

        /// <summary>
        /// May be null, and every use below is guarded.
        /// </summary>
        ISiotClientLogger _logger;
        /// <summary>
        /// 与RESTful服务交互的客户端。
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// 提交数据格式为json
        /// </summary>
        public const string JsonMediaType = "application/json";


        //最大重连次数
        private int _maxReconnectCount = 2;
        //重连等待时间
        private int _reconnectTimeout = 1000;

        /// <summary>
        /// HttpRequestProvider构造函数。
        /// </summary>
        /// <param name="httpClient">与RESTful服务交互的客户端。</param>
        /// <param name="logger">SIOT库内部日志器</param>
        /// <param name="maxReconnectCount">连接异常后重试最大次数</param>
        /// <param name="reconnectTimeout">每次重连等待时间</param>
        public DotnetHttpRequestProvider(HttpClient httpClient,
           ISiotClientLogger logger = null, int maxReconnectCount = 2, int reconnectTimeout = 1000
            )
        {
            // The caller's HttpClient is used as given, so its Timeout and BaseAddress govern
            // every request.
            _httpClient = httpClient;
            _logger = logger;
            // Same clamping as the native provider: at least one attempt and at least 100 ms
            // between attempts.
            _maxReconnectCount = Math.Max(0, maxReconnectCount);
            _reconnectTimeout = Math.Max(100, reconnectTimeout);
        }


        /// <summary>
        /// 提交数据
        /// </summary>
        /// <param name="uri">URL地址</param>
        /// <param name="content">提交数据的内容</param>
        /// <param name="traceId">服务端用于标识追踪请求过程的唯一标识，不指定则由其内部生成</param>
        /// <returns>返回一个表示内部请求的任务，包含了string.</returns>
        public async Task<string> PostAsync(string uri, string content, Guid? traceId = null)
           => await this.PostAsync(uri, content, traceId?.ToString());


        /// <summary>
        /// 提交数据
        /// </summary>
        /// <param name="uri">URL地址</param>
        /// <param name="content">提交数据的内容</param>
        /// <param name="traceId">服务端用于标识追踪请求过程的唯一标识，不指定则由其内部生成</param>
        /// <returns>返回一个表示内部请求的任务，包含了string.</returns>
        public async Task<string> PostAsync(string uri, string content, string traceId)
        {

            HttpContent httpContent = null;

            Exception lastException = null;
            int reconnectCount = 0;

            DateTime start = DateTime.Now;

            // Allows up to _maxReconnectCount + 1 attempts, so the default 2 allows three. Only a
            // successful return leaves the loop early.
            while (reconnectCount <= _maxReconnectCount)
            {

                reconnectCount++;

                if (traceId == null)
                    traceId = Guid.NewGuid().ToString();
                // The prefix is shared by all attempts of this call, and the GUID suffix is new on
                // each attempt.
                string traceIdStr = $"{traceId}_{Guid.NewGuid()}";


                try
                {

                    // Trace level logs the request body; info level logs only the path, the client
                    // timeout and the trace id.
                    if (_logger != null && _logger.IsEnableTrace)
                        _logger.LogTrace($"POST -> {uri}    timeOut: {_httpClient.Timeout}{Environment.NewLine}traceId: {traceIdStr}{Environment.NewLine}request content: {content}");
                    else if (_logger != null && _logger.IsEnableInfo)
                        _logger.LogInfo($"POST -> {uri}    timeOut: {_httpClient.Timeout}{Environment.NewLine}traceId: {traceIdStr}");


                    // Null or whitespace-only content leaves httpContent null, so the POST carries
                    // no body and no traceId header.
                    if (!string.IsNullOrWhiteSpace(content))
                    {
                        httpContent = new StringContent(content, Encoding.UTF8, JsonMediaType);
                        httpContent.Headers.Add("traceId", traceIdStr);
                    }
                    // uri is passed unchanged, so a relative path is resolved against the
                    // HttpClient's BaseAddress.
                    using (HttpResponseMessage response = await _httpClient.PostAsync(uri, httpContent))
                    {
                        // Throws HttpRequestException for a non-2xx status, which the catch below
                        // turns into another attempt.
                        response.EnsureSuccessStatusCode();
                        string res = await response.Content.ReadAsStringAsync();

                        if (_logger != null && _logger.IsEnableTrace)
                            _logger?.LogTrace($"POST -> {uri}    start time: {start.ToString("yyyy-MM-dd HH:mm:ss fff")}    total: { (DateTime.Now - start).TotalMilliseconds}{Environment.NewLine}traceId: {traceIdStr}{Environment.NewLine}request content: {content}{Environment.NewLine}response content: {res}");
                        else if (_logger != null && _logger.IsEnableInfo)
                            _logger?.LogInfo($"POST -> {uri}    start time: {start.ToString("yyyy-MM-dd HH:mm:ss fff")}    total: { (DateTime.Now - start).TotalMilliseconds}{Environment.NewLine}traceId: {traceIdStr}");

                        return res;
                    }
                }
                catch (Exception ex)
                {
                    // Kept for the wait in finally and for the rethrow after the loop.
                    lastException = ex;
                    if (_logger != null && _logger.IsEnableError)
                        _logger.LogError($"POST -> {uri}    traceId: {traceIdStr}\n" +
                            $"ex: {ex}, retry after {_reconnectTimeout}ms ");

                }
                finally
                {
                    // The wait also follows the last failed attempt before the loop exits.
                    if (lastException != null)
                        await Task.Delay(_reconnectTimeout);
                    // A new StringContent is built on each attempt with a body, so each one is
                    // disposed here.
                    httpContent?.Dispose();
                }
            }
            // Reached only after every attempt has failed, so lastException is set.
            throw lastException;
        }


    }
}
