/*
 * Starts listening in the constructor and serves requests in a background loop until it is
 * disposed. A TcpListener on port 0 lets the system pick a free loopback port, which is released
 * again and given to the HttpListener as its prefix. Each request goes to the answer delegate and
 * its response is then closed. Dispose closes the listener, which ends the loop.
 */
using System.Net;
using System.Net.Sockets;

namespace ZALVOTRO.Tests.Host;

/// <summary>
/// An HTTP server on 127.0.0.1 (free port) that answers every request with the given answer.
/// </summary>
public sealed class LocalHttpServer : IDisposable
{
    private readonly HttpListener _listener = new();

    public LocalHttpServer(Func<HttpListenerContext, Task> answer)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _ = ServeAsync(answer);
    }

    public string Url { get; }

    private async Task ServeAsync(Func<HttpListenerContext, Task> answer)
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception ex) when (ex is HttpListenerException or ObjectDisposedException)
            {
                // Closing the listener makes the pending wait fail with one of these exceptions,
                // and the loop ends quietly.
                return;
            }

            await answer(context);
            context.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}
