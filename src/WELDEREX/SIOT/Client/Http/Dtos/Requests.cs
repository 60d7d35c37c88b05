using Newtonsoft.Json;
using System.Collections.Generic;

namespace WELDEREX.SIOT.Client.Http.Dtos
{
    /// <summary>
    /// 向设备命令请求体
    /// </summary>
    public class CmdRequest
    {
        /// <summary>
        /// 命令
        /// </summary>
        [JsonProperty("cmd")]
        public string Cmd { set; get; }

        /// <summary>
        /// 请求
        /// </summary>
        /// <param name="cmd">命令</param>
        public CmdRequest(string cmd)
        {
            // Becomes the JSON "cmd" field that tells the gateway which command to run.
            Cmd = cmd;
        }
    }


    /// <summary>
    /// 视图读取请求体
    /// </summary>
    public class ReadTagsRequest
    {
        /// <summary>
        /// 视图Tags集合
        /// </summary>
        [JsonProperty("tagNames")]
        public IReadOnlyList<string> TagNames { set; get; }

        /// <summary>
        /// 会话ID
        /// </summary>
        [JsonProperty("sessionid")]
        public string SessionId { get; set; }

        /// <summary>
        /// 请求
        /// </summary>
        /// <param name="tagNames">视图Tags集合</param>
        /// <param name="sessionId">会话ID</param>
        public ReadTagsRequest(IReadOnlyList<string> tagNames, string sessionId = null)
        {
            // Serialised as "tagNames"; a null list is written as JSON null.
            TagNames = tagNames;
            // Serialised as "sessionid" in lowercase; null by default.
            SessionId = sessionId;
        }
    }

    /// <summary>
    /// 视图写入请求体
    /// </summary>
    public class WriteTagsRequest
    {
        /// <summary>
        /// 视图TagKVs
        /// </summary>
        [JsonProperty("tagDatas")]
        public IReadOnlyDictionary<string, string> TagDatas { set; get; }

        /// <summary>
        /// 请求
        /// </summary>
        /// <param name="tagDatas">视图TagKVs</param>
        public WriteTagsRequest(IReadOnlyDictionary<string, string> tagDatas)
        {
            // Maps tag name to the value to write, with values sent as strings; serialised as
            // "tagDatas".
            TagDatas = tagDatas;
        }
    }


    /// <summary>
    /// 读写SIOT内置变量配置请求体
    /// </summary>
    public class WriteInnerTagConfigRequest
    {

        /// <summary>
        /// 内置变量名
        /// </summary>
        [JsonProperty("innerVariables")]
        public IReadOnlyList<Model.SiotInnerTagConfig> InnerParams { set; get; }

        /// <summary>
        /// 请求
        /// </summary>
        /// <param name="params">名称</param>
        public WriteInnerTagConfigRequest(IReadOnlyList<Model.SiotInnerTagConfig> @params)
        {
            // Serialised under "innerVariables", matching the key ReadInnerTagConfigResponse reads
            // back.
            InnerParams = @params;
        }
    }

    /// <summary>
    /// SIOT内网穿透配置请求体
    /// </summary>
    public class WriteSiotRemoteConfigRequest
    {

        /// <summary>
        /// SIOT内网穿透配置相关信息
        /// </summary>
        [JsonProperty("scmsremote")]
        public Model.SiotRemoteConfig ScmsRemote { set; get; }

        /// <summary>
        /// 请求
        /// </summary>
        /// <param name="params">参数</param>
        public WriteSiotRemoteConfigRequest(Model.SiotRemoteConfig @params)
        {
            // Serialised under "scmsremote", the same key ReadSiotRemoteConfigResponse reads.
            ScmsRemote = @params;
        }
    }


    /// <summary>
    /// 读写Tag数据相关配置请求体
    /// </summary>
    public class WriteTagConfigRequest
    {

        /// <summary>
        /// Tag变量配置集合
        /// </summary>
        [JsonProperty("device_params")]
        public IReadOnlyList<Model.SiotTagDeviceConfig> DeviceParams { set; get; }

        /// <summary>
        /// 解释
        /// </summary>
        /// <param name="params">名称</param>
        public WriteTagConfigRequest(IReadOnlyList<Model.SiotTagDeviceConfig> @params)
        {
            // Serialised under "device_params", the same key ReadTagConfigResponse reads.
            DeviceParams = @params;
        }
    }

}
