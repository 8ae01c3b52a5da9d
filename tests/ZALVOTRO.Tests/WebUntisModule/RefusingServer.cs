using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ZALVOTRO.Tests.WebUntisModule;

/// <summary>
/// Ein Server, der jede Anfrage mit 401 abweist, auch die Token-Anfrage.
/// </summary>
internal sealed class RefusingServer : IDisposable
{
    private readonly HttpListener _listener = new();

    public RefusingServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                var body = Encoding.UTF8.GetBytes("""{"error":"invalid_client"}""");
                context.Response.StatusCode = 401;
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
    }

    public string Url { get; }

    public void Dispose() => _listener.Close();
}
