/*
 * Checks the DI-resolved client's tag read, write and subscribe calls against the stub gateway.
 * This includes V1_5 answers wrapped in a header envelope, the different read modes and the
 * endpoints they reach, and argument checks that throw before any request is made. It also covers
 * the .NET provider retrying and then rethrowing when nothing listens. Assertions on Gateway.Logs
 * count the requests the client actually sent.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using WELDEREX.SIOT.Client.Model;
using Xunit;

namespace WELDEREX.SIOT.Client.Http.Tests;

public class ReadWriteTests
{
    [Fact]
    public async Task DiClientWritesTagsAndReadsThemBack()
    {
        using var gateway = new Gateway();

        var write = await gateway.Client.WriteTagsAsync(new Dictionary<string, string> { ["T1"] = "12.5", ["T2"] = "on" });
        var read = await gateway.Client.ReadTagsAsync(new[] { "T1", "T2" });

        Assert.Equal(SiotReadWriteCodeResult.Success, write.Code);
        // A write result maps each written tag to its quality.
        Assert.Equal(SiotTagDataQuality.Good, write.Content["T2"]);
        Assert.Equal(SiotReadWriteCodeResult.Success, read.Code);
        Assert.Equal("12.5", read.Content["T1"].Value);
        Assert.Equal("on", read.Content["T2"].Value);
        Assert.Equal(SiotTagDataQuality.Good, read.Content["T2"].Quality);
        // Exactly two Information entries contain the write path after this one batch write and
        // one batch read.
        Assert.Equal(2, gateway.Logs.Count(LogLevel.Information, "POST -> /v1/cms/io/write"));
    }

    [Fact]
    public async Task V1_5EnvelopeIsUnwrappedForReadAndWrite()
    {
        using var gateway = new Gateway(SiotHttpApiVersion.V1_5);
        string? captured = null;

        var write = await gateway.Client.WriteTagAsync("T1", "7");
        // The callback receives the raw response text, which is how the test sees the V1_5
        // envelope that the client unwrapped.
        var read = await gateway.Client.ReadTagAsync("T1", SiotTagReadTagMode.ByCache, r => captured = r);

        Assert.Equal(SiotReadWriteCodeResult.Success, write.Code);
        Assert.Equal(SiotTagDataQuality.Good, write.Content);
        Assert.Equal(SiotReadWriteCodeResult.Success, read.Code);
        Assert.Equal("7", read.Content.Value);
        // The header appears only in the raw text; Value "7" above shows the parsed result was
        // taken from inside the envelope.
        Assert.Contains("\"header\"", captured);
    }

    [Fact]
    public async Task SubscribeAnswersPerTag()
    {
        using var gateway = new Gateway();
        await gateway.Client.WriteTagAsync("T1", "1");

        // The push address is only registered, not contacted here. The overall Code stays Success
        // even though one tag is unknown, and each tag gets its own code.
        var result = await gateway.Client.SubscribeAsync("http://127.0.0.1:9/push", new[] { "T1", "Unknown" });

        Assert.Equal(SiotReadWriteCodeResult.Success, result.Code);
        Assert.Equal(SioSubscribeCodeResult.Success, result.Content["T1"]);
        Assert.Equal(SioSubscribeCodeResult.TagNotFound, result.Content["Unknown"]);
    }

    [Fact]
    public async Task ReadModesReachTheirPathsAndUnwrittenTagsReadBad()
    {
        using var gateway = new Gateway();
        await gateway.Client.WriteTagAsync("T1", "5");

        // The stand-in answers readext Failed without a session id, so ByPdu must send one.
        var byPdu = await gateway.Client.ReadTagsAsync(new[] { "T1" }, SiotTagReadTagMode.ByPdu);
        var byProtocol = await gateway.Client.ReadTagAsync("T1", SiotTagReadTagMode.ByProtocol);
        // This tag was never written, so it reads with Bad quality and a null Value.
        var never = await gateway.Client.ReadTagAsync("Never");

        Assert.Equal(SiotReadWriteCodeResult.Success, byPdu.Code);
        Assert.Equal("5", byPdu.Content["T1"].Value);
        Assert.Equal("5", byProtocol.Content.Value);
        Assert.Equal(SiotTagDataQuality.Bad, never.Content.Quality);
        Assert.Null(never.Content.Value);
        // The trailing space in "readext " keeps the readext2 entries out of this count.
        Assert.Equal(2, gateway.Logs.Count(LogLevel.Information, "POST -> /v1/cms/io/readext "));
        Assert.Equal(2, gateway.Logs.Count(LogLevel.Information, "POST -> /v1/cms/io/readext2 "));
    }

    [Fact]
    public async Task EmptyTagsAndValuesThrowBeforeAnyRequest()
    {
        using var gateway = new Gateway();
        var client = gateway.Client;

        await Assert.ThrowsAsync<ArgumentException>(() => client.ReadTagAsync(""));
        await Assert.ThrowsAsync<ArgumentException>(() => client.ReadTagsAsync(Array.Empty<string>()));
        await Assert.ThrowsAsync<ArgumentException>(() => client.WriteTagAsync("", "1"));
        await Assert.ThrowsAsync<ArgumentException>(() => client.WriteTagAsync("T1", ""));
        await Assert.ThrowsAsync<ArgumentException>(() => client.WriteTagsAsync(new Dictionary<string, string>()));
        // The empty log queue shows that every check threw before any request was logged.
        Assert.Empty(gateway.Logs.Entries);
    }

    [Fact]
    public async Task DotnetProviderRetriesThenRethrowsWhenGatewayIsDown()
    {
        using var gateway = new Gateway(start: false);
        var factory = gateway.Services.CreateScope().ServiceProvider.GetRequiredService<DotnetHttpSiotClientFactory>();
        // These settings are applied to the factory before CreateSiotClient, so the client it
        // builds uses them.
        factory.MaxReconnectCount = 2;
        factory.ReconnectTimeout = 100;

        // Unlike the native provider, this one rethrows HttpRequestException once its retries are
        // used up.
        await Assert.ThrowsAsync<HttpRequestException>(() => factory.CreateSiotClient().PingAsync());

        Assert.Equal(3, gateway.Logs.Count(LogLevel.Error, "retry after 100ms"));
    }
}
