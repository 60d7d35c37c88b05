/*
 * Wraps a gateway's HTTP JSON API as typed client calls: each public method builds an optional
 * request object, sends it through the injected request provider and maps the deserialized reply
 * into a result model. All traffic funnels into one core PostRequestAsync, which serializes the
 * request with the shared settings, hands the raw reply to an optional capture callback and
 * deserializes it; the other PostRequestAsync overloads only adapt the trace id and request types.
 * The shorter tag read and write overloads fill in defaults (cache mode, a new Guid trace id, no
 * capture, no session) and chain down to one implementing overload. For batch reads and writes,
 * the API version fixed at construction decides whether the reply is read directly or unwrapped
 * from a body envelope, and the single-tag calls are built on those batch calls.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using WELDEREX.SIOT.Client;
using WELDEREX.SIOT.Client.Model;
using WELDEREX.SIOT.Client.Http.Dtos;
using WELDEREX.SIOT.Client.Http.RequestProvider;
using System.Buffers;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace WELDEREX.SIOT.Client.Http;

public class HttpSiotClient : ISiotConfigClient, ISiotControlClient, ISiotClient,
    ISiotReadWriteClient, ISiotDebugClient, ISiotSubscribeClient, ISiotTagQueryClient
{
    #region 初始化

    /// <summary>
    /// Set once at construction. Only the batch tag read and write paths switch on it, and a value
    /// other than V1_4 or V1_5 leaves their placeholder response in place.
    /// </summary>
    private readonly SiotHttpApiVersion _apiVersion;
    /// <summary>
    /// Performs the actual HTTP post; this class calls its PostAsync with a relative path, an
    /// optional JSON body and an optional trace id string.
    /// </summary>
    private readonly IHttpRequestProvider _requestProvider;
    private readonly ISiotClientLogger _logger;
    /// <summary>
    /// One settings instance serves both for serializing every request and for deserializing every
    /// reply, so a change here affects all endpoints at once.
    /// </summary>
    private readonly JsonSerializerSettings _defaultJsonSettings;

    public HttpSiotClient(SiotHttpApiVersion version, IHttpRequestProvider requestProvider, ISiotClientLogger logger)
    {
        _apiVersion = version;
        // A null provider or logger fails here rather than on the first request; the version is
        // not checked.
        _requestProvider = requestProvider ?? throw new ArgumentNullException(nameof(requestProvider));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));

        // DefaultContractResolver keeps .NET member names as written, for example the anonymous
        // objects' url, tagNames and Cmd. The JSON field names sent to the gateway are therefore
        // exactly the C# names unless a type's members carry Json.NET attributes.
        _defaultJsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver(),
        };
    }

    #endregion

    #region ISiotConfigClient

    public async Task<SiotContentResult<IReadOnlyList<SiotInnerTagConfig>>> ReadInnerTagConfigAsync()
    {
        // Posts with no body; the reply's InnerParams list becomes the content, alongside the
        // gateway's code.
        var response = await PostRequestAsync<ReadInnerTagConfigResponse>("/v1/siot/base/innervariable/config/read");

        return new SiotContentResult<IReadOnlyList<SiotInnerTagConfig>>
        {
            Code = response.Code,
            Content = response.InnerParams
        };
    }

    public async Task<SiotContentResult<IReadOnlyList<SiotTagDeviceConfig>>> ReadTagConfigAsync()
    {
        var response = await PostRequestAsync<ReadTagConfigResponse>("/v1/siot/base/config/read");

        return new SiotContentResult<IReadOnlyList<SiotTagDeviceConfig>>
        {
            Code = response.Code,
            Content = response.DeviceParams
        };
    }

    public async Task<SiotCodeResult> WriteInnerTagConfigAsync(IReadOnlyList<SiotInnerTagConfig> config)
    {
        // The list is wrapped in a request DTO before serialization, and only the reply's code is
        // returned.
        var response = await PostRequestAsync<WriteInnerTagConfigRequest, CodeResponse<SiotCodeResult>>(
            "/v1/siot/base/innervariable/config/write", new WriteInnerTagConfigRequest(config));

        return response.Code;
    }

    public async Task<SiotCodeResult> WriteTagConfigAsync(IReadOnlyList<SiotTagDeviceConfig> config)
    {
        var response = await PostRequestAsync<WriteTagConfigRequest, CodeResponse<SiotCodeResult>>(
            "/v1/siot/base/config/write", new WriteTagConfigRequest(config));

        return response.Code;
    }

    public async Task<SiotContentResult<IReadOnlyList<SiotProtocalFile>>> QueryProtocolsAsync()
    {
        // Empty-body post; the reply's files list is passed through as the content.
        var response = await PostRequestAsync<SiotProtocalQuery>("/v1/siot/base/protocol/query");

        return new SiotContentResult<IReadOnlyList<SiotProtocalFile>>()
        {
            Code = response.Code,
            Content = response.files,
        };
    }

    public async Task<SiotContentResult<JObject>> ReadProtocolConfigAsync()
    {
        // The protocol file comes back as a raw JObject, so its shape is left to the caller to
        // interpret.
        var response = await PostRequestAsync<SiotProtocalDetail>("/v1/siot/base/protocol/read");

        return new SiotContentResult<JObject>()
        {
            Code = response.Code,
            Content = response.file,
        };
    }

    /// <summary>
    /// Makes the same call as the extended variant below but drops the gateway's message.
    /// </summary>
    public async Task<SiotCodeResult> WriteRemoteConfigAsync(SiotRemoteConfig config)
        => (await WriteRemoteConfigExtendAsync(config)).Code;

    public async Task<SiotContentResult<string>> WriteRemoteConfigExtendAsync(SiotRemoteConfig config)
    {
        // Uses a reply type that carries a message as well as a code, and that message becomes the
        // string content.
        var response = await PostRequestAsync<WriteSiotRemoteConfigRequest, MessageResponse<SiotCodeResult>>(
            "/v1/siot/remote/config/write", new WriteSiotRemoteConfigRequest(config));
        return new SiotContentResult<string>()
        {
            Code = response.Code,
            Content = response.Message,
        };
    }

    public async Task<SiotContentResult<SiotRemoteConfig>> GetRemoteConfig()
    {
        var response = await PostRequestAsync<ReadSiotRemoteConfigResponse>("/v1/siot/remote/config/read");

        return new SiotContentResult<SiotRemoteConfig>
        {
            Code = response.Code,
            Content = response.ScmsRemote
        };
    }

    /// <summary>
    /// The diagnosis model is posted as the body, and the reply is returned as deserialized, with
    /// no mapping.
    /// </summary>
    public async Task<SiotTagDiagnosisResult> ReadTagDiagnosis(SiotTagDiagnosis addressCheck)
        => await PostRequestAsync<SiotTagDiagnosis, SiotTagDiagnosisResult>(
            "/v1/siot/autodiagnosis/addresscfg", addressCheck);

    #endregion

    #region ISiotControlClient

    public async Task<SiotCodeResult> AuthorizeAsync(string license)
    {
        // The license string is wrapped in an AuthRequest; the reply type carries a command field
        // along with the code.
        var response = await PostRequestAsync<AuthRequest, CodeCmdResponse<SiotCodeResult>>(
            "/v1/siot/base/auth", new AuthRequest(license));

        return response.Code;
    }

    public async Task<SiotCodeResult> ExitAsync()
    {
        // Posts with no body to a /v1/cms path rather than the /v1/siot paths used by the other
        // control calls.
        var response = await PostRequestAsync<CodeResponse<SiotCodeResult>>("/v1/cms/control/exit");

        return response.Code;
    }

    public async Task<SiotInfo> GetInfoAsync()
    {
        // The info endpoint expects a command body naming the operation, built by
        // CreateCmdRequest.
        var response = await PostRequestAsync<CmdRequest, InfoResponse>("/v1/siot/base/info", CreateCmdRequest("info"));

        // AuthPermanent is true only for the value 1. AuthTime must be exactly 14 digits in year,
        // month, day, hour, minute, second order, or ParseExact throws a FormatException; an empty
        // or null string maps to DateTime.MinValue. The null format provider means the current
        // culture applies.
        return new SiotInfo
        {
            SN = response.GetewaySN,
            IP = response.GatewayIP,
            Version = response.SoftwareVersion,
            AuthPermanent = response.AuthPermanent == 1,
            AuthTime = string.IsNullOrEmpty(response.AuthTime) ? DateTime.MinValue :
                DateTime.ParseExact(response.AuthTime, "yyyyMMddHHmmss", null),
            AuthValue = response.AuthValue
        };
    }

    public async Task<string> PingAsync()
    {
        // Heartbeat call; the reply's Time string is returned unparsed.
        var response = await PostRequestAsync<CmdRequest, PingResponse>(
            "/v1/siot/base/heartbeat", CreateCmdRequest("heartbeat"));

        return response.Time;
    }

    public async Task<SiotRestartCodeResult> RestartAsync()
    {
        // Restart and the restart status query below share one endpoint. They differ only in the
        // command string ("restart" versus "status") and in the reply type.
        var response = await PostRequestAsync<CmdRequest, RestartResponse>(
            "/v1/siot/base/restart", CreateCmdRequest("restart"));

        return response.Code;
    }

    public async Task<SiotRestartStatusCodeResult> RestartStatusAsync()
    {
        var response = await PostRequestAsync<CmdRequest, RestartStatusResponse>(
            "/v1/siot/base/restart", CreateCmdRequest("status"));

        return response.Code;
    }

    public async Task<SiotCodeResult> RestartVarServiceAsync()
    {
        // The variable-service calls use their own endpoints, and each still sends a matching
        // command body.
        var response = await PostRequestAsync<CmdRequest, CodeResponse<SiotCodeResult>>(
            "/v1/siot/varservice/restart", CreateCmdRequest("restart"));

        return response.Code;
    }

    public async Task<SiotCodeResult> StopVarServiceAsync()
    {
        var response = await PostRequestAsync<CmdRequest, CodeResponse<SiotCodeResult>>(
            "/v1/siot/varservice/stop", CreateCmdRequest("stop"));

        return response.Code;
    }
    #endregion
    #region ISiotClient

    /// <summary>
    /// Every command-style call wraps its command name through this helper.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected CmdRequest CreateCmdRequest(string cmd) => new(cmd);

    /// <summary>
    /// Throws ArgumentException when the value is null or empty; whitespace-only strings pass. The
    /// name goes only into the message and is not set as the exception's parameter name.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected void ValidateStringNullOrEmpty(string value, string name)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentException($"{name} can not be null or empty");
        }
    }

    /// <summary>
    /// Rejects null or item-less sequences. For a dictionary, Any checks for at least one key-value
    /// pair.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected void ValidateListNullOrEmpty<T>(IEnumerable<T> list, string name)
    {
        if (list == null || !list.Any())
        {
            throw new ArgumentException($"{name} can not be null or empty");
        }
    }

    /// <summary>
    /// Overload for calls without a body: the request is passed as a null string, so the core
    /// method sends no content.
    /// </summary>
    protected Task<TResponse> PostRequestAsync<TResponse>(string uri, Guid? traceId = null,
        Action<string>? responseHandle = null)
        => this.PostRequestAsync<string, TResponse>(uri, null, traceId, responseHandle);

    /// <summary>
    /// Same as the overload above, but the trace id is already a string.
    /// </summary>
    protected Task<TResponse> PostRequestAsync<TResponse>(string uri, string? traceId, Action<string>? responseHandle = null)
        => this.PostRequestAsync<string, TResponse>(uri, null, traceId, responseHandle);

    /// <summary>
    /// Takes the body as object so that anonymous request objects can be passed. It forwards to the
    /// Guid overload below, which converts the trace id.
    /// </summary>
    protected Task<TResponse> PostRequestAsync<TResponse>(string uri, object? request, Guid? traceId = null,
        Action<string>? responseHandle = null)
        => this.PostRequestAsync<object, TResponse>(uri, request, traceId, responseHandle);

    protected Task<TResponse> PostRequestAsync<TResponse>(string uri, object? request, string? traceId,
        Action<string>? responseHandle = null)
        => this.PostRequestAsync<object, TResponse>(uri, request, traceId, responseHandle);

    /// <summary>
    /// Converts the Guid to its string form (a null Guid stays null). It then re-dispatches with
    /// the request typed as object to reach the core method that takes a string trace id.
    /// </summary>
    protected Task<TResponse> PostRequestAsync<TRequest, TResponse>(string uri, TRequest? request,
        Guid? traceId = null, Action<string>? responseHandle = null)
        => this.PostRequestAsync<object, TResponse>(uri, request, traceId?.ToString(), responseHandle);

    /// <summary>
    /// Core of every call: serialize, post, capture, deserialize. Json.NET errors and any exception
    /// from the provider propagate to the caller unchanged.
    /// </summary>
    protected async Task<TResponse> PostRequestAsync<TRequest, TResponse>(string uri, TRequest? request,
        string? traceId, Action<string>? responseHandle = null)
    {
        string? content = null;
        // A null request sends null content, which is how the endpoints without a body are posted.
        if (request is not null)
        {
            content = JsonConvert.SerializeObject(request, _defaultJsonSettings);
        }

        var responseString = await _requestProvider.PostAsync(uri, content, traceId);
        // The capture callback sees the raw reply before any check. It therefore also receives
        // empty or whitespace replies, and replies that later fail to deserialize.
        responseHandle?.Invoke(responseString);

        // A blank reply yields default(TResponse) without any parse attempt.
        if (string.IsNullOrWhiteSpace(responseString))
        {
            return default;
        }

        // The null-forgiving operator only affects compiler analysis; a reply that is the JSON
        // literal null still deserializes to null.
        return JsonConvert.DeserializeObject<TResponse>(responseString, _defaultJsonSettings)!;
    }

    #endregion

    #region 调试功能
    /// <summary>
    /// 获取调试变量信息
    /// </summary>
    /// <param name="devices"> 设备列表 </param>
    public async Task<SiotContentResult<Dictionary<string, List<DebugVariables>>>> GetDebugVariables(
        List<string> devices)
    {
        const string api = "/v1/siot/debug/info/var";
        var data = new RequestDebugDatas
        {
            Cmd = "debug-var",
            devices = devices
        };
        // The device list goes out under a lowercase devices field next to the debug-var command.
        // The reply's variables map, keyed by device, becomes the content.
        var responseJson = await PostRequestAsync<ResponseDebugVariables>(api, data);

        return new SiotContentResult<Dictionary<string, List<DebugVariables>>>
        {
            Code = responseJson.Code,
            Content = responseJson.variables,
        };
    }

    /// <summary>
    /// 获取调试通讯报文
    /// </summary>
    /// <param name="devices"> 设备列表 </param>
    public async Task<SiotContentResult<Dictionary<string, List<DebugMessage>>>> GetDebugMessages(
        List<string> devices)
    {
        const string api = "/v1/siot/debug/info/msg";
        var data = new RequestDebugDatas
        {
            Cmd = "debug-msg",
            devices = devices
        };
        // Same request shape as the variable query but with the debug-msg command; here the
        // reply's devices map holds the messages for each device.
        var responseJson = await PostRequestAsync<ResponseDebugMessages>(api, data);

        return new SiotContentResult<Dictionary<string, List<DebugMessage>>>
        {
            Code = responseJson.Code,
            Content = responseJson.devices,
        };
    }

    /// <summary>
    /// 设置设备调试状态
    /// </summary>
    /// <param name="devices"> 设备列表，调试设置 1开启，0关闭 </param>
    public async Task<SiotContentResult<Dictionary<string, int>>> SetDeviceConnect(
        Dictionary<string, int> devices)
    {
        // This debug endpoint sits under /v1/debug rather than /v1/siot/debug.
        const string api = "/v1/debug/set/connect";
        var param = new RequestDeviceConnect
        {
            Cmd = "debug-set-connect",
            devices = devices
        };

        var results = await PostRequestAsync<ResponseDeviceConnect>(api, param);
        // The result code is set to Success locally rather than taken from the reply; only the
        // per-device results map comes from the gateway. For example, a map {"dev1": 1} asks to
        // turn debugging on for dev1, and the reply's results map is returned as is.
        return new SiotContentResult<Dictionary<string, int>>
        {
            Code = SiotCodeResult.Success,
            Content = results.results,
        };
    }

    /// <summary>
    /// 触发采集
    /// </summary>
    /// <param name="devices"> 指定设备名称集合 </param>
    /// <returns> 设备原始PDU报文响应结果 </returns>
    public async Task<SiotContentResult<Dictionary<string, SiotPdu>>> GetDataAcquisition(List<string> devices)
    {
        // An anonymous object serves as the body; with the shared settings, its members go out as
        // Cmd and devices.
        var param = new
        {
            Cmd = "debug-collect",
            devices = devices
        };

        var response = await PostRequestAsync<SiotCollectResponse>("/v1/debug/info/collect", param);
        // As in SetDeviceConnect, the code is fixed at Success, and the per-device PDU map is
        // taken from the reply's collect field.
        return new SiotContentResult<Dictionary<string, SiotPdu>>
        {
            Code = SiotCodeResult.Success,
            Content = response.collect
        };
    }

    /// <summary>
    /// 列出正在采集的设备列表
    /// </summary>
    /// <returns> 采集操作的信息 </returns>
    public async Task<SiotContentResult<IReadOnlyList<SiotControlModel>>> GetControlMonitorDatas()
    {
        // Command-only body; no device filter is sent.
        var param = new
        {
            Cmd = "debug-control"
        };

        var response = await PostRequestAsync<SiotControlResponse>("/v1/siot/debug/info/control", param);
        // The code is fixed at Success here as well, whereas the log query below reads its code
        // from the reply.
        return new SiotContentResult<IReadOnlyList<SiotControlModel>>
        {
            Code = SiotCodeResult.Success,
            Content = response.control
        };
    }

    /// <summary>
    /// 获取日志信息
    /// </summary>
    public async Task<SiotContentResult<IReadOnlyList<SiotLogModel>>> GetInfoLogs()
    {
        var param = new
        {
            Cmd = "debug-log"
        };

        // The reply's logs list becomes the content, together with the code the gateway returned.
        var response = await PostRequestAsync<SiotLogResponse>("/v1/siot/debug/info/log", param);

        return new SiotContentResult<IReadOnlyList<SiotLogModel>>
        {
            Code = response.Code,
            Content = response.logs,
        };
    }

    #endregion

    #region 标签读写

    /// <summary>
    /// 读取单标签
    /// </summary>
    /// <param name="tag">标签名</param>
    /// <returns>读响应</returns>
    /// <exception cref="ArgumentException"></exception>
    public Task<SiotReadWriteResult<SiotTagValue>> ReadTagAsync(string tag)
     => this.ReadTagAsync(tag, SiotTagReadTagMode.ByCache);

    /// <summary>
    /// 读取单标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<SiotTagValue>> ReadTagAsync(string tag, SiotTagReadTagMode mode)
        => this.ReadTagAsync(tag, mode, Guid.NewGuid());

    /// <summary>
    /// 读取单标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<SiotTagValue>> ReadTagAsync(string tag, SiotTagReadTagMode mode, Guid traceId)
               => this.ReadTagAsync(tag, mode, traceId, null, null);

    /// <summary>
    /// 读取单标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<SiotTagValue>> ReadTagAsync(string tag, SiotTagReadTagMode mode, string traceId)
        => this.ReadTagAsync(tag, mode, traceId, null, null);

    /// <summary>
    /// 读取单标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<SiotTagValue>> ReadTagAsync(string tag, SiotTagReadTagMode mode, Action<string> responseCapture)
        => this.ReadTagAsync(tag, mode, Guid.NewGuid(), responseCapture, null);

    /// <summary>
    /// 读取单标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<SiotTagValue>> ReadTagAsync(string tag, SiotTagReadTagMode mode, Guid traceId, Action<string>? responseCapture, string? sessionId = null)
               => this.ReadTagAsync(tag, mode, traceId.ToString(), responseCapture, sessionId);

    /// <summary>
    /// 读取单标签（可指定标签是否从协议获取）
    /// </summary>
    public async Task<SiotReadWriteResult<SiotTagValue>> ReadTagAsync(string tag,
        SiotTagReadTagMode mode, string traceId,
        Action<string>? responseCapture, string? sessionId = null)
    {
        // A null or empty tag throws ArgumentException. Since this method is async, the exception
        // surfaces when the returned task is awaited.
        this.ValidateStringNullOrEmpty(tag, nameof(tag));

        // A single read is a one-element batch read, so mode handling, session id defaulting and
        // the API version switch all happen in ReadTagsAsync.
        var tags = new List<string> { tag };
        // The batch result's code is passed through as is. A null batch result makes this method
        // return null.
        var readResult = await this.ReadTagsAsync(tags, mode, traceId, responseCapture, sessionId);
        if (readResult is not null)
        {
            // If the gateway omits the tag or all tag data (a Failed answer), value stays default
            // and the code is still passed through.
            var value = readResult.Content?.GetValueOrDefault(tag);
            return new SiotReadWriteResult<SiotTagValue>
            {
                Code = readResult.Code,
                Content = value
            };
        }

        return null!;
    }

    /// <summary>
    /// 批量读取标签
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagValue>>> ReadTagsAsync(IReadOnlyList<string> tags)
        => this.ReadTagsAsync(tags, SiotTagReadTagMode.ByCache);

    /// <summary>
    /// 批量读取标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagValue>>> ReadTagsAsync(IReadOnlyList<string> tags,
        SiotTagReadTagMode mode)
        => this.ReadTagsAsync(tags, mode, Guid.NewGuid());

    /// <summary>
    /// 批量读取标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagValue>>> ReadTagsAsync(IReadOnlyList<string> tags,
        SiotTagReadTagMode mode, Guid traceId)
        => this.ReadTagsAsync(tags, mode, traceId, null);

    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagValue>>> ReadTagsAsync(IReadOnlyList<string> tags, SiotTagReadTagMode mode, string traceId)
        => this.ReadTagsAsync(tags, mode, traceId, null);

    /// <summary>
    /// 批量读取标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagValue>>> ReadTagsAsync(IReadOnlyList<string> tags,
        SiotTagReadTagMode mode, Action<string>? responseCapture)
        => this.ReadTagsAsync(tags, mode, Guid.NewGuid(), responseCapture);

    /// <summary>
    /// 批量读取标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagValue>>> ReadTagsAsync(IReadOnlyList<string> tags,
        SiotTagReadTagMode mode,
        Guid traceId,
        Action<string>? responseCapture)
        => this.ReadTagsAsync(tags, mode, traceId, responseCapture, null);

    /// <summary>
    /// 批量读取标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagValue>>> ReadTagsAsync(IReadOnlyList<string> tags,
        SiotTagReadTagMode mode,
        string traceId,
        Action<string>? responseCapture)
        => this.ReadTagsAsync(tags, mode, traceId, responseCapture, null);

    /// <summary>
    /// 批量读取标签（可指定标签是否从协议获取）
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagValue>>> ReadTagsAsync(IReadOnlyList<string> tags,
        SiotTagReadTagMode mode,
        Guid traceId,
        Action<string>? responseCapture,
    string? sessionId = null) => this.ReadTagsAsync(tags, mode, traceId.ToString(), responseCapture, sessionId);

    /// <summary>
    /// 批量读取标签（可指定标签是否从协议获取）
    /// </summary>
    public async Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagValue>>> ReadTagsAsync(IReadOnlyList<string> tags,
        SiotTagReadTagMode mode,
        string traceId,
        Action<string>? responseCapture,
        string? sessionId = null)
    {
        // An empty tag list is rejected before a session id is generated or anything is posted.
        this.ValidateListNullOrEmpty(tags, nameof(tags));
        // Passed by ref, so that a session id generated for PDU mode is the one placed in the
        // request.
        this.ValidatePduModeParams(mode, ref sessionId);

        var uri = this.GetReadTagUriByMode(mode);

        // Placeholder with code -1, so that a version matching neither case still produces a
        // result, with TagDatas left unset.
        var readResult = new ReadTagsResponse
        {
            Code = (SiotReadWriteCodeResult)(-1),
        };
        // Both versions post the same request to the same uri; they differ only in the shape of
        // the reply.
        switch (this._apiVersion)
        {
            case SiotHttpApiVersion.V1_4:
                readResult = await this.PostRequestAsync<ReadTagsRequest, ReadTagsResponse>(
                    uri,
                    new ReadTagsRequest(tags, sessionId),
                    traceId,
                    responseCapture);
                break;
            case SiotHttpApiVersion.V1_5:
                // V1_5 wraps the read reply in an envelope whose body holds the usual read
                // response. A blank reply makes the envelope null, and the ?. operator turns that
                // into a null readResult.
                readResult = (await this.PostRequestAsync<ReadTagsRequest, FullLinkReadTagsResponse<ReadTagsResponse>>(
                    uri,
                    new ReadTagsRequest(tags, sessionId),
                    traceId,
                    responseCapture))?.body;
                break;
        }

        return new SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagValue>>
        {
            Code = readResult!.Code,
            Content = readResult.TagDatas
        };
    }

    /// <summary>
    /// Only PDU mode needs a session id. If the caller gave none, a new Guid string is created,
    /// while other modes keep whatever was passed, including null. For example, ByPdu with null
    /// becomes a fresh Guid string, and ByCache with null stays null.
    /// </summary>
    private void ValidatePduModeParams(SiotTagReadTagMode mode, ref string? sessionId)
    {
        if (mode == SiotTagReadTagMode.ByPdu && string.IsNullOrEmpty(sessionId))
        {
            sessionId = Guid.NewGuid().ToString();
        }
    }

    private string GetReadTagUriByMode(SiotTagReadTagMode mode)
    {
        // ByPdu maps to readext and ByProtocol to readext2. Every other mode, including the
        // ByCache default used by the short overloads, maps to the plain read path.
        return mode switch
        {
            SiotTagReadTagMode.ByPdu => "/v1/cms/io/readext",
            SiotTagReadTagMode.ByProtocol => "/v1/cms/io/readext2",
            _ => "/v1/cms/io/read",
        };
    }

    /// <summary>
    /// 写入单标签
    /// </summary>
    /// <param name="tag">标签名</param>
    /// <param name="value">值</param>
    /// <returns>写响应</returns>
    /// <exception cref="ArgumentException"></exception>
    public Task<SiotReadWriteResult<SiotTagDataQuality>> WriteTagAsync(string tag, string value)
        => this.WriteTagAsync(tag, value, Guid.NewGuid());

    public Task<SiotReadWriteResult<SiotTagDataQuality>> WriteTagAsync(string tag, string value, Guid traceId)
        => this.WriteTagAsync(tag, value, traceId, null);

    public Task<SiotReadWriteResult<SiotTagDataQuality>> WriteTagAsync(string tag, string value, string traceId)
        => this.WriteTagAsync(tag, value, traceId, null);

    public Task<SiotReadWriteResult<SiotTagDataQuality>> WriteTagAsync(string tag, string value,
        Action<string>? responseCapture)
        => this.WriteTagAsync(tag, value, Guid.NewGuid(), responseCapture);

    /// <summary>
    /// Converts the Guid trace id to a string before reaching the implementing overload.
    /// </summary>
    public Task<SiotReadWriteResult<SiotTagDataQuality>> WriteTagAsync(string tag, string value, Guid traceId,
        Action<string>? responseCapture)
        => this.WriteTagAsync(tag, value, traceId.ToString(), responseCapture);

    /// <summary>
    /// 写入单标签
    /// </summary>
    /// <param name="tag">标签名</param>
    /// <param name="value">值</param>
    /// <returns>写响应</returns>
    /// <exception cref="ArgumentException"></exception>
    public async Task<SiotReadWriteResult<SiotTagDataQuality>> WriteTagAsync(string tag, string value,
        string traceId, Action<string>? responseCapture)
    {
        // Both tag and value must be non-empty, so writing an empty string is rejected, while
        // whitespace is allowed.
        this.ValidateStringNullOrEmpty(tag, nameof(tag));
        this.ValidateStringNullOrEmpty(value, nameof(value));

        // Capacity 1, because the single write becomes a one-entry batch handled by
        // WriteTagsAsync.
        var tagWriteValues = new Dictionary<string, string>(1)
            {
                { tag, value }
            };

        // The batch write's code is passed through. A null batch result makes this method return
        // null.
        var writeResult = await this.WriteTagsAsync(tagWriteValues, traceId, responseCapture);
        if (writeResult is not null)
        {
            // A missing tag, or no write results at all (a Failed answer), leaves quality at its
            // default value.
            var quality = writeResult.Content?.GetValueOrDefault(tag) ?? default;
            return new SiotReadWriteResult<SiotTagDataQuality>
            {
                Code = writeResult.Code,
                Content = quality
            };
        }

        return null!;
    }

    /// <summary>
    /// 批量写入无距离标签
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagDataQuality>>> WriteTagsAsync(IReadOnlyDictionary<string, string> tagValues)
        => this.WriteTagsAsync(tagValues, Guid.NewGuid());

    /// <summary>
    /// 批量写入无距离标签
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagDataQuality>>> WriteTagsAsync(IReadOnlyDictionary<string, string> tagValues, Guid traceId)
        => this.WriteTagsAsync(tagValues, traceId, null);

    /// <summary>
    /// 批量写入无距离标签
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagDataQuality>>> WriteTagsAsync(IReadOnlyDictionary<string, string> tagValues, string traceId)
        => this.WriteTagsAsync(tagValues, traceId, null);

    /// <summary>
    /// 批量写入无距离标签
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagDataQuality>>> WriteTagsAsync(IReadOnlyDictionary<string, string> tagValues,
        Action<string>? responseCapture)
        => this.WriteTagsAsync(tagValues, Guid.NewGuid(), responseCapture);

    /// <summary>
    /// 批量写入无距离标签
    /// </summary>
    public Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagDataQuality>>> WriteTagsAsync(
        IReadOnlyDictionary<string, string> tagValues,
        Guid traceId,
        Action<string>? responseCapture)
        => this.WriteTagsAsync(tagValues, traceId.ToString(), responseCapture);

    /// <summary>
    /// 批量写入无距离标签
    /// </summary>
    public async Task<SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagDataQuality>>> WriteTagsAsync(
        IReadOnlyDictionary<string, string> tagValues,
        string traceId, Action<string>? responseCapture)
    {
        // A dictionary with no entries is rejected before anything is posted.
        this.ValidateListNullOrEmpty(tagValues, nameof(tagValues));

        // Writes use one path for every API version; only the shape of the reply depends on the
        // version.
        var uri = "/v1/cms/io/write";

        // Same -1 placeholder as in the batch read. It is returned with TagResults unset if the
        // version matches neither case.
        var writeResult = new WriteTagsResponse
        {
            Code = (SiotReadWriteCodeResult)(-1),
        };
        switch (this._apiVersion)
        {
            case SiotHttpApiVersion.V1_4:
                writeResult = await this.PostRequestAsync<WriteTagsRequest, WriteTagsResponse>(uri,
                    new WriteTagsRequest(tagValues),
                    traceId,
                    responseCapture);
                break;
            case SiotHttpApiVersion.V1_5:
                // V1_5 write replies arrive in the same generic envelope type as reads,
                // instantiated with the write response, and are unwrapped from body.
                writeResult = (await this.PostRequestAsync<WriteTagsRequest, FullLinkReadTagsResponse<WriteTagsResponse>>(uri,
                    new WriteTagsRequest(tagValues),
                    traceId,
                    responseCapture))?.body;
                break;
        }

        return new SiotReadWriteResult<IReadOnlyDictionary<string, SiotTagDataQuality>>()
        {
            Code = writeResult!.Code,
            Content = writeResult.TagResults,
        };
    }

    /// <summary>
    /// 订阅标签/注册推送服务器
    /// </summary>
    /// <param name="url">推送服务器的URL</param>
    /// <param name="tagNames">需要订阅的标签</param>
    /// <returns>订阅结果</returns>
    public async Task<SiotReadWriteResult<IDictionary<string, SioSubscribeCodeResult>>>
        SubscribeAsync(string url, IEnumerable<string> tagNames)
    {
        // Neither url nor tagNames is checked. Null values are serialized as JSON null under these
        // member names, since Json.NET includes nulls by default.
        var @params = new
        {
            url = url,
            tagNames = tagNames
        };

        // The gateway's per-tag subscribe codes become the content, alongside the overall code.
        var resultJson = await PostRequestAsync<SubscribeResponseData>(
            "/v1/cms/io/subscribe",
            @params);

        return new SiotReadWriteResult<IDictionary<string, SioSubscribeCodeResult>>
        {
            Code = resultJson.Code,
            Content = resultJson.results
        };
    }

    #endregion

    #region 标签查询
    /// <summary>
    /// 设置连接设备
    /// </summary>
    public async Task<SiotTagDeviceConnectResult> OpenDeviceConnectionAsync(SiotTagDeviceConnectConfig deviceConfig)
        => await PostRequestAsync<SiotTagDeviceConnectConfig, SiotTagDeviceConnectResult>("/v1/siot/labelbrowse/open", deviceConfig);

    /// <summary>
    /// 切断连接设备
    /// </summary>
    public async Task<SiotCodeResult> CloseDeviceConnectionAsync(string deviceId)
    {
        // The body is a single deviceId field, and only the reply's code is returned.
        var @params = new
        {
            deviceId = deviceId
        };

        var response = await PostRequestAsync<CodeResponse<SiotCodeResult>>("/v1/siot/labelbrowse/close", @params);
        return response.Code;
    }

    /// <summary>
    /// 获取变量信息
    /// </summary>
    public async Task<SiotTagDeviceVarInfoResult> GetVarInfosAsync(string deviceId, string node, string tagCondition,
        string tagKeyWord, int? tagSkip, int? tagNum)
    {
        // The optional paging values tagSkip and tagNum are sent as JSON null when not given,
        // rather than left out, because the shared settings keep Json.NET's default of including
        // nulls.
        var @params = new
        {
            deviceId = deviceId,
            node = node,
            tagCondition = tagCondition,
            tagKeyWord = tagKeyWord,
            tagSkip = tagSkip,
            tagNum = tagNum,
        };

        // The browse reply is returned as deserialized, without being mapped into a content
        // result.
        return await PostRequestAsync<SiotTagDeviceVarInfoResult>("/v1/siot/labelbrowse/browse", @params);
    }

    #endregion
}
