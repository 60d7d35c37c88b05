using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace WELDEREX.SIOT.Client.Model
{
    /// <summary>
    /// 内置变量配置
    /// </summary>
    public class SiotInnerTagConfig
    {
        /// <summary>
        /// 内置变量名
        /// </summary>
        [JsonProperty("name")]
        public string Name { set; get; }

        /// <summary>
        /// 是否启用
        /// </summary>
        [JsonProperty("enable")]
        public bool Enable { set; get; }
    }

    /// <summary>
    /// 设备Tag配置
    /// </summary>
    public class SiotTagDeviceConfig
    {
        /// <summary>
        /// 设备名
        /// </summary>
        [JsonProperty("deviceName")]
        public string DeviceName { set; get; }

        /// <summary>
        /// 协议
        /// </summary>
        [JsonProperty("protocol")]
        public string Protocol { set; get; }

        /// <summary>
        /// 标签名 -> 地址
        /// </summary>
        [JsonProperty("tags")]
        public Dictionary<string, string> Tags { set; get; }
    }

    /// <summary>
    /// 内网穿透配置
    /// </summary>
    public class SiotRemoteConfig
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        [JsonProperty("enable")]
        public bool Enable { set; get; }

        /// <summary>
        /// 服务器地址
        /// </summary>
        [JsonProperty("server")]
        public string Server { set; get; }

        /// <summary>
        /// 端口
        /// </summary>
        [JsonProperty("port")]
        public int Port { set; get; }
    }

    /// <summary>
    /// 协议文件
    /// </summary>
    public class SiotProtocalFile
    {
        /// <summary>
        /// 文件名
        /// </summary>
        [JsonProperty("name")]
        public string Name { set; get; }
    }

    /// <summary>
    /// 协议查询响应体
    /// </summary>
    public class SiotProtocalQuery
    {
        /// <summary>
        /// 结果码
        /// </summary>
        [JsonProperty("code")]
        public SiotCodeResult Code { set; get; }

        /// <summary>
        /// 协议文件集合
        /// </summary>
        public IReadOnlyList<SiotProtocalFile> files { set; get; }
    }

    /// <summary>
    /// 协议配置响应体
    /// </summary>
    public class SiotProtocalDetail
    {
        /// <summary>
        /// 结果码
        /// </summary>
        [JsonProperty("code")]
        public SiotCodeResult Code { set; get; }

        /// <summary>
        /// 协议配置内容
        /// </summary>
        public JObject file { set; get; }
    }

    /// <summary>
    /// 地址诊断请求体
    /// </summary>
    public class SiotTagDiagnosis
    {
        /// <summary>
        /// 设备名
        /// </summary>
        [JsonProperty("deviceName")]
        public string DeviceName { set; get; }

        /// <summary>
        /// 地址
        /// </summary>
        [JsonProperty("address")]
        public string Address { set; get; }
    }

    /// <summary>
    /// 地址诊断结果
    /// </summary>
    public class SiotTagDiagnosisResult
    {
        /// <summary>
        /// 结果码
        /// </summary>
        [JsonProperty("code")]
        public SiotCodeResult Code { set; get; }

        /// <summary>
        /// 诊断信息
        /// </summary>
        [JsonProperty("msg")]
        public string Message { set; get; }
    }
}
