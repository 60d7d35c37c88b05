using Newtonsoft.Json;
using WELDEREX.SIOT.Client.Model;
using System.Collections.Generic;

namespace WELDEREX.SIOT.Client.Http.Dtos
{
    /// <summary>
    /// 请求设备命令响应体
    /// </summary>
    public class CmdResponse
    {
        /// <summary>
        /// 命令
        /// </summary>
        [JsonProperty("cmd")]
        public string Cmd { set; get; }

    }

    /// <summary>
    /// 登陆授权请求体
    /// </summary>
    public class AuthRequest : CmdRequest
    {
        /// <summary>
        /// 许可
        /// </summary>
        [JsonProperty("license")]
        public string License { set; get; }

        /// <summary>
        /// 请求
        /// </summary>
        /// <param name="license">许可</param>
        public AuthRequest(string license) : base("auth")
        {
            // The base constructor fixes the command to "auth"; the license goes in a separate
            // "license" field.
            License = license;
        }
    }

    /// <summary>
    /// 心跳相应体
    /// </summary>
    public class PingResponse : CmdResponse
    {
        /// <summary>
        /// 时间
        /// </summary>
        [JsonProperty("time")]
        public string Time { set; get; }

    }

    /// <summary>
    /// 响应体Code
    /// </summary>
    /// <typeparam name="TCode">Code类型</typeparam>
    public class CodeResponse<TCode>
    {

        /// <summary>
        /// 返回状态码
        /// </summary>
        [JsonProperty("code")]
        public TCode Code { set; get; }
    }


    /// <summary>
    /// 响应体Cmd&amp;Code
    /// </summary>
    /// <typeparam name="TCode">Code类型</typeparam>
    public class CodeCmdResponse<TCode>
    {
        /// <summary>
        /// 命令
        /// </summary>
        [JsonProperty("cmd")]
        public string Cmd { set; get; }


        /// <summary>
        /// 返回状态码
        /// </summary>
        [JsonProperty("code")]
        public TCode Code { set; get; }
    }


    /// <summary>
    /// 响应体Code&amp;Message
    /// </summary>
    /// <typeparam name="TCode">Code类型</typeparam>
    public class MessageResponse<TCode> : CodeResponse<TCode>
    {
        /// <summary>
        /// mesaage
        /// </summary>
        [JsonProperty("msg")]
        public string Message { set; get; }
    }

    /// <summary>
    /// 获取基础信息响应体
    /// </summary>
    public class InfoResponse : CmdResponse
    {
        /// <summary>
        /// 网关SN
        /// </summary>
        [JsonProperty("gateway-sn")]
        public string GetewaySN { set; get; }

        /// <summary>
        /// 网关Ip
        /// </summary>
        [JsonProperty("gateway-ip")]
        public string GatewayIP { set; get; }

        /// <summary>
        /// 软件版本
        /// </summary>
        [JsonProperty("software-ver")]
        public string SoftwareVersion { set; get; }

        /// <summary>
        /// 是否永久授权
        /// </summary>
        [JsonProperty("auth-permanent")]
        public int AuthPermanent { set; get; }

        /// <summary>
        /// 授权时间
        /// </summary>
        [JsonProperty("auth-time")]
        public string AuthTime { set; get; }

        /// <summary>
        /// 授权值
        /// </summary>
        [JsonProperty("auth-value")]
        public ulong AuthValue { set; get; }

    }

    /// <summary>
    /// 视图读取响应体
    /// </summary>
    public class ReadTagsResponse : CodeResponse<SiotReadWriteCodeResult>
    {
        /// <summary>
        /// 视图KVs
        /// </summary>
        [JsonProperty("tagDatas")]
        public IReadOnlyDictionary<string, SiotTagValue> TagDatas { set; get; }
    }

    /// <summary>
    /// 视图写入响应体
    /// </summary>
    public class WriteTagsResponse : CodeResponse<SiotReadWriteCodeResult>
    {
        /// <summary>
        /// 视图TagKVs
        /// </summary>
        [JsonProperty("tagResults")]
        public IReadOnlyDictionary<string, SiotTagDataQuality> TagResults { set; get; }
    }

    /// <summary>
    /// 搞定登陆下读取视图变量请求返回数据结构
    /// </summary>
    /// <typeparam name="T">泛型对象会被json化</typeparam>
    public class FullLinkReadTagsResponse<T>
    {
        /// <summary>
        /// header
        /// </summary>
        public Header header { get; set; }
        /// <summary>
        /// body
        /// </summary>
        public T body { get; set; }
    }
    /// <summary>
    /// Header
    /// </summary>
    public class Header
    {
        /// <summary>
        /// cur_module
        /// </summary>
        public string cur_module { get; set; }
        /// <summary>
        /// timespend
        /// </summary>
        public long timespend { get; set; }
        /// <summary>
        /// code
        /// </summary>
        public int code { get; set; }
        /// <summary>
        /// msg
        /// </summary>
        public string msg { get; set; }
        /// <summary>
        /// tracelist
        /// </summary>
        public Tracelist[] tracelist { get; set; }
    }

    /// <summary>
    /// Tracelist
    /// </summary>
    public class Tracelist
    {
        /// <summary>
        /// module
        /// </summary>
        public string module { get; set; }
        /// <summary>
        /// code
        /// </summary>
        public int code { get; set; }
        /// <summary>
        /// msg
        /// </summary>
        public string msg { get; set; }
        /// <summary>
        /// timespend
        /// </summary>
        public long timespend { get; set; }
        /// <summary>
        /// submodule_timesp
        /// </summary>
        public Submodule_Timespend submodule_timespend { get; set; }
    }

    /// <summary>
    /// submodule_timespends
    /// </summary>
    public class Submodule_Timespend
    {
        /// <summary>
        /// api
        /// </summary>
        public long api { get; set; }
        /// <summary>
        /// control
        /// </summary>
        public long control { get; set; }

        /// <summary>
        /// driver
        /// </summary>
        public long driver { get; set; }
    }

    /// <summary>
    /// 重启请求体
    /// </summary>
    public class RestartResponse : CmdResponse
    {
        /// <summary>
        /// 重启结果
        /// </summary>
        [JsonProperty("code")]
        public SiotRestartCodeResult Code { set; get; }
    }


    /// <summary>
    /// 重启状态响应体
    /// </summary>
    public class RestartStatusResponse : CmdResponse
    {
        /// <summary>
        /// 重启状态
        /// </summary>
        [JsonProperty("code")]
        public SiotRestartStatusCodeResult Code { set; get; }
    }


    /// <summary>
    /// 读SIOT内置变量配置响应体
    /// </summary>
    public class ReadInnerTagConfigResponse : CodeResponse<SiotCodeResult>
    {

        /// <summary>
        /// 内置变量名
        /// </summary>
        [JsonProperty("innerVariables")]
        public IReadOnlyList<Model.SiotInnerTagConfig> InnerParams { set; get; }
    }

    /// <summary>
    /// 读SIOT内网穿透配置响应体
    /// </summary>
    public class ReadSiotRemoteConfigResponse : CodeResponse<SiotCodeResult>
    {

        /// <summary>
        /// SIOT内网穿透配置相关信息
        /// </summary>
        [JsonProperty("scmsremote")]
        public Model.SiotRemoteConfig ScmsRemote { set; get; }
    }


    /// <summary>
    /// 读Tag数据相关配置响应体
    /// </summary>
    public class ReadTagConfigResponse : CodeResponse<SiotCodeResult>
    {

        /// <summary>
        /// Tag变量配置集合
        /// </summary>
        [JsonProperty("device_params")]
        public IReadOnlyList<Model.SiotTagDeviceConfig> DeviceParams { set; get; }
    }


}
