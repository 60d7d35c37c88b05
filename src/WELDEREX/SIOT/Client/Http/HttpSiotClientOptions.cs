using System;

namespace WELDEREX.SIOT.Client.Http
{
    /// <summary>
    /// 客户端配置
    /// </summary>
    public class HttpSiotClientOptions
    {
        /// <summary>
        /// API版本
        /// </summary>
        public SiotHttpApiVersion ApiVersion { get; set; }

        /// <summary>
        /// 客户端地址
        /// </summary>
        public string Address { get; set; } = "http://127.0.0.1:6700";
        /// <summary>
        /// 超时时间
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(5);

    }
}
