/*
 * Builds HttpSiotClient instances on top of HttpClient objects, which are either passed in or
 * created by name through IHttpClientFactory. Every overload ends in CreateSiotClient(HttpClient),
 * which wraps the logger and passes the current reconnect settings to a DotnetHttpRequestProvider.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using WELDEREX.SIOT.Client.Http.RequestProvider;

namespace WELDEREX.SIOT.Client.Http;

public class DotnetHttpSiotClientFactory
{
    public const string HttpSiotClientName = "Http.Siot.Client";

    private readonly ILogger? _logger;

    /// <summary>
    /// This value is read on each CreateSiotClient call, so a change affects only clients created
    /// afterwards. The same holds for ReconnectTimeout.
    /// </summary>
    public int MaxReconnectCount { get; set; } = 2;

    public int ReconnectTimeout { get; set; } = 1000;

    public DotnetHttpSiotClientFactory(IOptions<HttpSiotClientOptions> options, IHttpClientFactory httpClientFactory, ILogger<HttpSiotClient> logger)
    {
        _logger = logger;
        // The options value is captured once here, and this instance keeps that snapshot.
        Options = options.Value;
        HttpClientFactory = httpClientFactory;
    }

    public HttpSiotClientOptions Options { get; }

    public IHttpClientFactory HttpClientFactory { get; }

    public HttpSiotClient CreateSiotClient(HttpClient httpClient)
    {
        var logger = new DotnetSiotClientLogger(_logger!);
        return new HttpSiotClient(Options.ApiVersion,
            new DotnetHttpRequestProvider(httpClient, logger, MaxReconnectCount, ReconnectTimeout), logger);
    }

    public HttpSiotClient CreateSiotClient(string httpName)
    {
        var httpClient = HttpClientFactory.CreateClient(httpName);
        return CreateSiotClient(httpClient);
    }

    public HttpSiotClient CreateSiotClient()
    {
        var httpClient = HttpClientFactory.CreateClient(HttpSiotClientName);
        return CreateSiotClient(httpClient);
    }
}
