// Starts the SIOT gateway stand-in (not the real gateway):
//   dotnet run --project stubs/SiotGateway -- <port> [1.4|1.5] [sn]
var port = int.Parse(args[0]);
var version = args.Length > 1 ? args[1] : "1.4";
using var gateway = new Stubs.SiotGateway(port, version, args.Length > 2 ? args[2] : "SIOT-STANDIN");
gateway.Start();
Console.WriteLine($"SIOT gateway stand-in (API {version}) listening on http://127.0.0.1:{port}");
await gateway.Stopped;
