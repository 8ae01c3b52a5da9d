// Stand-in for the Office interop (Microsoft.Office.Interop.Outlook): instead of sending or showing the mail,
// it is saved as an .eml file in the folder named by ZALVOTRO_OUTLOOK_DIR (default: <temp>/ZALVOTRO/Outlook).
using MimeKit;

namespace Microsoft.Office.Interop.Outlook;

/// <summary>Eine Mail.</summary>
public class MailItem
{
    /// <summary>Umgebungsvariable mit dem Ordner, in den der Stand-in die Mails schreibt.</summary>
    public const string FolderVariable = "ZALVOTRO_OUTLOOK_DIR";

    public string? Subject { get; set; }

    /// <summary>Der Absender, in dessen Namen gesendet wird (Adresse oder "Name &lt;Adresse&gt;").</summary>
    public string? SentOnBehalfOfName { get; set; }

    public Recipients Recipients { get; } = new();

    public string? Body { get; set; }

    public Attachments Attachments { get; } = new();

    public OlImportance Importance { get; set; } = OlImportance.olImportanceNormal;

    /// <summary>Der Ordner, in den <see cref="Send"/> und <see cref="Display"/> schreiben.</summary>
    public static string Folder => Environment.GetEnvironmentVariable(FolderVariable) is { Length: > 0 } folder
        ? folder
        : Path.Combine(Path.GetTempPath(), "ZALVOTRO", "Outlook");

    /// <summary>Statt eines Fensters: die Mail als Entwurf (X-Unsent: 1, öffnet in Mailprogrammen zum Bearbeiten) speichern.</summary>
    public void Display(object Modal)
    {
        var message = ToMimeMessage();
        message.Headers.Add("X-Unsent", "1");
        Save(message, "Entwurf_");
    }

    /// <summary>Statt des Versands: die fertige Mail speichern.</summary>
    public void Send()
    {
        var message = ToMimeMessage();
        message.Date = DateTimeOffset.Now;
        Save(message, "");
    }

    private MimeMessage ToMimeMessage()
    {
        var message = new MimeMessage { Subject = Subject ?? "" };
        if (!string.IsNullOrEmpty(SentOnBehalfOfName))
            message.From.Add(InternetAddress.Parse(SentOnBehalfOfName));
        foreach (var recipient in Recipients.Items)
        {
            var list = (OlMailRecipientType)recipient.Type switch
            {
                OlMailRecipientType.olCC => message.Cc,
                OlMailRecipientType.olBCC => message.Bcc,
                _ => message.To,
            };
            list.Add(InternetAddress.Parse(recipient.Name));
        }
        message.Importance = Importance switch
        {
            OlImportance.olImportanceHigh => MessageImportance.High,
            OlImportance.olImportanceLow => MessageImportance.Low,
            _ => MessageImportance.Normal,
        };

        var body = new BodyBuilder { TextBody = Body ?? "" };
        foreach (var attachment in Attachments.Items)
            body.Attachments.Add(attachment.DisplayName, attachment.Content);
        message.Body = body.ToMessageBody();
        return message;
    }

    private static void Save(MimeMessage message, string prefix)
    {
        Directory.CreateDirectory(Folder);
        message.WriteTo(Path.Combine(Folder, $"{prefix}{DateTime.Now:yyyyMMdd_HHmmss_fff}_{Guid.NewGuid():N}.eml"));
    }
}
