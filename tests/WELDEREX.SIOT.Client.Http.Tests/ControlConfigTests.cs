/*
 * Exercises the HTTP client end to end against a local gateway. One test walks the control calls:
 * ping, info, authorization, restart and its status, stopping and restarting the var service, and
 * exit. The other writes device, inner-variable and remote configuration, then checks what the
 * config, protocol and diagnosis calls derive from it.
 */
using Microsoft.Extensions.DependencyInjection;
using WELDEREX.SIOT.Client.Model;
using Xunit;

namespace WELDEREX.SIOT.Client.Http.Tests;

public class ControlConfigTests
{
    [Fact]
    public async Task ControlCallsReachTheGateway()
    {
        using var gateway = new Gateway();
        var client = gateway.Client;

        // Only the format of the gateway time returned by PingAsync is checked, because its value
        // changes on every call.
        Assert.True(DateTime.TryParse(await client.PingAsync(), out _));
        var info = await client.GetInfoAsync();
        Assert.Equal(("SN-TEST", "127.0.0.1", "1.4"), (info.SN, info.IP, info.Version));
        Assert.False(info.AuthPermanent);
        // The gateway is unauthorised, so its authorization time is expected to come back as
        // DateTime.MinValue.
        Assert.Equal(DateTime.MinValue, info.AuthTime);
        Assert.Equal(SiotCodeResult.Failed, await client.AuthorizeAsync("LICENCE-KEY"));

        // Order matters here. In SiotGateway.Restart the first status call after a restart reports
        // Restarting and clears the flag, so the second call reports Finished.
        Assert.Equal(SiotRestartCodeResult.Success, await client.RestartAsync());
        Assert.Equal(SiotRestartStatusCodeResult.Restarting, await client.RestartStatusAsync());
        Assert.Equal(SiotRestartStatusCodeResult.Finished, await client.RestartStatusAsync());

        // T1 gets 3 before the var service stops, so the last read can show the value outlived the
        // stop. While stopped, SiotGateway's Io answers code 1 to reads and writes, so the write
        // of 4 never lands.
        await client.WriteTagAsync("T1", "3");
        Assert.Equal(SiotCodeResult.Success, await client.StopVarServiceAsync());
        Assert.Equal(SiotReadWriteCodeResult.Failed, (await client.ReadTagsAsync(new[] { "T1" })).Code);
        Assert.Equal(SiotReadWriteCodeResult.Failed, (await client.ReadTagAsync("T1")).Code);
        Assert.Equal(SiotReadWriteCodeResult.Failed, (await client.WriteTagAsync("T1", "4")).Code);
        Assert.Equal(SiotCodeResult.Success, await client.RestartVarServiceAsync());
        Assert.Equal("3", (await client.ReadTagAsync("T1")).Content.Value);

        Assert.Equal(SiotCodeResult.Success, await client.ExitAsync());
        // Exit makes the gateway close its listener after it answers. Waiting on Stopped, for at
        // most five seconds, keeps the next ping from running before the shutdown is done.
        await gateway.StandIn.Stopped.WaitAsync(TimeSpan.FromSeconds(5));
        var factory = gateway.Services.CreateScope().ServiceProvider.GetRequiredService<DotnetHttpSiotClientFactory>();
        // MaxReconnectCount is set to 0 before CreateSiotClient, and the ping against the closed
        // listener must then throw HttpRequestException.
        factory.MaxReconnectCount = 0;
        await Assert.ThrowsAsync<HttpRequestException>(() => factory.CreateSiotClient().PingAsync());
    }

    [Fact]
    public async Task ConfigurationIsWrittenAndReadBack()
    {
        using var gateway = new Gateway();
        var client = gateway.Client;
        // Every later expectation derives from these devices. PLC1 (modbus) owns T1 at 40001 and
        // T2 at 40002, and PLC2 (s7) owns T3.
        var devices = new[]
        {
            new SiotTagDeviceConfig { DeviceName = "PLC1", Protocol = "modbus", Tags = new() { ["T1"] = "40001", ["T2"] = "40002" } },
            new SiotTagDeviceConfig { DeviceName = "PLC2", Protocol = "s7", Tags = new() { ["T3"] = "DB1.0" } },
        };

        Assert.Equal(SiotCodeResult.Success, await client.WriteTagConfigAsync(devices));
        Assert.Equal(SiotCodeResult.Success, await client.WriteInnerTagConfigAsync(new[] { new SiotInnerTagConfig { Name = "cpu", Enable = true } }));
        Assert.Equal(SiotCodeResult.Success, await client.WriteRemoteConfigAsync(new SiotRemoteConfig { Enable = true, Server = "remote.siot.test", Port = 7000 }));

        var config = (await client.ReadTagConfigAsync()).Content;
        Assert.Equal("40002", config[0].Tags["T2"]);
        Assert.Equal("s7", config[1].Protocol);
        var inner = (await client.ReadInnerTagConfigAsync()).Content;
        Assert.True(inner.Single(i => i.Name == "cpu").Enable);
        var remote = await client.GetRemoteConfig();
        Assert.Equal((SiotCodeResult.Success, "remote.siot.test", 7000), (remote.Code, remote.Content.Server, remote.Content.Port));

        var protocols = await client.QueryProtocolsAsync();
        // Protocol names come back distinct and in configuration order, so modbus precedes s7. The
        // protocol detail maps each protocol to its device names, which puts PLC1 at index 0 under
        // modbus.
        Assert.Equal(new[] { "modbus", "s7" }, protocols.Content.Select(f => f.Name));
        var detail = await client.ReadProtocolConfigAsync();
        Assert.Equal("PLC1", (string?)detail.Content["modbus"]![0]);

        // Diagnosis finds the tag at an address of a configured device. On PLC1, address 40002
        // gives T2 as the message, while 49999 matches no tag and gives Failed.
        var found = await client.ReadTagDiagnosis(new SiotTagDiagnosis { DeviceName = "PLC1", Address = "40002" });
        Assert.Equal((SiotCodeResult.Success, "T2"), (found.Code, found.Message));
        var missing = await client.ReadTagDiagnosis(new SiotTagDiagnosis { DeviceName = "PLC1", Address = "49999" });
        Assert.Equal(SiotCodeResult.Failed, missing.Code);

        // An empty server is refused. The message returned as Content names the server field.
        var refused = await client.WriteRemoteConfigExtendAsync(new SiotRemoteConfig { Enable = true, Server = "" });
        Assert.Equal(SiotCodeResult.Failed, refused.Code);
        Assert.Contains("server", refused.Content);
    }
}
