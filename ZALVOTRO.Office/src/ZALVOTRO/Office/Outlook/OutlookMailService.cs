/*
 * Sends a MailMessage through the local Outlook installation by copying subject, sender,
 * recipients, body, attachments and priority onto a new Outlook mail item. The optional parameter
 * dictionary is read through GetParameter; a true bool under "Show" opens the mail for the user
 * instead of sending it.
 */
using System.Net.Mail;

using ZALVOTRO.Net.Mail.Contracts;
namespace ZALVOTRO.Office.Outlook;
public class OutlookMailService : IMailService
{
    public void Send(MailMessage eMail, IDictionary<string, object>? parameter = null)
    {
        ArgumentNullException.ThrowIfNull(eMail);
        var OutlookApp = new Microsoft.Office.Interop.Outlook.Application();
        // The as-cast turns an unexpected item type into an InvalidOperationException instead of a
        // null reference later.
        var objMail = OutlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem) as Microsoft.Office.Interop.Outlook.MailItem ?? throw new InvalidOperationException("Mailitem kann nicht erzeugt werden!");
        objMail.Subject = eMail.Subject;
        if (eMail.From != null)
        {
            // From is applied as the on-behalf-of name in its string form, which may include a
            // display name.
            objMail.SentOnBehalfOfName = eMail.From.ToString();
        }
        //Empfänger 
        foreach (MailAddress mailRecipient in eMail.To)
        {
            // Only the address is passed, so display names are dropped; these recipients keep
            // Outlook's default To type.
            objMail.Recipients.Add(mailRecipient.Address);
        }
        foreach (MailAddress mailRecipient in eMail.CC)
        {
            objMail.Recipients.Add(mailRecipient.Address).Type = (int)Microsoft.Office.Interop.Outlook.OlMailRecipientType.olCC;
        }
        //Empfänger 
        foreach (MailAddress mailRecipient in eMail.Bcc)
        {
            objMail.Recipients.Add(mailRecipient.Address).Type = (int)Microsoft.Office.Interop.Outlook.OlMailRecipientType.olBCC;
        }
        //Text der E-Mail
        objMail.Body = eMail.Body;
        //Anhänge falls vorhanden 
        foreach (Attachment attachment in eMail.Attachments)
        {
            // A FileStream attachment is attached from its own path; any other stream is first
            // copied to a temporary file named after the attachment, replacing a file of the same
            // name there.
            var tmpAttachment = attachment.ContentStream as FileStream;
            if (tmpAttachment == null)
            {
                tmpAttachment = new FileStream(Path.Combine(Path.GetTempPath(), attachment.Name ?? "attachment.dat"), FileMode.Create, FileAccess.Write, FileShare.None);
                attachment.ContentStream.Position = 0;
                attachment.ContentStream.CopyTo(tmpAttachment);
                tmpAttachment.Close();
            }
            // Outlook attaches by file path, with the attachment's Name as display name.
            objMail.Attachments.Add(tmpAttachment.Name, Type.Missing, Type.Missing, attachment.Name);
        }
        //Mail als Priority High
        if (eMail.Priority == MailPriority.High)
        {
            objMail.Importance = Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh;
        }
        //Ansonsten ist bei MailItem der DefaultWert Normal 
        else if (eMail.Priority == MailPriority.Low)
        {
            objMail.Importance = Microsoft.Office.Interop.Outlook.OlImportance.olImportanceLow;
        }
        // Only a bool true under "Show" displays the mail; a string "true" or a missing key sends
        // it.
        if (GetParameter<bool>(parameter, "Show"))
        {
            // Display(false) opens the mail window without blocking this call.
            objMail.Display(false);
        }
        else
        {
            objMail.Send();
        }
    }

    /// <summary>
    /// Returns the dictionary value only if it is present and of type T; otherwise it returns
    /// defaultValue.
    /// </summary>
    private static T GetParameter<T>(IDictionary<string, object>? parameter, string key, T defaultValue = default)
    {
        if (parameter != null && parameter.TryGetValue(key, out var value) && value is T typedValue)
        {
            return typedValue;
        }

        return defaultValue;
    }
}
