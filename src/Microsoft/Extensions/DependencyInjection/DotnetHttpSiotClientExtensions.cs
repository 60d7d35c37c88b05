/*
 * Registers the named HttpClient and a scoped DotnetHttpSiotClientFactory so that HttpSiotClient
 * can be injected. Each injected client is built by the factory on top of that named client, whose
 * base address and timeout come from HttpSiotClientOptions.
 */
using Microsoft.Extensions.Options;
using WELDEREX.SIOT.Client.Http;

namespace Microsoft.Extensions.DependencyInjection;
public static class DotnetHttpSiotClientExtensions
{
    public static void AddHttpSiotClient(this IServiceCollection services)
    {
        services.AddOptions();

        services.AddHttpClient(DotnetHttpSiotClientFactory.HttpSiotClientName, (p, x) =>
        {
            // Options are read whenever the factory creates this named client, so they must be
            // configured before the first client is resolved.
            var options = p.GetRequiredService<IOptions<HttpSiotClientOptions>>();

            x.BaseAddress = new(options.Value.Address);
            x.Timeout = options.Value.Timeout;
        }).ConfigurePrimaryHttpMessageHandler(() => new SocketsHttpHandler
        {
            UseCookies = false, // 禁用 cookies
            PooledConnectionIdleTimeout = TimeSpan.FromSeconds(30), // 设置 30 秒的空闲超时
            PooledConnectionLifetime = Timeout.InfiniteTimeSpan // 连接重用几乎是无限的
        });

        // The order of these two registrations does not matter, because the factory is only looked
        // up when HttpSiotClient is resolved in a scope.
        services.AddScoped(p => p.GetRequiredService<DotnetHttpSiotClientFactory>().CreateSiotClient());
        services.AddScoped<DotnetHttpSiotClientFactory>();
       
    }
}
