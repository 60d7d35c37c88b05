// Stand-in for the SIOT gateway, a device that can't be had here: not the real gateway, only the
// HTTP paths this client library posts to. It binds 127.0.0.1 only, keeps all state in memory and
// computes every answer from the request and that state.
using System.Diagnostics;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs;

public sealed class SiotGateway : IDisposable
{
    readonly HttpListener _listener = new();
    readonly TaskCompletionSource _stopped = new(TaskCreationOptions.RunContinuationsAsynchronously);
    readonly object _gate = new();
    readonly string _apiVersion;
    readonly string _sn;
    readonly Dictionary<string, string?> _values = new();
    readonly Dictionary<string, List<string>> _subscriptions = new();
    readonly Dictionary<string, JArray> _messages = new();
    readonly Dictionary<string, int> _connect = new();
    readonly Dictionary<string, string> _openDevices = new();
    readonly JArray _log = new();
    JArray _innerVariables = new();
    JArray _deviceParams = new();
    JObject _remote = new();
    bool _varServiceRunning = true;
    bool _restarting;
    int _lastDeviceId;

    /// <param name="port">port on 127.0.0.1</param>
    /// <param name="apiVersion">"1.4", or "1.5" to wrap io answers in the header/body envelope</param>
    /// <param name="sn">serial number that the info call reports</param>
    public SiotGateway(int port, string apiVersion = "1.4", string sn = "SIOT-STANDIN")
    {
        _apiVersion = apiVersion;
        _sn = sn;
        _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
    }

    /// <summary>Completes when the gateway stops, after an exit call or Dispose.</summary>
    public Task Stopped => _stopped.Task;

    public void Start()
    {
        _listener.Start();
        _ = Task.Run(AcceptLoop);
    }

    public void Dispose()
    {
        if (_stopped.TrySetResult())
            _listener.Close();
    }

    async Task AcceptLoop()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) when (!_listener.IsListening) { break; }
            _ = Task.Run(() => Serve(context));
        }
    }

    void Serve(HttpListenerContext context)
    {
        var path = context.Request.Url!.AbsolutePath;
        string? answer;
        try
        {
            using var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8);
            var body = reader.ReadToEnd();
            var request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
            // Answers hold the stand-in's own arrays, so they are written out under the lock too.
            lock (_gate)
            {
                _log.Add(new JObject { ["time"] = Now(), ["msg"] = $"POST {path}" });
                answer = Answer(path, request)?.ToString(Formatting.None);
            }
            context.Response.StatusCode = answer == null ? 404 : 200;
        }
        catch (JsonException)
        {
            answer = null;
            context.Response.StatusCode = 400;
        }

        if (answer != null)
        {
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes);
        }
        context.Response.Close();

        if (path == "/v1/cms/control/exit")
            Dispose();
    }

    JObject? Answer(string path, JObject q) => path switch
    {
        "/v1/cms/io/write" => Io(() => Write(q)),
        "/v1/cms/io/read" or "/v1/cms/io/readext2" => Io(() => Read(q)),
        "/v1/cms/io/readext" => Io(() => string.IsNullOrEmpty((string?)q["sessionid"]) ? Code(1) : Read(q)),
        "/v1/cms/io/subscribe" => Subscribe(q),

        "/v1/siot/base/heartbeat" => new JObject { ["cmd"] = q["cmd"], ["time"] = Now() },
        "/v1/siot/base/info" => new JObject
        {
            ["cmd"] = q["cmd"], ["gateway-sn"] = _sn, ["gateway-ip"] = "127.0.0.1", ["software-ver"] = _apiVersion,
            ["auth-permanent"] = 0, ["auth-time"] = "", ["auth-value"] = 0,
        },
        // A licence check: the stand-in never authorises.
        "/v1/siot/base/auth" => new JObject { ["cmd"] = q["cmd"], ["code"] = 1 },
        "/v1/siot/base/restart" => Restart(q),
        "/v1/siot/varservice/stop" => SetVarService(false),
        "/v1/siot/varservice/restart" => SetVarService(true),
        "/v1/cms/control/exit" => Code(0),

        "/v1/siot/base/innervariable/config/write" => Store(() => _innerVariables = q["innerVariables"] as JArray ?? new()),
        "/v1/siot/base/innervariable/config/read" => new JObject { ["code"] = 0, ["innerVariables"] = _innerVariables },
        "/v1/siot/base/config/write" => Store(() => _deviceParams = q["device_params"] as JArray ?? new()),
        "/v1/siot/base/config/read" => new JObject { ["code"] = 0, ["device_params"] = _deviceParams },
        "/v1/siot/remote/config/write" => WriteRemote(q),
        "/v1/siot/remote/config/read" => new JObject { ["code"] = 0, ["scmsremote"] = _remote },
        "/v1/siot/base/protocol/query" => new JObject
        {
            ["code"] = 0,
            ["files"] = new JArray(Devices().Select(d => (string?)d["protocol"]).Distinct()
                .Select(p => new JObject { ["name"] = p })),
        },
        "/v1/siot/base/protocol/read" => new JObject
        {
            ["code"] = 0,
            ["file"] = new JObject(Devices().GroupBy(d => (string?)d["protocol"] ?? "")
                .Select(g => new JProperty(g.Key, new JArray(g.Select(d => d["deviceName"]))))),
        },
        "/v1/siot/autodiagnosis/addresscfg" => Diagnose((string?)q["deviceName"], (string?)q["address"]),

        "/v1/siot/debug/info/var" => new JObject
        {
            ["code"] = 0,
            ["variables"] = PerDevice(q, device => new JArray(Tags(device)
                .Select(t => new JObject { ["name"] = t.Name, ["value"] = _values.GetValueOrDefault(t.Name) }))),
        },
        "/v1/siot/debug/info/msg" when (string?)q["Cmd"] != "debug-msg" => Code(1),
        "/v1/siot/debug/info/msg" => new JObject
        {
            ["code"] = 0,
            ["devices"] = PerDevice(q, device => _messages.GetValueOrDefault(device) ?? new JArray()),
        },
        "/v1/debug/set/connect" => SetConnect(q),
        "/v1/debug/info/collect" => new JObject
        {
            ["collect"] = PerDevice(q, device => new JObject
            {
                ["request"] = string.Join(",", Tags(device).Select(t => t.Address)),
                ["response"] = string.Join(",", Tags(device).Select(t => _values.GetValueOrDefault(t.Name))),
            }),
        },
        "/v1/siot/debug/info/control" => new JObject
        {
            ["control"] = new JArray(_connect.Where(c => c.Value == 1)
                .Select(c => new JObject { ["deviceName"] = c.Key, ["connect"] = c.Value })),
        },
        "/v1/siot/debug/info/log" => new JObject { ["code"] = 0, ["logs"] = _log },

        "/v1/siot/labelbrowse/open" => OpenDevice((string?)q["deviceName"]),
        "/v1/siot/labelbrowse/browse" => Browse(q),
        "/v1/siot/labelbrowse/close" => Code(_openDevices.Remove((string?)q["deviceId"] ?? "") ? 0 : 1),
        _ => null,
    };

    static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

    static JObject Code(int code) => new() { ["code"] = code };

    JObject Store(Action store)
    {
        store();
        return Code(0);
    }

    /// <summary>Runs an io call, answers Failed while the var service is stopped, and wraps the
    /// answer in the 1.5 envelope when the gateway speaks 1.5.</summary>
    JObject Io(Func<JObject> run)
    {
        var watch = Stopwatch.StartNew();
        var body = _varServiceRunning ? run() : Code(1);
        if (_apiVersion != "1.5")
            return body;
        return new JObject
        {
            ["header"] = new JObject
            {
                ["cur_module"] = "cms", ["timespend"] = watch.ElapsedMilliseconds, ["code"] = body["code"],
                ["msg"] = (int)body["code"]! == 0 ? "" : "var service stopped or request refused", ["tracelist"] = new JArray(),
            },
            ["body"] = body,
        };
    }

    JObject Read(JObject q)
    {
        var datas = new JObject();
        foreach (var tag in q["tagNames"]?.Values<string>() ?? [])
        {
            var value = _values.GetValueOrDefault(tag!);
            datas[tag!] = new JObject { ["value"] = value, ["quality"] = value == null ? 1 : 0 };
            Touch(tag!, $"read {tag} -> {value}");
        }
        return new JObject { ["code"] = 0, ["tagDatas"] = datas };
    }

    JObject Write(JObject q)
    {
        var results = new JObject();
        foreach (var pair in (q["tagDatas"] as JObject ?? new()).Properties())
        {
            _values[pair.Name] = (string?)pair.Value;
            results[pair.Name] = 0;
            Touch(pair.Name, $"write {pair.Name} = {pair.Value}");
        }
        return new JObject { ["code"] = 0, ["tagResults"] = results };
    }

    /// <summary>Records an io access in the debug messages of each device that owns the tag.</summary>
    void Touch(string tag, string data)
    {
        foreach (var device in ConfiguredTags().Where(t => t.Name == tag).Select(t => t.Device).Distinct())
        {
            if (!_messages.TryGetValue(device, out var list))
                _messages[device] = list = new JArray();
            list.Add(new JObject { ["time"] = Now(), ["data"] = data });
        }
    }

    JObject Subscribe(JObject q)
    {
        var tags = q["tagNames"]?.Values<string>().Select(t => t!).ToList() ?? new();
        _subscriptions[(string?)q["url"] ?? ""] = tags;
        var known = ConfiguredTags().Select(t => t.Name).ToHashSet();
        return new JObject
        {
            ["code"] = 0,
            ["results"] = new JObject(tags.Distinct().Select(t =>
                new JProperty(t, _values.ContainsKey(t) || known.Contains(t) ? 0 : 1))),
        };
    }

    JObject Restart(JObject q)
    {
        var cmd = (string?)q["cmd"];
        int code = 1;
        if (cmd == "restart")
        {
            _restarting = true;
            code = 0;
        }
        else if (cmd == "status")
        {
            code = _restarting ? 1 : 0;
            _restarting = false;
        }
        return new JObject { ["cmd"] = cmd, ["code"] = code };
    }

    JObject SetVarService(bool running)
    {
        _varServiceRunning = running;
        return Code(0);
    }

    JObject WriteRemote(JObject q)
    {
        var remote = q["scmsremote"] as JObject;
        if (string.IsNullOrEmpty((string?)remote?["server"]))
            return new JObject { ["code"] = 1, ["msg"] = "scmsremote.server can not be empty" };
        _remote = remote!;
        return new JObject { ["code"] = 0, ["msg"] = "" };
    }

    IEnumerable<JObject> Devices() => _deviceParams.OfType<JObject>();

    bool Configured(string? device) => Devices().Any(d => (string?)d["deviceName"] == device);

    /// <summary>Every configured tag with its device, in configuration order.</summary>
    IEnumerable<(string Device, string Name, string? Address)> ConfiguredTags() =>
        from d in Devices()
        from p in (d["tags"] as JObject)?.Properties() ?? []
        select ((string?)d["deviceName"] ?? "", p.Name, (string?)p.Value);

    IEnumerable<(string Device, string Name, string? Address)> Tags(string? device) =>
        ConfiguredTags().Where(t => t.Device == device);

    /// <summary>One entry per asked device that is configured.</summary>
    JObject PerDevice(JObject q, Func<string, JToken> build) =>
        new(q["devices"]?.Values<string>().Where(Configured).Distinct()
            .Select(d => new JProperty(d!, build(d!))) ?? []);

    JObject Diagnose(string? device, string? address)
    {
        if (!Configured(device))
            return new JObject { ["code"] = 1, ["msg"] = $"device {device} is not configured" };
        foreach (var tag in Tags(device))
        {
            if (tag.Address == address)
                return new JObject { ["code"] = 0, ["msg"] = tag.Name };
        }
        return new JObject { ["code"] = 1, ["msg"] = $"no tag at address {address} of device {device}" };
    }

    JObject SetConnect(JObject q)
    {
        var results = new JObject();
        foreach (var pair in (q["devices"] as JObject ?? new()).Properties())
        {
            var configured = Configured(pair.Name);
            if (configured)
                _connect[pair.Name] = (int)pair.Value;
            results[pair.Name] = configured ? 0 : 1;
        }
        return new JObject { ["results"] = results };
    }

    JObject OpenDevice(string? device)
    {
        if (!Configured(device))
            return Code(1);
        var id = (++_lastDeviceId).ToString();
        _openDevices[id] = device!;
        return new JObject { ["code"] = 0, ["deviceId"] = id };
    }

    JObject Browse(JObject q)
    {
        if (!_openDevices.TryGetValue((string?)q["deviceId"] ?? "", out var device))
            return Code(1);
        var keyWord = (string?)q["tagKeyWord"] ?? "";
        var matches = Tags(device).Where(t => t.Name.Contains(keyWord)).ToList();
        var page = matches.Skip((int?)q["tagSkip"] ?? 0).Take((int?)q["tagNum"] ?? matches.Count);
        return new JObject
        {
            ["code"] = 0,
            ["total"] = matches.Count,
            ["tags"] = new JObject(page.Select(t => new JProperty(t.Name, t.Address))),
        };
    }
}
