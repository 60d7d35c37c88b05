/*
 * Exercises the client's debug and browse calls against a stub gateway that each test first
 * configures with two devices: PLC1 with four modbus tags and PLC2 with one s7 tag. The first test
 * writes and reads tags. It then checks that the variables, data acquisition, messages and connect
 * results cover only the requested device, and that an unconfigured device gets a nonzero code.
 * The second test opens a connection to PLC1 and pages its tags by a name filter. It also shows
 * that opening an unknown device or closing an already closed id fails.
 */
using WELDEREX.SIOT.Client.Model;
using Xunit;

namespace WELDEREX.SIOT.Client.Http.Tests;

public class DebugBrowseTests
{
    static async Task<Gateway> ConfiguredGateway()
    {
        var gateway = new Gateway();
        // The tag config must be written before anything else, since every debug and browse answer
        // below is checked against these devices and addresses.
        await gateway.Client.WriteTagConfigAsync(new[]
        {
            new SiotTagDeviceConfig { DeviceName = "PLC1", Protocol = "modbus",
                Tags = new() { ["Temp1"] = "40001", ["Temp2"] = "40002", ["Temp3"] = "40003", ["Press1"] = "40004" } },
            new SiotTagDeviceConfig { DeviceName = "PLC2", Protocol = "s7", Tags = new() { ["Speed"] = "DB1.0" } },
        });
        return gateway;
    }

    [Fact]
    public async Task DebugCallsShowTheAskedDevice()
    {
        using var gateway = await ConfiguredGateway();
        var client = gateway.Client;
        await client.WriteTagsAsync(new Dictionary<string, string> { ["Temp1"] = "20", ["Press1"] = "3" });
        await client.ReadTagAsync("Temp1");
        // Speed belongs to PLC2, so this write must not show up in any of the PLC1 results below.
        await client.WriteTagAsync("Speed", "9");

        var variables = await client.GetDebugVariables(new List<string> { "PLC1" });
        Assert.Equal("PLC1", Assert.Single(variables.Content).Key);
        Assert.Equal("3", variables.Content["PLC1"].Single(v => v.Name == "Press1").Value);
        var collect = await client.GetDataAcquisition(new List<string> { "PLC1" });
        // Request lists every PLC1 address in config order.
        Assert.Equal("40001,40002,40003,40004", collect.Content["PLC1"].Request);
        // Each address keeps its last written value and is empty if never written, so Temp1=20,
        // Temp2 and Temp3 empty, Press1=3 give "20,,,3".
        Assert.Equal("20,,,3", collect.Content["PLC1"].Response);
        var messages = await client.GetDebugMessages(new List<string> { "PLC1" });
        Assert.Equal(SiotCodeResult.Success, messages.Code);
        // Messages keep call order: the two writes from the batch come first, then the read.
        Assert.Equal(new[] { "write Temp1 = 20", "write Press1 = 3", "read Temp1 -> 20" },
            messages.Content["PLC1"].Select(m => m.Data));

        // Ghost is not configured, so its per-device code is 1 while PLC1 gets 0.
        var connect = await client.SetDeviceConnect(new Dictionary<string, int> { ["PLC1"] = 1, ["Ghost"] = 1 });
        Assert.Equal(0, connect.Content["PLC1"]);
        Assert.Equal(1, connect.Content["Ghost"]);
        // Only the configured device appears in the control monitor, carrying the connect value 1
        // that was sent.
        var control = Assert.Single((await client.GetControlMonitorDatas()).Content);
        Assert.Equal(("PLC1", 1), (control.DeviceName, control.Connect));

        var logs = await client.GetInfoLogs();
        Assert.Contains(logs.Content, l => l.Message.Contains("/v1/cms/io/write"));
    }

    [Fact]
    public async Task BrowseFiltersPagesAndClosesDeviceTags()
    {
        using var gateway = await ConfiguredGateway();
        var client = gateway.Client;

        var open = await client.OpenDeviceConnectionAsync(new SiotTagDeviceConnectConfig { DeviceName = "PLC1" });
        Assert.Equal(SiotCodeResult.Success, open.Code);
        // The "Temp" filter matches three of PLC1's four tags, so Total is 3. With one tag per
        // page, the arguments 1, 1 return the second match, Temp2.
        var page = await client.GetVarInfosAsync(open.DeviceId, "", "", "Temp", 1, 1);
        Assert.Equal(3, page.Total);
        var tag = Assert.Single(page.Tags);
        Assert.Equal(("Temp2", "40002"), (tag.Key, tag.Value));
        Assert.Equal(SiotCodeResult.Success, await client.CloseDeviceConnectionAsync(open.DeviceId));

        Assert.Equal(SiotCodeResult.Failed, (await client.OpenDeviceConnectionAsync(new SiotTagDeviceConnectConfig { DeviceName = "Ghost" })).Code);
        // The first close already released this id, so a second close fails.
        Assert.Equal(SiotCodeResult.Failed, await client.CloseDeviceConnectionAsync(open.DeviceId));
    }
}
