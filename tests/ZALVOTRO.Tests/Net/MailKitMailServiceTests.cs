/*
 * Tests MailKitMailService against SMTP servers running inside the test process: netDumbster for
 * normal delivery, and ScriptedSmtpServer where replies must be rejected. Each test starts its own
 * server on a loopback port and builds the service with CreateService pointing at that port. It
 * then sends mails from CreateMail and parses the captured raw data with MimeKit to check subject,
 * recipients and the PDF attachment. Further cases cover the retry rule for 4xx and 5xx replies,
 * spacing by MaxMailsPerMinute, stopping a batch through onSent, and the SecureSocketOptions
 * codes.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Mail;
using MimeKit;
using netDumbster.smtp;
using ZALVOTRO.Net.Mail.Services;
using ZALVOTRO.Net.Mail.SMTP;

namespace ZALVOTRO.Tests.Net;

public class MailKitMailServiceTests
{
    /// <summary>
    /// The same bytes serve as the attachment content and as the expected result after decoding the
    /// received attachment.
    /// </summary>
    private static readonly byte[] Pdf = "%PDF-1.4\n%%EOF\n"u8.ToArray();

    /// <summary>
    /// A random port keeps tests that run in parallel from colliding on one server.
    /// </summary>
    private static SimpleSmtpServer StartServer()
        => Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();

    /// <summary>
    /// RetryDelaySeconds of 1 keeps the retry cases short. A secureSocketOptions of -1 is the plain
    /// connection that the test servers, which offer no TLS, accept.
    /// </summary>
    private static MailKitMailService CreateService(int port, int secureSocketOptions = -1, int maxRetries = 3, int maxMailsPerMinute = 0)
        => new()
        {
            SMTPSettings = new SMTPSettings
            {
                Host = "127.0.0.1",
                Port = port,
                SecureSocketOptions = secureSocketOptions,
                MaxRetries = maxRetries,
                RetryDelaySeconds = 1,
                MaxMailsPerMinute = maxMailsPerMinute,
            },
        };

    private static MailMessage CreateMail(string subject, params string[] to)
    {
        var mail = new MailMessage { From = new MailAddress("lbv@schule.de", "Schulverwaltung"), Subject = subject, Body = "Anbei der Bericht." };
        foreach (var address in to)
            mail.To.Add(address);
        // A new MemoryStream for each mail, since an attachment stream is read while sending and
        // is disposed together with its mail.
        mail.Attachments.Add(new System.Net.Mail.Attachment(new MemoryStream(Pdf), "Bericht.pdf", "application/pdf"));
        return mail;
    }

    /// <summary>
    /// netDumbster hands the message over as a string, so it is re-encoded as UTF-8 for MimeKit to
    /// load it from a stream.
    /// </summary>
    private static MimeMessage Parse(string data) => MimeMessage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(data)));

    [Fact]
    public async Task SendAllAsync_TwoMailsWithPdf_ArriveWithSubjectRecipientsAndAttachment()
    {
        using var server = StartServer();
        var service = CreateService(server.Configuration.Port);
        using var first = CreateMail("Bericht Januar", "mueller@schule.de", "schmidt@schule.de");
        using var second = CreateMail("Bericht Februar", "meier@schule.de");

        var results = await service.SendAllAsync([first, second]);

        // When a send fails, its error text appears in the assertion message.
        Assert.All(results, r => Assert.True(r.IsSuccess, r.Error?.ToString()));
        // Arrival order is not assumed: ordering by the bool puts false, the January mail, before
        // the February one.
        var received = server.ReceivedEmail.Select(m => Parse(m.Data)).OrderBy(m => m.Subject == "Bericht Februar").ToList();
        Assert.Equal(["Bericht Januar", "Bericht Februar"], received.Select(m => m.Subject));
        Assert.Equal(["mueller@schule.de", "schmidt@schule.de"], received[0].To.Mailboxes.Select(m => m.Address));
        Assert.Equal(["meier@schule.de"], received[1].To.Mailboxes.Select(m => m.Address));
        Assert.All(received, m =>
        {
            var attachment = Assert.IsType<MimePart>(Assert.Single(m.Attachments));
            Assert.Equal("Bericht.pdf", attachment.FileName);
            Assert.Equal("application/pdf", attachment.ContentType.MimeType);
            using var content = new MemoryStream();
            // DecodeTo undoes the transfer encoding, so the bytes can be compared with Pdf
            // directly.
            attachment.Content.DecodeTo(content);
            Assert.Equal(Pdf, content.ToArray());
        });
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task Send_DeliversTheMail(bool async)
    {
        using var server = StartServer();
        using var mail = CreateMail("Einzelmail", "mueller@schule.de");
        var service = CreateService(server.Configuration.Port);

        // Both the synchronous and the asynchronous single-mail path must deliver.
        if (async)
            await service.SendAsync(mail);
        else
            service.Send(mail);

        Assert.Equal("Einzelmail", Parse(Assert.Single(server.ReceivedEmail).Data).Subject);
    }

    /// <summary>4xx wird bis MaxRetries wiederholt, 5xx nie; ein Fehler hält die übrigen Mails nicht auf.</summary>
    [Theory]
    [InlineData(451, 1, true, 3)]   // abgelehnt, Wiederholung gelingt; dann die zweite Mail
    [InlineData(451, 0, false, 2)]  // keine Wiederholung erlaubt
    [InlineData(550, 3, false, 2)]  // dauerhafter Fehler: keine Wiederholung
    public async Task SendAllAsync_RejectedOnce_RetriesOnlyTransientErrors(int code, int maxRetries, bool firstDelivered, int attempts)
    {
        // Traced attempts: with 451 and one retry, the first MAIL FROM is rejected, then the retry
        // and the second mail pass, three in all. With no retries, or with the permanent 550, the
        // first mail fails once and only the second arrives, two in all.
        using var server = new ScriptedSmtpServer(code, rejectCount: 1);
        var service = CreateService(server.Port, maxRetries: maxRetries);
        using var first = CreateMail("Erste", "mueller@schule.de");
        using var second = CreateMail("Zweite", "meier@schule.de");

        var results = await service.SendAllAsync([first, second]);

        Assert.Equal(firstDelivered, results[0].IsSuccess);
        if (!firstDelivered)
            Assert.Equal(code, (int)Assert.IsType<MailKit.Net.Smtp.SmtpCommandException>(results[0].Error).StatusCode);
        Assert.True(results[1].IsSuccess, results[1].Error?.ToString());
        Assert.Equal(attempts, server.MailFromCount);
        Assert.Equal(firstDelivered ? ["Erste", "Zweite"] : ["Zweite"], server.Delivered.Select(d => Parse(d).Subject));
    }

    [Fact]
    public async Task SendAllAsync_MaxMailsPerMinute_SpacesTheSends()
    {
        using var server = StartServer();
        var service = CreateService(server.Configuration.Port, maxMailsPerMinute: 120);
        using var a = CreateMail("A", "a@schule.de");
        using var b = CreateMail("B", "b@schule.de");
        using var c = CreateMail("C", "c@schule.de");

        // Timed across the whole batch; 990 ms instead of 1000 leaves a little slack for timer
        // resolution.
        var watch = Stopwatch.StartNew();
        var results = await service.SendAllAsync([a, b, c]);

        // 120 pro Minute = 500 ms Abstand, also zwei Abstände zwischen drei Mails.
        Assert.True(watch.Elapsed >= TimeSpan.FromMilliseconds(990), watch.Elapsed.ToString());
        Assert.All(results, r => Assert.True(r.IsSuccess));
        Assert.Equal(3, server.ReceivedEmailCount);
    }

    [Fact]
    public async Task SendAllAsync_OnSentReturnsFalse_StopsTheBatch()
    {
        using var server = StartServer();
        using var a = CreateMail("A", "a@schule.de");
        using var b = CreateMail("B", "b@schule.de");

        // The callback returns false after the first send, so the second mail is never attempted
        // and only one result comes back.
        var results = await CreateService(server.Configuration.Port).SendAllAsync([a, b], onSent: _ => false);

        Assert.Single(results);
        Assert.Equal(1, server.ReceivedEmailCount);
    }

    /// <summary>Die Codes der Einstellung SecureSocketOptions gegen einen Server ohne TLS.</summary>
    [Theory]
    [InlineData(-1, true)]  // None
    [InlineData(0, false)]  // SslOnConnect
    [InlineData(1, false)]  // StartTls: der Server bietet kein STARTTLS an
    [InlineData(2, true)]   // Auto: STARTTLS nur, wenn angeboten
    [InlineData(99, true)]  // StartTlsWhenAvailable
    public async Task SendAllAsync_SecureSocketOptions_ChoosesTheEncryption(int code, bool delivered)
    {
        using var server = StartServer();
        using var mail = CreateMail("TLS", "mueller@schule.de");

        var results = await CreateService(server.Configuration.Port, secureSocketOptions: code).SendAllAsync([mail]);

        // A failed connection shows up as an unsuccessful result, not as an exception from
        // SendAllAsync.
        Assert.Equal(delivered, Assert.Single(results).IsSuccess);
        Assert.Equal(delivered ? 1 : 0, server.ReceivedEmailCount);
    }
}
