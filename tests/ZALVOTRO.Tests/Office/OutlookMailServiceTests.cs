/*
 * Tests OutlookMailService.Send by pointing the ZALVOTRO_OUTLOOK_DIR environment variable at a
 * fresh temp folder. It sends a mail with To, CC, Bcc, high priority and a PDF attachment, then
 * loads the single .eml written there with MimeKit and checks each field. In finally, the previous
 * variable value is restored and the folder deleted.
 */
using System.Net.Mail;
using MimeKit;
using ZALVOTRO.Office.Outlook;

namespace ZALVOTRO.Tests.Office;

public class OutlookMailServiceTests
{
    /// <summary>Ohne "Show" wird gesendet, mit "Show" = true nur angezeigt (der Stand-in schreibt dann einen Entwurf).</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Send_WritesTheMailAsEml(bool show)
    {
        var folder = Path.Combine(Path.GetTempPath(), $"OutlookTests_{Guid.NewGuid():N}");
        // The variable is process-wide, so the old value is kept in order to restore it for other
        // tests.
        var previous = Environment.GetEnvironmentVariable("ZALVOTRO_OUTLOOK_DIR");
        Environment.SetEnvironmentVariable("ZALVOTRO_OUTLOOK_DIR", folder);
        try
        {
            var pdf = "%PDF-1.4\n%%EOF\n"u8.ToArray();
            using var mail = new MailMessage
            {
                From = new MailAddress("lbv@schule.de", "Schulverwaltung"),
                Subject = "Bericht März",
                Body = "Anbei der Bericht.",
                Priority = MailPriority.High,
            };
            mail.To.Add("mueller@schule.de");
            mail.CC.Add("leitung@schule.de");
            mail.Bcc.Add("archiv@schule.de");
            mail.Attachments.Add(new Attachment(new MemoryStream(pdf), "Bericht.pdf", "application/pdf"));

            // The Show option decides whether the written message carries the X-Unsent header.
            new OutlookMailService().Send(mail, new Dictionary<string, object> { ["Show"] = show });

            // Exactly one .eml file must be written for each Send.
            var message = MimeMessage.Load(Assert.Single(Directory.GetFiles(folder, "*.eml")));
            Assert.Equal("Bericht März", message.Subject);
            Assert.Equal("lbv@schule.de", message.From.Mailboxes.Single().Address);
            Assert.Equal(["mueller@schule.de"], message.To.Mailboxes.Select(m => m.Address));
            Assert.Equal(["leitung@schule.de"], message.Cc.Mailboxes.Select(m => m.Address));
            Assert.Equal(["archiv@schule.de"], message.Bcc.Mailboxes.Select(m => m.Address));
            // MailPriority.High must come out as MessageImportance.High.
            Assert.Equal(MessageImportance.High, message.Importance);
            // TrimEnd tolerates a line break appended to the body.
            Assert.Equal("Anbei der Bericht.", message.TextBody.TrimEnd());
            var attachment = Assert.IsType<MimePart>(Assert.Single(message.Attachments));
            Assert.Equal("Bericht.pdf", attachment.FileName);
            using var content = new MemoryStream();
            attachment.Content.DecodeTo(content);
            Assert.Equal(pdf, content.ToArray());
            Assert.Equal(show, message.Headers.Contains("X-Unsent"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("ZALVOTRO_OUTLOOK_DIR", previous);
            // The folder may not exist if Send failed before writing.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
