/*
 * Builds HttpSiotClient instances that send requests through CppHttpRequestProvider, all sharing
 * one set of options, one logger and reconnect settings fixed at construction.
 */
using WELDEREX.SIOT.Client.Http.RequestProvider;

namespace WELDEREX.SIOT.Client.Http;

public class CppHttpSiotClientFactory
{
    private readonly ISiotClientLogger _logger;
    private int _maxReconnectCount = 2;
    private int _reconnectTimeout = 1000;

    /// <summary>
    /// A null option or logger throws ArgumentNullException, while the reconnect count and timeout
    /// are stored without checks.
    /// </summary>
    public CppHttpSiotClientFactory(HttpSiotClientOptions option, ISiotClientLogger logger,int maxReconnectCount = 2,int reconnectTimeout = 1000)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        Options = option ?? throw new ArgumentNullException(nameof(option));
        _maxReconnectCount = maxReconnectCount;
        _reconnectTimeout = reconnectTimeout;
    }

    public HttpSiotClientOptions Options { get; }

    public HttpSiotClient CreateSiotClient()
    {
        // Each call creates its own request provider, and the API version comes from the options.
        return new HttpSiotClient(Options.ApiVersion,
            new CppHttpRequestProvider(Options, _logger, _maxReconnectCount, _reconnectTimeout), _logger);
    }
}
