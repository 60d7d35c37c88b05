/*
 * Covers the native-backed client path. A client built by CppHttpSiotClientFactory from
 * gateway.Options writes tags and reads them back. CppHttpRequestProvider is checked to retry and
 * then return an empty string instead of throwing.
 */
using Microsoft.Extensions.Logging;
using WELDEREX.SIOT.Client.Http.RequestProvider;
using WELDEREX.SIOT.Client.Model;
using Xunit;

namespace WELDEREX.SIOT.Client.Http.Tests;

public class NativeSdkTests
{
    [Fact]
    public async Task NativeClientWritesTagsAndReadsThemBack()
    {
        using var gateway = new Gateway();
        var client = new CppHttpSiotClientFactory(gateway.Options, new DotnetSiotClientLogger(gateway.Logs)).CreateSiotClient();

        var write = await client.WriteTagsAsync(new Dictionary<string, string> { ["T1"] = "4", ["T2"] = "ready" });
        var read = await client.ReadTagsAsync(new[] { "T1", "T2" });

        Assert.Equal(SiotReadWriteCodeResult.Success, write.Code);
        Assert.Equal(SiotReadWriteCodeResult.Success, read.Code);
        Assert.Equal("4", read.Content["T1"].Value);
        Assert.Equal("ready", read.Content["T2"].Value);
    }

    [Fact]
    public async Task NativeProviderRetriesThenAnswersEmptyWhenGatewayIsDownOrAnswersNoBody()
    {
        using var gateway = new Gateway(start: false);
        // The log count below shows that these settings produce three "retry after 100ms" errors
        // per failed call.
        var provider = new CppHttpRequestProvider(gateway.Options, new DotnetSiotClientLogger(gateway.Logs), 2, 100);

        // The stub is not started, so nothing listens, yet the provider returns "" rather than
        // throwing.
        Assert.Equal("", await provider.PostAsync("/v1/siot/base/heartbeat", "{\"cmd\":\"heartbeat\"}"));

        Assert.Equal(3, gateway.Logs.Count(LogLevel.Error, "retry after 100ms"));

        // A failure answer without a body (the stand-in's 404) leaves no native response buffer.
        gateway.StandIn.Start();
        Assert.Equal("", await provider.PostAsync("/v1/unknown", "{}"));
        // Counts accumulate in the shared collector, so 6 means three more errors came from the
        // 404 call.
        Assert.Equal(6, gateway.Logs.Count(LogLevel.Error, "retry after 100ms"));
    }
}
