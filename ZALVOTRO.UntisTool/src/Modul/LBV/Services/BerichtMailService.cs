/*
 * Builds and sends e-mails that carry a teacher's report as a PDF attachment, either for one
 * teacher or for a list. CreateMail checks the teacher's address, renders the report into a memory
 * stream through BerichtDruckService and assembles the MailMessage. Mail sends one such message
 * and confirms it. MailAllAsync first prepares all messages, asks whether to go on if some could
 * not be built, then hands the valid ones to MailService.SendAllAsync. Errors from both phases are
 * collected as text lines and shown at the end in one summary box.
 */
using System.Globalization;
using System.Net.Mail;
using System.Text;
using Microsoft.Extensions.Logging;
using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Net.Mail.Contracts;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.Modul.LBV.Services;

public partial class BerichtMailService
{
    /// <summary>
    /// Maximale Anzahl der in der Zusammenfassung explizit aufgeführten Fehler.
    /// </summary>
    private const int s_maxFehlerInMeldung = 5;

    /// <summary>
    /// Collaborators are set once by the constructor and never reassigned; the mail settings are
    /// read through Value at each use.
    /// </summary>
    private ISetting<MailSettings> _mailSettings;
    private BerichtDruckService _berichtDruckService;
    private IMessageBoxService _messageBoxService;
    private MailService _mailService;
    private ILogger<BerichtMailService> _logger;

    public BerichtMailService
    (
        ISetting<MailSettings> mailSettings,
        BerichtDruckService berichtDruckService,
        IMessageBoxService messageBoxService,
        MailService mailService,
        ILogger<BerichtMailService> logger
    )
    {
        _mailSettings = mailSettings;
        _berichtDruckService = berichtDruckService;
        _messageBoxService = messageBoxService;
        _mailService = mailService;
        _logger = logger;
    }

    /// <summary>
    /// Returns a ready-to-send message whose attachment holds the report stream, so the caller must
    /// dispose the message. A missing or malformed address surfaces as ArgumentException, which
    /// MailAllAsync records per teacher and Mail lets propagate.
    /// </summary>
    private MailMessage CreateMail(LBVLehrer lehrkraft, Range<MonthYear> range)
    {
        if (string.IsNullOrWhiteSpace(lehrkraft.EMail))
            throw new ArgumentException($"Keine E-Mail Adresse für \"{lehrkraft.Nachname}, {lehrkraft.Vorname}\" hinterlegt.");

        MailAddress mailAdresse;

        try
        {
            mailAdresse = new MailAddress(
                lehrkraft.EMail,
                $"{lehrkraft.Vorname} {lehrkraft.Nachname}");
        }
        catch
        {
            // Any failure of the MailAddress constructor, such as a malformed address, is rethrown
            // as ArgumentException carrying the teacher's name, so callers see one readable
            // exception type.
            throw new ArgumentException($"E-Mail Adresse für \"{lehrkraft.Nachname}, {lehrkraft.Vorname}\" falsch oder nicht eingetragen");
        }

        // A report over several months is named by its first and last month.
        var isEinMonat = range.Start == range.End;
        var dateiname = isEinMonat ? $"{lehrkraft.Kurzname}_{range.Start:yyyy_MM}.pdf" : $"{lehrkraft.Kurzname}_{range.Start:yyyy_MM}-{range.End:yyyy_MM}.pdf";
        var zeitraum = isEinMonat ? $"{range.Start}" : $"{range.Start} - {range.End}";

        // The stream is not disposed on success, because it becomes the attachment's content and
        // is released when the message, and with it the attachment, is disposed.
        var pdfStream = new MemoryStream();
        try
        {
            _berichtDruckService.BerichtToStream(lehrkraft, range, pdfStream);
            // Rewinds after the report has been written, so the attachment is read from the first
            // byte instead of from the end of the written data.
            pdfStream.Position = 0;

            var body = $"Sehr geehrte(r) {lehrkraft.Vorname} {lehrkraft.Nachname},\n\n" +
                $"im Anhang dieser Mail befindet sich die Mehrarbeitsabrechnung für den Zeitraum {zeitraum}. \n\n" +
                $"Ihr ZALVOTRO Untis Tool";

            var subject = $"Mehrarbeitsabrechnung {zeitraum}";

            var message = new MailMessage()
            {
                Subject = subject,
                Body = body
            };

            // The inner catch releases the half-built message and the outer one the stream, so
            // nothing stays open when adding the recipient, the attachment or the sender fails.
            try
            {
                message.To.Add(mailAdresse);

                message.Attachments.Add(new Attachment(pdfStream, dateiname, "application/pdf"));

                // Sender address and display name come from the mail settings; an invalid
                // configured sender throws here and is cleaned up by both catches.
                message.From = new MailAddress(_mailSettings.Value.From, _mailSettings.Value.FromName);

                return message;
            }
            catch
            {
                message.Dispose();
                throw;
            }
        }
        catch
        {
            pdfStream.Dispose();
            throw;
        }
    }

    /// <summary>
    /// The using block disposes the message, and through it the PDF stream, once Send returns or
    /// throws.
    /// </summary>
    private void InternalMail(LBVLehrer lehrkraft, Range<MonthYear> range, IDictionary<string, object?>? parameter = null)
    {
        using (var message = CreateMail(lehrkraft, range))
            _mailService.Send(message, parameter);
    }

    internal void Mail(LBVLehrer lehrkraft, Range<MonthYear> range)
    {
        ArgumentNullException.ThrowIfNull(lehrkraft);

        // Show is true only in MAPI mode with ShowMail set. It is passed to MailService under the
        // key "Show", and in that case the confirmation box below is skipped.
        var show = _mailSettings.Value.MailMode == MailMode.MAPI && _mailSettings.Value.MAPI.ShowMail;
        var parameter = new Dictionary<string, object?>(1) { ["Show"] = show };

        InternalMail(lehrkraft, range, parameter);

        if (!show)
            _messageBoxService.Information($"Mail an {lehrkraft.Vorname} {lehrkraft.Nachname} wurde versandt!", null);
    }

    /// <summary>
    /// Works in two phases: every message is created first, then all are sent in one SendAllAsync
    /// call. Cancellation is checked before each message is built and is passed on to the send, and
    /// failures from either phase end up in fehler for the final summary.
    /// </summary>
    public async Task MailAllAsync(
        IEnumerable<LBVLehrer> lehrkräfte,
        Range<MonthYear> range,
        IProgress<ProgressData>? progress = null,
        CancellationToken ct = default)
    {
        ArgumentNullException.ThrowIfNull(lehrkräfte);

        // Materialises the input once, so Count and indexing stay stable and the sequence is not
        // enumerated twice.
        var lehrkraftListe = lehrkräfte.ToList();
        if (lehrkraftListe.Count == 0)
            return;

        // Phase 1: E-Mails vorbereiten (synchron, aber bereits abbrechbar)
        int anzahl = lehrkraftListe.Count;
        int gesendet = 0;
        bool abgebrochen = false;
        bool abbruchWährendÜbertragung = false;
        List<string> fehler = new();

        var mails = new List<MailMessage>(anzahl);
        // Maps each created message back to its teacher so the send callback can name the
        // recipient; the keys are the message instances themselves.
        var lehrkraftZuMail = new Dictionary<MailMessage, LBVLehrer>(anzahl);

        try
        {
            for (int i = 0; i < anzahl; i++)
            {
                if (ct.IsCancellationRequested)
                {
                    abgebrochen = true;
                    break;
                }

                var lehrkraft = lehrkraftListe[i];
                // Progress uses the zero-based index as its value and the one-based position in
                // its text, so the first of three teachers reports 0 of 3 with "(1 von 3)".
                progress?.Report(new ProgressData(
                    i,
                    anzahl,
                    null,
                    $"Erzeuge Bericht für {GetName(lehrkraft)} ({i + 1} von {anzahl})"));

                try
                {
                    var mail = CreateMail(lehrkraft, range);
                    mails.Add(mail);
                    lehrkraftZuMail.Add(mail, lehrkraft);
                }
                catch (Exception ex)
                {
                    LogMailFehler(_logger, ex, lehrkraft.Kurzname);
                    fehler.Add($"{lehrkraft.Kurzname}: {GetFullMessage(ex)}");
                }
            }

            // The question is asked only when preparation was not cancelled, some teachers failed
            // and at least one message exists. If every teacher failed, nothing is sent and only
            // the summary appears.
            bool weiterMitGueltigenMails = !abgebrochen && fehler.Count > 0 && mails.Count > 0;
            if (weiterMitGueltigenMails)
            {
                // The variable is reused with inverted meaning. Answering yes gives false and
                // sending continues; answering no gives true, which the next check turns into an
                // abort.
                weiterMitGueltigenMails = !await _messageBoxService.QuestionAsync(
                    $"Für {fehler.Count} Lehrkraft/Lehrkräfte kann keine E-Mail erstellt werden:" +
                    $"{Environment.NewLine}{FormatFehler(fehler)}{Environment.NewLine}" +
                    $"{Environment.NewLine}Die übrigen {mails.Count} E-Mails trotzdem senden?").ConfigureAwait(false);
            }

            if (weiterMitGueltigenMails)
                abgebrochen = true;

            if (!abgebrochen && mails.Count > 0)
            {
                int verarbeitet = 0;
                progress?.Report(new ProgressData(0, mails.Count, null, "Sende E-Mails..."));

                try
                {
                    // The callback runs once per message result and keeps the counters and the
                    // error list current. It returns false once the user has chosen to abort.
                    await _mailService.SendAllAsync(
                        mails,
                        result =>
                        {
                            verarbeitet++;
                            var lehrkraft = lehrkraftZuMail[result.Mail];

                            if (result.IsSuccess)
                            {
                                gesendet++;
                            }
                            else
                            {
                                LogMailFehler(_logger, result.Error, lehrkraft.Kurzname);

                                var fehlertext = GetFullMessage(result.Error);
                                fehler.Add($"{lehrkraft.Kurzname}: {fehlertext}");

                                // Bei der letzten Mail gibt es nichts mehr abzubrechen – eine Abfrage würde ins Leere laufen.
                                if (verarbeitet != mails.Count)
                                {
                                    // The callback is synchronous and must return its decision, so
                                    // it blocks here on the question's result.
                                    if (_messageBoxService.QuestionAsync(
                                        $"Fehler beim Senden an {GetName(lehrkraft)}:{Environment.NewLine}" +
                                        $"{fehlertext}{Environment.NewLine}" +
                                        $"{Environment.NewLine}Mailversand abbrechen?").GetAwaiter().GetResult())
                                    {
                                        abgebrochen = true;
                                    }
                                }
                            }

                            progress?.Report(new ProgressData(
                                verarbeitet,
                                mails.Count,
                                null,
                                $"E-Mail an {GetName(lehrkraft)} ({verarbeitet} von {mails.Count})"));

                            return !abgebrochen;
                        },
                        null,
                        ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation during the transfer sets both flags, so the summary warns that
                    // the message in flight may still have been delivered.
                    abgebrochen = true;
                    abbruchWährendÜbertragung = true;
                }
                catch (Exception ex)
                {
                    // Any other failure of the whole send is logged with "-" instead of a short
                    // name and listed under "Versand"; gesendet keeps the count reached up to that
                    // point.
                    LogMailFehler(_logger, ex, "-");
                    fehler.Add($"Versand: {GetFullMessage(ex)}");
                }
            }
        }
        finally
        {
            // Runs even when preparation, the question or the send throws, and disposes every
            // created message together with its attachment stream.
            foreach (var mail in mails)
                mail.Dispose();
        }

        // anzahl counts all teachers, including those whose message could not be created. For
        // example, 10 teachers with 2 failed preparations and 8 successful sends report "8 von
        // 10".
        ShowZusammenfassung(anzahl, gesendet, abgebrochen, abbruchWährendÜbertragung, fehler);
    }

    /// <summary>
    /// Builds one text from the counters and the error list. A warning box is used whenever the run
    /// was aborted or any error occurred, otherwise an information box.
    /// </summary>
    private void ShowZusammenfassung(
        int anzahl,
        int gesendet,
        bool abgebrochen,
        bool abbruchWährendÜbertragung,
        List<string> fehler)
    {
        var sb = new StringBuilder();

        sb.Append(CultureInfo.CurrentCulture, $"{gesendet} von {anzahl} E-Mails wurden versandt.");

        if (abgebrochen)
            sb.AppendLine().Append("Der Versand wurde abgebrochen.");

        // Der abgebrochene Vorgang hat möglicherweise doch noch hingehauen – die Zusammenfassung
        // soll hier nicht irreführen, deshalb expliziter Hinweis.
        if (abbruchWährendÜbertragung)
            sb.AppendLine().Append("Die zum Zeitpunkt des Abbruchs gesendete E-Mail ist möglicherweise trotzdem angekommen.");

        if (fehler.Count > 0)
        {
            sb.AppendLine().AppendLine().AppendLine("Fehler:");
            sb.Append(FormatFehler(fehler));
        }

        if (abgebrochen || fehler.Count > 0)
            _messageBoxService.Warning(sb.ToString(), null);
        else
            _messageBoxService.Information(sb.ToString(), null);
    }

    /// <summary>
    /// Lists at most five errors, one per line, and sums up the rest: with seven errors the first
    /// five appear, followed by "... und 2 weitere Fehler.".
    /// </summary>
    private static string FormatFehler(List<string> fehler)
    {
        var sb = new StringBuilder();

        foreach (var meldung in fehler.Take(s_maxFehlerInMeldung))
            sb.AppendLine(meldung);

        if (fehler.Count > s_maxFehlerInMeldung)
            sb.Append(CultureInfo.CurrentCulture, $"... und {fehler.Count - s_maxFehlerInMeldung} weitere Fehler.");

        // TrimEnd drops the newline left by the last AppendLine when five or fewer errors are
        // listed.
        return sb.ToString().TrimEnd();
    }

    private static string GetName(LBVLehrer lehrkraft)
    {
        return $"{lehrkraft.Vorname} {lehrkraft.Nachname}";
    }

    /// <summary>
    /// Liefert die Meldung der Exception ergänzt um die Meldungen der inneren Exceptions.
    /// </summary>
    private static string GetFullMessage(Exception e)
    {
        var meldungen = new List<string>();

        // Walks the InnerException chain from outer to inner and skips messages already seen, so
        // an outer "A" wrapping "B" wrapping "A" yields "A → B".
        for (Exception? ex = e; ex is not null; ex = ex.InnerException)
        {
            if (!meldungen.Contains(ex.Message))
                meldungen.Add(ex.Message);
        }

        return string.Join(" → ", meldungen);
    }

    /// <summary>
    /// Source-generated logging method, which is why the class is declared partial. It logs at
    /// Warning level with event id 1 and attaches the exception.
    /// </summary>
    [LoggerMessage(EventId = 1, Level = LogLevel.Warning,
        Message = "Fehler beim Mailversand an \"{kurzname}\".")]
    private static partial void LogMailFehler(ILogger logger, Exception ex, string kurzname);
}
