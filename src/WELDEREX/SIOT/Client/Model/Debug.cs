using Newtonsoft.Json;
using System.Collections.Generic;

namespace WELDEREX.SIOT.Client.Model
{
    /// <summary>
    /// 调试数据请求体
    /// </summary>
    public class RequestDebugDatas
    {
        /// <summary>
        /// 命令
        /// </summary>
        public string Cmd { set; get; }

        /// <summary>
        /// 设备列表
        /// </summary>
        public List<string> devices { set; get; }
    }

    /// <summary>
    /// 设置设备调试状态请求体
    /// </summary>
    public class RequestDeviceConnect
    {
        /// <summary>
        /// 命令
        /// </summary>
        public string Cmd { set; get; }

        /// <summary>
        /// 设备 -> 1开启，0关闭
        /// </summary>
        public Dictionary<string, int> devices { set; get; }
    }

    /// <summary>
    /// 调试变量响应体
    /// </summary>
    public class ResponseDebugVariables
    {
        /// <summary>
        /// 结果码
        /// </summary>
        [JsonProperty("code")]
        public SiotCodeResult Code { set; get; }

        /// <summary>
        /// 设备 -> 变量集合
        /// </summary>
        public Dictionary<string, List<DebugVariables>> variables { set; get; }
    }

    /// <summary>
    /// 调试变量
    /// </summary>
    public class DebugVariables
    {
        /// <summary>
        /// 变量名
        /// </summary>
        [JsonProperty("name")]
        public string Name { set; get; }

        /// <summary>
        /// 值
        /// </summary>
        [JsonProperty("value")]
        public string Value { set; get; }
    }

    /// <summary>
    /// 调试报文响应体
    /// </summary>
    public class ResponseDebugMessages
    {
        /// <summary>
        /// 结果码
        /// </summary>
        [JsonProperty("code")]
        public SiotCodeResult Code { set; get; }

        /// <summary>
        /// 设备 -> 报文集合
        /// </summary>
        public Dictionary<string, List<DebugMessage>> devices { set; get; }
    }

    /// <summary>
    /// 调试报文
    /// </summary>
    public class DebugMessage
    {
        /// <summary>
        /// 时间
        /// </summary>
        [JsonProperty("time")]
        public string Time { set; get; }

        /// <summary>
        /// 报文
        /// </summary>
        [JsonProperty("data")]
        public string Data { set; get; }
    }

    /// <summary>
    /// 设置设备调试状态响应体
    /// </summary>
    public class ResponseDeviceConnect
    {
        /// <summary>
        /// 设备 -> 结果
        /// </summary>
        public Dictionary<string, int> results { set; get; }
    }

    /// <summary>
    /// 设备原始PDU报文
    /// </summary>
    public class SiotPdu
    {
        /// <summary>
        /// 请求报文
        /// </summary>
        [JsonProperty("request")]
        public string Request { set; get; }

        /// <summary>
        /// 响应报文
        /// </summary>
        [JsonProperty("response")]
        public string Response { set; get; }
    }

    /// <summary>
    /// 触发采集响应体
    /// </summary>
    public class SiotCollectResponse
    {
        /// <summary>
        /// 设备 -> PDU报文
        /// </summary>
        public Dictionary<string, SiotPdu> collect { set; get; }
    }

    /// <summary>
    /// 采集设备
    /// </summary>
    public class SiotControlModel
    {
        /// <summary>
        /// 设备名
        /// </summary>
        [JsonProperty("deviceName")]
        public string DeviceName { set; get; }

        /// <summary>
        /// 连接状态
        /// </summary>
        [JsonProperty("connect")]
        public int Connect { set; get; }
    }

    /// <summary>
    /// 采集设备列表响应体
    /// </summary>
    public class SiotControlResponse
    {
        /// <summary>
        /// 采集设备集合
        /// </summary>
        public IReadOnlyList<SiotControlModel> control { set; get; }
    }

    /// <summary>
    /// 日志
    /// </summary>
    public class SiotLogModel
    {
        /// <summary>
        /// 时间
        /// </summary>
        [JsonProperty("time")]
        public string Time { set; get; }

        /// <summary>
        /// 日志内容
        /// </summary>
        [JsonProperty("msg")]
        public string Message { set; get; }
    }

    /// <summary>
    /// 日志响应体
    /// </summary>
    public class SiotLogResponse
    {
        /// <summary>
        /// 结果码
        /// </summary>
        [JsonProperty("code")]
        public SiotCodeResult Code { set; get; }

        /// <summary>
        /// 日志集合
        /// </summary>
        public IReadOnlyList<SiotLogModel> logs { set; get; }
    }
}
