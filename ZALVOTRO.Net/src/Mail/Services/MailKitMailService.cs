/*
 * Sends MailMessage objects over SMTP with MailKit, converting each one to a MimeMessage by
 * explicit cast. Send and SendAsync open a new connection for each mail, authenticate if the
 * settings require it, and try to disconnect afterward. SendAllAsync reuses one connection for a
 * whole batch and spaces sends to respect MaxMailsPerMinute. It retries 4xx command errors with
 * exponential backoff and a reconnect, records one MailSendResult per mail, and stops early when
 * onSent returns false. All helpers read SMTPSettings, which must be supplied at initialization.
 */
using System.Net.Mail;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using ZALVOTRO.Net.Mail.Contracts;
using ZALVOTRO.Net.Mail.SMTP;
using SmtpClient = MailKit.Net.Smtp.SmtpClient;

namespace ZALVOTRO.Net.Mail.Services;

public sealed class MailKitMailService : IMailService
{
    public required SMTPSettings SMTPSettings { get; init; }

    public MailKitMailService()
    {
    }

    public void Send(MailMessage eMail, IDictionary<string, object>? parameter = null)
    {
        ArgumentNullException.ThrowIfNull(eMail);

        using var smtpClient = new SmtpClient();
        // Connect runs outside the try, so a connect failure only disposes the client; an
        // authentication failure inside the try still reaches the disconnect.
        smtpClient.Connect(SMTPSettings.Host, SMTPSettings.Port, this.GetSecureSocketOptions());
        try
        {
            if (SMTPSettings.NeedAuthentification)
                smtpClient.Authenticate(SMTPSettings.Username, SMTPSettings.Password);
            smtpClient.Send((MimeMessage)eMail);
        }
        finally
        {
            // Disconnect errors are swallowed so they cannot replace a send exception or turn a
            // successful send into a failure.
            if (smtpClient.IsConnected)
                try { smtpClient.Disconnect(true); } catch (Exception) { }
        }
    }

    public async Task SendAsync(MailMessage eMail, IDictionary<string, object>? parameter = null, CancellationToken ct = default)
    {
        ArgumentNullException.ThrowIfNull(eMail);

        using var smtpClient = new SmtpClient();
        // ConnectAsync already disconnects if authentication fails, so the try only has to cover
        // the send.
        await ConnectAsync(smtpClient, ct).ConfigureAwait(false);
        try
        {
            await smtpClient.SendAsync((MimeMessage)eMail, ct).ConfigureAwait(false);
        }
        finally
        {
            await SafeDisconnectAsync(smtpClient).ConfigureAwait(false);
        }
    }

    public async Task<IReadOnlyList<MailSendResult>> SendAllAsync(
        IEnumerable<MailMessage> eMails,
        Func<MailSendResult, bool>? onSent = null,
        IDictionary<string, object>? parameter = null,
        CancellationToken ct = default)
    {
        ArgumentNullException.ThrowIfNull(eMails);

        var results = new List<MailSendResult>();
        // The minimum spacing between sends; for example, 30 mails per minute gives 2 seconds, and
        // 0 gives Zero, which turns throttling off.
        var delay = SMTPSettings.MaxMailsPerMinute > 0
            ? TimeSpan.FromMinutes(1) / SMTPSettings.MaxMailsPerMinute
            : TimeSpan.Zero;
        DateTime? lastSendUtc = null;
        using var smtpClient = new SmtpClient();

        Exception? fatal = null;
        try
        {
            foreach (var eMail in eMails)
            {
                ct.ThrowIfCancellationRequested();
                MimeMessage? mime = null;
                try
                {
                    mime = (MimeMessage)eMail;
                    // Drosselung: max. MaxMailsPerMinute Mails pro Minute
                    for (int versuch = 0; ; versuch++)
                    {
                        // The wait is the last send time plus the spacing minus now; for example,
                        // a 2-second spacing with the last send 0.5 seconds ago waits 1.5 seconds.
                        if (lastSendUtc is { } letzteSendezeit && delay > TimeSpan.Zero)
                        {
                            var warten = letzteSendezeit + delay - DateTime.UtcNow;
                            if (warten > TimeSpan.Zero)
                                await Task.Delay(warten, ct).ConfigureAwait(false);
                        }
                        try
                        {
                            // Opens the connection on first use, and reopens it after a retry or
                            // an authentication failure has closed it.
                            if (!smtpClient.IsConnected)
                                await ConnectAsync(smtpClient, ct).ConfigureAwait(false);
                            // The timestamp is taken before sending, so failed attempts also count
                            // toward the throttle spacing.
                            lastSendUtc = DateTime.UtcNow;
                            await smtpClient.SendAsync(mime, ct).ConfigureAwait(false);
                            break;
                        }
                        catch (SmtpCommandException ex) when (IsTransient(ex) && versuch < SMTPSettings.MaxRetries)
                        {
                            // With MaxRetries 3 a mail gets up to four attempts; a non-4xx error
                            // or the last failure goes to the outer catch as that mail's error.
                            await SafeDisconnectAsync(smtpClient).ConfigureAwait(false);
                            await Task.Delay(GetRetryDelay(versuch), ct).ConfigureAwait(false);
                        }
                    }
                    mime = null;
                    results.Add(new MailSendResult(eMail));
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    // Cancellation from ct escapes to the outer catch, where it is stored as fatal
                    // so the connection closes before it is rethrown.
                    throw;
                }
                catch (Exception ex)
                {
                    results.Add(new MailSendResult(eMail, ex));
                }
                // results[^1] is the current mail's result, whether it succeeded or failed.
                if (onSent?.Invoke(results[^1]) == false)
                    break;
            }
        }
        catch (Exception ex)
        {
            fatal = ex;
        }

        // TCP-Verbindung sauber beenden (QUIT), auch wenn ein Fehler aufgetreten ist.
        await SafeDisconnectAsync(smtpClient).ConfigureAwait(false);

        if (fatal is not null)
        {
            // Rethrows after the disconnect while keeping the exception's original stack trace.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(fatal).Throw();
        }

        return results;
    }

    /// <summary>Ist der Fehler vorübergehend (4xx) und damit wiederholbar?</summary>
    private static bool IsTransient(SmtpCommandException ex)
        => (int)ex.StatusCode >= 400 && (int)ex.StatusCode < 500;

    /// <summary>Exponentielles Backoff (max. 15 Minuten) gemäß RetryDelaySeconds.</summary>
    private System.TimeSpan GetRetryDelay(int versuch)
    {
        // Example with a base of 60 seconds: attempts 0 to 3 wait 60, 120, 240 and 480 seconds,
        // and attempt 4 would wait 960 but is capped at 900.
        var basis = Math.Max(1, SMTPSettings.RetryDelaySeconds);
        var max = System.TimeSpan.FromMinutes(15).TotalSeconds;
        var delay = basis * Math.Pow(2, Math.Min(versuch, 10));
        return System.TimeSpan.FromSeconds(Math.Min(delay, max));
    }

    private SecureSocketOptions GetSecureSocketOptions()
    {
        // The values match those listed on SMTPSettings.SecureSocketOptions; any other number
        // falls back to None.
        return SMTPSettings.SecureSocketOptions switch
        {
            -1 => SecureSocketOptions.None,
            0 => SecureSocketOptions.SslOnConnect,
            1 => SecureSocketOptions.StartTls,
            2 => SecureSocketOptions.Auto,
            99 => SecureSocketOptions.StartTlsWhenAvailable,
            _ => SecureSocketOptions.None,
        };
    }

    private async Task ConnectAsync(SmtpClient smtpClient, CancellationToken ct)
    {
        await smtpClient.ConnectAsync(SMTPSettings.Host, SMTPSettings.Port, this.GetSecureSocketOptions(), ct).ConfigureAwait(false);
        if (SMTPSettings.NeedAuthentification)
        {
            try
            {
                await smtpClient.AuthenticateAsync(SMTPSettings.Username, SMTPSettings.Password, ct).ConfigureAwait(false);
            }
            catch
            {
                // Disconnecting here lets the next IsConnected check in SendAllAsync start over
                // with a fresh connection.
                await SafeDisconnectAsync(smtpClient).ConfigureAwait(false);
                throw;
            }
        }
    }

    private static async Task SafeDisconnectAsync(SmtpClient smtpClient)
    {
        if (!smtpClient.IsConnected)
            return;
        try
        {
            // CancellationToken.None lets the QUIT go through even after the caller's token has
            // been cancelled.
            await smtpClient.DisconnectAsync(true, CancellationToken.None).ConfigureAwait(false);
        }
        catch (Exception)
        {
            // Verbindung ist bereits geschlossen oder ungültig — ignorieren.
        }
    }
}
