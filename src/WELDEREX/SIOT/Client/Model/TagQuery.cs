using Newtonsoft.Json;
using System.Collections.Generic;

namespace WELDEREX.SIOT.Client.Model
{
    /// <summary>
    /// 连接设备请求体
    /// </summary>
    public class SiotTagDeviceConnectConfig
    {
        /// <summary>
        /// 设备名
        /// </summary>
        [JsonProperty("deviceName")]
        public string DeviceName { set; get; }
    }

    /// <summary>
    /// 连接设备结果
    /// </summary>
    public class SiotTagDeviceConnectResult
    {
        /// <summary>
        /// 结果码
        /// </summary>
        [JsonProperty("code")]
        public SiotCodeResult Code { set; get; }

        /// <summary>
        /// 设备连接ID
        /// </summary>
        [JsonProperty("deviceId")]
        public string DeviceId { set; get; }
    }

    /// <summary>
    /// 变量信息结果
    /// </summary>
    public class SiotTagDeviceVarInfoResult
    {
        /// <summary>
        /// 结果码
        /// </summary>
        [JsonProperty("code")]
        public SiotCodeResult Code { set; get; }

        /// <summary>
        /// 匹配总数
        /// </summary>
        [JsonProperty("total")]
        public int Total { set; get; }

        /// <summary>
        /// 标签名 -> 地址
        /// </summary>
        [JsonProperty("tags")]
        public Dictionary<string, string> Tags { set; get; }
    }
}
