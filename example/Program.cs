// Writes tag=value pairs to a SIOT gateway, reads the same tags back and prints them:
//   dotnet run --project example -- <gateway address> [--native] tag=value ...
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using WELDEREX.SIOT.Client.Http;

var options = new HttpSiotClientOptions { Address = args[0], ApiVersion = SiotHttpApiVersion.V1_4 };
var values = args.Skip(1).Where(a => a != "--native").Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);

HttpSiotClient client;
if (args.Contains("--native"))
{
    client = new CppHttpSiotClientFactory(options, new DotnetSiotClientLogger(NullLogger.Instance)).CreateSiotClient();
}
else
{
    var services = new ServiceCollection();
    services.AddHttpSiotClient();
    services.Configure<HttpSiotClientOptions>(o =>
    {
        o.Address = options.Address;
        o.ApiVersion = options.ApiVersion;
    });
    client = services.BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<HttpSiotClient>();
}

await client.WriteTagsAsync(values);
var read = await client.ReadTagsAsync(values.Keys.ToList());
foreach (var tag in values.Keys)
{
    Console.WriteLine($"{tag} = {read.Content[tag].Value} ({read.Content[tag].Quality})");
}
