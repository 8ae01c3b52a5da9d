/*
 * Sends mail through a transport chosen anew on every call from the current MailSettings,
 * forwarding each operation unchanged. MailMode SMTP creates a MailKitMailService configured with
 * the SMTP settings, and MAPI creates an OutlookMailService.
 */
using System.Net.Mail;

using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Net.Mail.Contracts;
using ZALVOTRO.Net.Mail.Services;
using ZALVOTRO.Office.Outlook;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Services;

public sealed class MailService(ISetting<MailSettings> mailSettings) : IMailService
{
    private ISetting<MailSettings> _mailSettings = mailSettings;

    public void Send(MailMessage eMail, IDictionary<string, object>? parameter = null)
    {
        CreateMailService().Send(eMail, parameter);
    }
    public Task SendAsync(MailMessage eMail, IDictionary<string, object>? parameter = null, CancellationToken ct = default)
    {
        return CreateMailService().SendAsync(eMail, parameter, ct);
    }
    public Task<IReadOnlyList<MailSendResult>> SendAllAsync(IEnumerable<MailMessage> eMails, Func<MailSendResult, bool>? onSent = null, IDictionary<string, object>? parameter = null, CancellationToken ct = default)
    {
        return CreateMailService().SendAllAsync(eMails, onSent, parameter, ct);
    }

    /// <summary>
    /// Settings are read at each send, so a changed MailMode applies to the next message; an
    /// unknown mode throws InvalidOperationException before anything is sent.
    /// </summary>
    private IMailService CreateMailService()
    {
        return _mailSettings.Value.MailMode switch
        {
            MailMode.SMTP => new MailKitMailService { SMTPSettings = _mailSettings.Value.SMTP },
            MailMode.MAPI => new OutlookMailService(),
            _ => throw new InvalidOperationException("Kein gültiger MailMode in den MailSettings!"),
        };
    }
}
