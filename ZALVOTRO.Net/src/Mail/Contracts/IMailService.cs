using System.Net.Mail;

namespace ZALVOTRO.Net.Mail.Contracts;

/// <summary>Ergebnis des Sendevorgangs einer einzelnen Mail.</summary>
/// <param name="Mail">Die zu sendende Mail.</param>
/// <param name="Error">null = erfolgreich gesendet; sonst der aufgetretene Fehler.</param>
public sealed record MailSendResult(MailMessage Mail, Exception? Error = null)
{
    /// <summary>true = erfolgreich gesendet.</summary>
    public bool IsSuccess => Error is null;
}

/// <summary>
/// Only Send is required; the async and batch members fall back to defaults built on it.
/// </summary>
public interface IMailService
{
    void Send(MailMessage eMail, IDictionary<string, object>? parameter = null);

    /// <summary>
    /// Default runs the synchronous Send on a thread-pool thread; the token only prevents the
    /// start, it does not stop a running send.
    /// </summary>
    Task SendAsync(MailMessage eMail, IDictionary<string, object>? parameter = null, CancellationToken ct = default)
        => Task.Run(() => Send(eMail, parameter), ct);

    /// <summary>
    /// Sendet alle Mails nacheinander und liefert pro Mail das Ergebnis.
    /// <paramref name="onSent"/> wird nach jeder Mail aufgerufen; liefert er false,
    /// wird der Sendevorgang frühzeitig (ohne Exception) beendet.
    /// <see cref="OperationCanceledException"/> wird nach außen durchgereicht.
    /// </summary>
    async Task<IReadOnlyList<MailSendResult>> SendAllAsync(
        IEnumerable<MailMessage> eMails,
        Func<MailSendResult, bool>? onSent = null,
        IDictionary<string, object>? parameter = null,
        CancellationToken ct = default)
    {
        // Default batch opens a fresh send per mail through SendAsync, with no throttling or
        // retry.
        ArgumentNullException.ThrowIfNull(eMails);

        var results = new List<MailSendResult>();
        foreach (var eMail in eMails)
        {
            ct.ThrowIfCancellationRequested();
            MailSendResult result;
            try
            {
                await SendAsync(eMail, parameter, ct).ConfigureAwait(false);
                result = new MailSendResult(eMail);
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                throw;
            }
            catch (Exception ex)
            {
                result = new MailSendResult(eMail, ex);
            }
            results.Add(result);
            // The result is added before the callback, so a stopped batch still includes the mail
            // that triggered the stop.
            if (onSent?.Invoke(result) == false)
                break;
        }
        return results;
    }
}
