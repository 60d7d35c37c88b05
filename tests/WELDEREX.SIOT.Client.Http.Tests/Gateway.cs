/*
 * Builds a test fixture that picks a free loopback port and starts a stub SIOT gateway on it,
 * unless told not to. It then resolves an HttpSiotClient through the same DI registration a caller
 * would use, with every log entry captured by LogCollector. Tests count requests and retries
 * through Logs, and use Options to build clients outside DI. Dispose tears down the service
 * provider first and then the stub.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using WELDEREX.SIOT.Client.Http;

namespace WELDEREX.SIOT.Client.Http.Tests;

/// <summary>
/// The gateway stand-in on a free port, and an HttpSiotClient resolved from DI as a caller would.
/// </summary>
sealed class Gateway : IDisposable
{
    public readonly Stubs.SiotGateway StandIn;
    public readonly string Address;
    public readonly LogCollector Logs = new();
    public readonly ServiceProvider Services;
    public readonly HttpSiotClient Client;

    public Gateway(SiotHttpApiVersion version = SiotHttpApiVersion.V1_4, bool start = true)
    {
        var port = FreePort();
        Address = $"http://127.0.0.1:{port}";
        // The stub reports version "1.5" only for V1_5; any other version maps to "1.4".
        StandIn = new Stubs.SiotGateway(port, version == SiotHttpApiVersion.V1_5 ? "1.5" : "1.4", "SN-TEST");
        // With start false nothing listens on the port, which lets the retry paths be tested.
        // StandIn.Start can still be called later.
        if (start)
            StandIn.Start();

        var services = new ServiceCollection();
        services.AddLogging(b => b.AddProvider(Logs));
        services.AddHttpSiotClient();
        services.Configure<HttpSiotClientOptions>(o =>
        {
            o.Address = Address;
            o.ApiVersion = version;
            o.Timeout = TimeSpan.FromSeconds(5);
        });
        Services = services.BuildServiceProvider();
        Client = Services.CreateScope().ServiceProvider.GetRequiredService<HttpSiotClient>();
    }

    /// <summary>
    /// Returns a new instance on each access and always uses V1_4, whatever version the constructor
    /// received.
    /// </summary>
    public HttpSiotClientOptions Options => new() { Address = Address, ApiVersion = SiotHttpApiVersion.V1_4, Timeout = TimeSpan.FromSeconds(5) };

    static int FreePort()
    {
        // Binding to port 0 makes the OS choose a free port. The listener is stopped before
        // returning so the stub can bind that same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        Services.Dispose();
        StandIn.Dispose();
    }
}

/// <summary>Keeps every log entry that reaches ILogger.</summary>
sealed class LogCollector : ILoggerProvider, ILogger
{
    public readonly ConcurrentQueue<(LogLevel Level, string Message)> Entries = new();

    /// <summary>
    /// Matching is by substring, so a part such as "readext " with a trailing space excludes
    /// "readext2" lines.
    /// </summary>
    public int Count(LogLevel level, string part) => Entries.Count(e => e.Level == level && e.Message.Contains(part));

    /// <summary>
    /// Every category gets this same instance, so all loggers feed one queue.
    /// </summary>
    public ILogger CreateLogger(string categoryName) => this;

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    /// <summary>
    /// The message is formatted at log time. The concurrent queue takes entries from whatever
    /// threads the requests log on.
    /// </summary>
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception,
        Func<TState, Exception?, string> formatter) => Entries.Enqueue((logLevel, formatter(state, exception)));

    public void Dispose() { }
}
