// Stand-in for the WebUntis platform API: starts the local stand-in server from the command line.
// Aufruf: WebUntisPlatform <Datendatei.json> [Port]   (Port 0 oder fehlend = freier Port)
using System.Globalization;
using ZALVOTRO.Stubs.WebUntisPlatform;

if (args.Length < 1)
{
    Console.Error.WriteLine("Aufruf: WebUntisPlatform <Datendatei.json> [Port]");
    return 1;
}

int port = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 0;
using var server = new PlatformServer();
var url = server.Start(args[0], port);
Console.WriteLine(url);

var stopped = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stopped.Set(); };
AppDomain.CurrentDomain.ProcessExit += (_, _) => stopped.Set();
stopped.Wait();
return 0;
