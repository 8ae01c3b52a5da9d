/*
 * Plays the server side of an SMTP dialogue over plain TCP so tests can control the replies. The
 * constructor starts the listener and an accept loop, and each connection gets its own handler
 * that reads commands line by line. The handlers share the reject counter, MailFromCount and
 * Delivered, which is why these are updated with Interlocked or under a lock. Dispose stops the
 * listener, which ends the accept loop.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ZALVOTRO.Tests.Net;

/// <summary>
/// Kleiner SMTP-Server auf 127.0.0.1 (freier Port), der die ersten <c>rejectCount</c> MAIL-FROM-Befehle
/// mit <c>rejectCode</c> ablehnt und danach jede Mail annimmt.
/// </summary>
internal sealed class ScriptedSmtpServer : IDisposable
{
    /// <summary>
    /// Port 0 lets the system pick a free port, which is read back through Port.
    /// </summary>
    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
    private readonly int _rejectCode;
    /// <summary>
    /// Decremented on every MAIL: with rejectCount 1, the first decrement gives 0 and rejects, and
    /// the next gives -1 and accepts.
    /// </summary>
    private int _rejectsLeft;

    public ScriptedSmtpServer(int rejectCode, int rejectCount)
    {
        _rejectCode = rejectCode;
        _rejectsLeft = rejectCount;
        _listener.Start();
        // Not awaited, so the constructor returns while the loop keeps accepting.
        _ = AcceptLoopAsync();
    }

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    /// <summary>Anzahl der MAIL-FROM-Befehle (= Sendeversuche).</summary>
    public int MailFromCount;

    /// <summary>Die angenommenen Mails (Rohdaten nach DATA).</summary>
    public List<string> Delivered { get; } = [];

    private async Task AcceptLoopAsync()
    {
        // Stopping the listener makes the pending accept throw one of the two caught exceptions,
        // which ends the loop quietly.
        try
        {
            // Handlers are not awaited, so several connections can run at once.
            while (true)
                _ = HandleAsync(await _listener.AcceptTcpClientAsync());
        }
        catch (ObjectDisposedException) { }
        catch (SocketException) { }
    }

    private async Task HandleAsync(TcpClient client)
    {
        using (client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            await writer.WriteLineAsync("220 localhost ESMTP");
            while (await reader.ReadLineAsync() is { } line)
            {
                // Splitting on space and colon turns "MAIL FROM:<...>" into MAIL. Any command not
                // listed, such as RCPT, gets 250 OK.
                var command = line.Split(' ', ':')[0].ToUpperInvariant();
                switch (command)
                {
                    case "EHLO" or "HELO":
                        // The reply lists no extensions, so the client sees no STARTTLS offer.
                        await writer.WriteLineAsync("250 localhost");
                        break;
                    case "MAIL":
                        Interlocked.Increment(ref MailFromCount);
                        // The enhanced code takes the class digit, so 451 gives "451 4.0.0
                        // abgelehnt".
                        await writer.WriteLineAsync(Interlocked.Decrement(ref _rejectsLeft) >= 0
                            ? $"{_rejectCode} {_rejectCode / 100}.0.0 abgelehnt"
                            : "250 2.1.0 OK");
                        break;
                    case "DATA":
                        await writer.WriteLineAsync("354 Daten senden");
                        var data = new StringBuilder();
                        // Reads until a line holding a single dot or the end of the stream.
                        while (await reader.ReadLineAsync() is { } dataLine && dataLine != ".")
                            data.AppendLine(dataLine);
                        // Handlers may run at once, and List is not thread-safe.
                        lock (Delivered)
                            Delivered.Add(data.ToString());
                        await writer.WriteLineAsync("250 2.0.0 angenommen");
                        break;
                    case "QUIT":
                        await writer.WriteLineAsync("221 2.0.0 Tschüss");
                        return;
                    default:
                        await writer.WriteLineAsync("250 OK");
                        break;
                }
            }
        }
    }

    public void Dispose() => _listener.Stop();
}
