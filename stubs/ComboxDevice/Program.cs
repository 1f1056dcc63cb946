// Starts the Combox stand-in (ComboxDeviceServer.cs) on 127.0.0.1 until Ctrl+C:
//   dotnet run --project stubs/ComboxDevice -- <port> <database password> [<role password> <configuration>]
using ComboxDevice;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: ComboxDevice <port> <database password> [<role password> <configuration>]");
    return 1;
}

using var device = new ComboxDeviceServer(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null, args.Length > 3 ? int.Parse(args[3]) : 1);
Console.WriteLine($"Combox stand-in listening on {device.HostUrl} (Ctrl+C stops it)");
var stopped = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) =>
{
    e.Cancel = true;
    stopped.TrySetResult();
};
await stopped.Task;
return 0;
