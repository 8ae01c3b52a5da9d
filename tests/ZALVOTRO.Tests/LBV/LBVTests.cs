/*
 * Checks the LBV page and `LBVService` against the shared fixture, whose four teachers have known
 * substitutions, cancellations, a supervision and a release. The overview tests read the monthly
 * counts. The export tests follow the same commands a user would and inspect the results: PDF form
 * fields or page text, mails caught by a local SMTP server, and an Excel sheet. The calculation
 * tests switch one setting or one plan record, compute afresh through the service, and restore the
 * value in `finally`, because the fixture and its plan live for the whole collection. Each page
 * opened with `OpenPageAsync` is left again with `OnNavigatedFrom`.
 */
using System.Net;
using System.Text;
using iTextSharp.text.pdf;
using Microsoft.Extensions.DependencyInjection;
using MimeKit;
using netDumbster.smtp;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Office.Excel;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Services;
using ZALVOTRO.UntisTool.Modul.LBV.ViewModels;

namespace ZALVOTRO.Tests.LBV;

[Collection(LBVCollection.Name)]
public sealed class LBVTests(LBVFixture fixture)
{
    private readonly LBVFixture f = fixture;

    /// <summary>The text of a PDF page as it stands in the page's content stream.</summary>
    private static string PageText(PdfReader reader, int page) => Encoding.Latin1.GetString(reader.GetPageContent(page));

    /// <summary>
    /// Removes a file from an earlier run, so the assertions read only what this run writes.
    /// </summary>
    private string NeuePdfDatei(string name)
    {
        var path = Path.Combine(f.Directory, name);
        File.Delete(path);
        return path;
    }

    [Fact]
    public async Task Uebersicht_Vertretungen_ErgebenMonatlicheMehrarbeitUndZaehler()
    {
        var vm = await f.OpenPageAsync();
        try
        {
            var vollzeit = LBVFixture.Get(vm, f.Vollzeit);
            var abrechnung = vollzeit.GetAbrechnung(f.Monat);
            // Five substitutions worth 1 each minus one cancellation worth 1 gives 5 - 1 = 4. That
            // is above the limit of 3, so all 4 count as extra work and the teacher is selected.
            Assert.Equal(5, abrechnung.SummeVertretungen);
            Assert.Equal(1, abrechnung.SummeEntfälle);
            Assert.Equal(4, abrechnung.SummeWert);
            Assert.Equal(4, abrechnung.Mehrarbeit);
            Assert.Equal(3, abrechnung.Bagatellgrenze);
            Assert.True(abrechnung.IsAbrechnungsfähig);
            Assert.Equal(5, abrechnung.Mehrarbeiten.Count(m => m.Zählart == MehrarbeitsArt.VollzeitPositiv));
            Assert.Equal(1, abrechnung.Mehrarbeiten.Count(m => m.Zählart == MehrarbeitsArt.VollzeitNegativ));
            Assert.Equal(LBVErgebnis.Abrechnung, vollzeit.ErgebnisImZeitraum);
            Assert.Equal(4, vollzeit.MehrarbeitImZeitraum);
            Assert.True(vollzeit.IsChecked);

            var entfälle = LBVFixture.Get(vm, f.Entfälle);
            var minus = entfälle.GetAbrechnung(f.Monat);
            // One substitution minus three cancellations is 1 - 3 = -2; a negative sum leaves no
            // extra work and stays under the limit.
            Assert.Equal(-2, minus.SummeWert);
            Assert.Equal(0, minus.Mehrarbeit);
            Assert.False(minus.IsAbrechnungsfähig);
            Assert.Equal(LBVErgebnis.UnterBagatellgrenze, entfälle.ErgebnisImZeitraum);
            Assert.False(entfälle.IsChecked);

            // The covered teacher's lessons were given by others: only the own supervision and
            // release count for them.
            Assert.Equal(2, LBVFixture.Get(vm, f.Vertretener).GetAbrechnung(f.Monat).Mehrarbeiten.Count());
            // At least the full-time teacher is billable; the sample plan's own teachers may add
            // more.
            Assert.True(vm.AnzahlMitAbrechnung >= 1);
            // With one month selected, the period holds only the fixture's month.
            Assert.Equal([f.Monat], vm.MonateImZeitraum);
        }
        finally
        {
            vm.OnNavigatedFrom();
        }
    }

    [Fact]
    public async Task Uebersicht_LehrkraftOhneGeburtstagUndPersonalnummer_HatHinweiseUndWirdNichtAbgerechnet()
    {
        var vm = await f.OpenPageAsync();
        try
        {
            var ohneDaten = LBVFixture.Get(vm, f.OhneDaten);
            Assert.Contains("Geburtsdatum (Untis) wird benötigt!", ohneDaten.Hinweise);
            Assert.Contains("LBV-Nummer (Untis) wird benötigt!", ohneDaten.Hinweise);
            // The five substitutions still give 5, but the missing data turns the result into
            // notes, and the teacher is not selected.
            Assert.Equal(5, ohneDaten.GetAbrechnung(f.Monat).Mehrarbeit);
            Assert.Equal(LBVErgebnis.Hinweise, ohneDaten.ErgebnisImZeitraum);
            Assert.False(ohneDaten.IsChecked);
        }
        finally
        {
            vm.OnNavigatedFrom();
        }
    }

    [Fact]
    public async Task AbrechnungExport_SchreibtJeAbrechenbarerLehrkraftEinFormularMitDenFeldern()
    {
        var vm = await f.OpenPageAsync();
        try
        {
            // The target folder is emptied so that `Assert.Single` sees only this run's files.
            var ziel = Path.Combine(f.Settings.ExportDirectory, "LBV_Abrechnung");
            if (Directory.Exists(ziel))
                Directory.Delete(ziel, recursive: true);
            // Only the start-and-count dialog is confirmed; any other dialog is answered as
            // cancelled.
            f.ViewDialog.OnShow = dialog => dialog is StartUndAnzahlViewModel;

            await vm.AbrechnungExportCommand.ExecuteAsync(null);

            // Only the full-time teacher is billable and without notes.
            var datei = Assert.Single(Directory.GetFiles(ziel));
            // One month is exported, so the month range in the file name has the same month at
            // both ends.
            Assert.Equal($"Albers-Anna ({f.Monat:MM.yy}-{f.Monat:MM.yy}).pdf", Path.GetFileName(datei));
            using var reader = new PdfReader(datei);
            var felder = reader.AcroFields;
            Assert.Equal("Albers", felder.GetField("LBV_Nachname"));
            Assert.Equal("Anna", felder.GetField("LBV_Vorname"));
            Assert.Equal("01.05.1980", felder.GetField("LBV_Geburtsdatum"));
            Assert.Equal("1234567", felder.GetField("LBV_Personalnummer"));
            // The first row of section A starts with the month in MMyy form; the second row is a
            // single space because only one month is billed.
            Assert.Equal($"{f.Monat:MMyy} 004 4", felder.GetField("FeldA_Input1.1"));
            Assert.Equal(" ", felder.GetField("FeldA_Input2.1"));
            Assert.Equal("Ja", felder.GetField("LBV_Checkbox_Nein"));
        }
        finally
        {
            vm.OnNavigatedFrom();
        }
    }

    [Fact]
    public async Task Bericht_Drucken_SchreibtDenMonatsberichtAlsPdf()
    {
        var vm = await f.OpenPageAsync();
        try
        {
            // The report view model is created on demand and must exist before its properties are
            // set.
            vm.EnsureBericht();
            var bericht = vm.MehrarbeitsBericht;
            bericht.Lehrer = LBVFixture.Get(vm, f.Vollzeit);
            bericht.Monat = f.Monat;
            // The save dialog double answers with this path.
            f.FileDialog.SavePath = NeuePdfDatei("bericht.pdf");

            await bericht.PrintCommand.ExecuteAsync(null);

            using var reader = new PdfReader(f.FileDialog.SavePath);
            Assert.Equal(1, reader.NumberOfPages);
            // Latin-1 maps every byte to one character, so the text written as plain strings in
            // the content stream can be searched directly.
            var text = PageText(reader, 1);
            Assert.Contains("Mehrarbeitsabrechnung", text);
            Assert.Contains("Albers, Anna", text);
        }
        finally
        {
            vm.OnNavigatedFrom();
        }
    }

    private SimpleSmtpServer StartSmtp()
    {
        // A loopback server on a random port; the mail settings below send every mail from the
        // program to it.
        var server = netDumbster.smtp.Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
        // The mail settings are process-wide and are not restored, so each mail test sets the same
        // values again.
        var mail = f.Services.GetRequiredService<ISetting<MailSettings>>().Value!;
        mail.MailMode = MailMode.SMTP;
        mail.From = "lbv@schule.de";
        mail.FromName = "Schulverwaltung";
        mail.SMTP.Host = "127.0.0.1";
        mail.SMTP.Port = server.Configuration.Port;
        mail.SMTP.SecureSocketOptions = -1;
        mail.SMTP.MaxRetries = 0;
        return server;
    }

    /// <summary>
    /// netDumbster keeps the raw message text, and MimeKit parses it into headers and attachments.
    /// </summary>
    private static MimeMessage Parse(SmtpMessage message) =>
        MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(message.Data)));

    [Fact]
    public async Task Bericht_Mail_SendetDenBerichtMitPdfAnDieLehrkraft()
    {
        using var server = StartSmtp();
        var vm = await f.OpenPageAsync();
        try
        {
            vm.EnsureBericht();
            var bericht = vm.MehrarbeitsBericht;
            bericht.Lehrer = LBVFixture.Get(vm, f.Vollzeit);
            bericht.Monat = f.Monat;
            // The warning list is shared, so it is cleared before the command, and an empty list
            // afterwards means sending raised no warning.
            f.MessageBox.Warnings.Clear();

            // The mail is read right after `Execute`, so the command is expected to have sent it
            // by the time it returns.
            bericht.MailCommand.Execute(null);

            Assert.Empty(f.MessageBox.Warnings);
            var mail = Parse(Assert.Single(server.ReceivedEmail));
            Assert.Equal("albers@schule.de", Assert.Single(mail.To.Mailboxes).Address);
            Assert.Equal($"Mehrarbeitsabrechnung {f.Monat}", mail.Subject);
            var anhang = Assert.IsType<MimePart>(Assert.Single(mail.Attachments));
            // For one month, the attachment is named after the teacher's name and the month as
            // yyyy_MM.
            Assert.Equal($"{f.Vollzeit.Name}_{f.Monat:yyyy_MM}.pdf", anhang.FileName);
            using var pdf = new MemoryStream();
            anhang.Content.DecodeTo(pdf);
            // Decoding removes the transfer encoding, and the first four bytes must be the PDF
            // header.
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf.ToArray(), 0, 4));
        }
        finally
        {
            vm.OnNavigatedFrom();
        }
    }

    [Fact]
    public async Task BerichtMail_Alle_SendetJeAusgewaehlterLehrkraftDenBerichtUeberDenZeitraum()
    {
        using var server = StartSmtp();
        var vm = await f.OpenPageAsync();
        try
        {
            // The selection asks for two months and picks two teachers, including one with nothing
            // billable; that teacher is still expected to get a report.
            f.ViewDialog.OnShow = dialog =>
            {
                var auswahl = Assert.IsType<LehrerSelectViewModel>(dialog);
                auswahl.AnzahlMonate = 2;
                foreach (var item in auswahl.LehrerSource)
                    item.IsSelected = item.Lehrkraft.Lehrer == f.Vollzeit || item.Lehrkraft.Lehrer == f.Entfälle;
                return true;
            };
            f.MessageBox.Informations.Clear();

            await vm.BerichtMailCommand.ExecuteAsync(null);

            // Sorting by address makes the check independent of the order in which the mails were
            // sent.
            var mails = server.ReceivedEmail.Select(Parse).OrderBy(m => m.To.Mailboxes.Single().Address).ToList();
            Assert.Equal(["albers@schule.de", "brandt@schule.de"], mails.Select(m => m.To.Mailboxes.Single().Address));
            // With two months, both the subject and the file name carry the range from the
            // fixture's month to the next one.
            var zeitraum = $"{f.Monat} - {f.Monat + 1}";
            Assert.All(mails, m => Assert.Equal($"Mehrarbeitsabrechnung {zeitraum}", m.Subject));
            Assert.Equal($"{f.Entfälle.Name}_{f.Monat:yyyy_MM}-{f.Monat + 1:yyyy_MM}.pdf",
                Assert.IsType<MimePart>(Assert.Single(mails[1].Attachments)).FileName);
            Assert.Contains("2 von 2 E-Mails wurden versandt.", f.MessageBox.Informations);
        }
        finally
        {
            vm.OnNavigatedFrom();
        }
    }

    [Fact]
    public async Task Nachweis_Speichern_SchreibtDasFormular1056()
    {
        var vm = await f.OpenPageAsync();
        try
        {
            vm.EnsureNachweis();
            var nachweis = vm.MehrarbeitsNachweis;
            nachweis.Lehrer = LBVFixture.Get(vm, f.Vollzeit);
            nachweis.Monat = f.Monat;
            nachweis.Besoldungsgruppe = "A 13";
            f.FileDialog.SavePath = NeuePdfDatei("nachweis.pdf");

            await nachweis.SaveCommand.ExecuteAsync(null);

            // The proof's extra work is the month's counted value.
            Assert.Equal(4, nachweis.Nachweis!.GeleisteteMehrarbeit);
            using var reader = new PdfReader(f.FileDialog.SavePath);
            Assert.Equal(1, reader.NumberOfPages);
            var text = PageText(reader, 1);
            Assert.Contains("Albers, Anna", text);
            Assert.Contains("A 13", text);
        }
        finally
        {
            vm.OnNavigatedFrom();
        }
    }

    [Fact]
    public async Task ExcelExport_SchreibtDieUebersichtMitDenMonatsspalten()
    {
        var vm = await f.OpenPageAsync();
        try
        {
            f.FileDialog.SavePath = Path.Combine(f.Directory, "uebersicht.xlsx");
            File.Delete(f.FileDialog.SavePath);

            await vm.ExportExcelCommand.ExecuteAsync(null);

            var werte = ExcelTool.ReadExcelValues(f.FileDialog.SavePath);
            // The sheet is read as a 1-based array, so `GetUpperBound` gives the last row or
            // column; row 1 holds the headers, mapped here to their column index.
            var spalten = Enumerable.Range(1, werte.GetUpperBound(1)).ToDictionary(c => $"{werte[1, c]}", c => c);
            // Data rows start at 2, and the first column holds the teacher's name.
            var zeile = Enumerable.Range(2, werte.GetUpperBound(0) - 1).Single(r => $"{werte[r, 1]}" == f.Vollzeit.Name);
            Assert.Equal("Albers", $"{werte[zeile, spalten["Nachname"]]}");
            // The month column's header is the month formatted as "MMM yy" in the current culture,
            // which the fixture sets to German.
            Assert.Equal(4, Convert.ToInt32(werte[zeile, spalten[f.Monat.ToString("MMM yy", System.Globalization.CultureInfo.CurrentCulture)]], System.Globalization.CultureInfo.InvariantCulture));
            Assert.Contains("Hinweis(e)", spalten.Keys);
        }
        finally
        {
            vm.OnNavigatedFrom();
        }
    }

    /// <summary>
    /// Computes through the service instead of the page, so a setting changed just before takes
    /// effect on this call.
    /// </summary>
    private async Task<Abrechnung> BerechneAsync(ZALVOTRO.School.Untis.Lehrer lehrer, MonthYear? monat = null)
    {
        var service = f.Services.GetRequiredService<LBVService>();
        var alle = await service.GetLBVLehrerAsync(f.Plan);
        return alle.Single(l => l.Lehrer == lehrer).GetAbrechnung(monat ?? f.Monat);
    }

    /// <summary>
    /// Billable only above the limit of 3: 4 lessons are, exactly 3 are not and leave the month
    /// without Mehrarbeit for the billing form.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Abrechnung_Bagatellgrenze_ErstUeberDerGrenzeAbrechenbar(bool überGrenze)
    {
        // `false` uses the covered teacher two months later: three substitutions worth 1 make
        // exactly 3, the limit itself, so nothing is billed.
        var abrechnung = überGrenze ? await BerechneAsync(f.Vollzeit) : await BerechneAsync(f.Vertretener, f.Monat + 2);
        Assert.Equal(überGrenze ? 4 : 0, abrechnung.Mehrarbeit);
        Assert.Equal(überGrenze, abrechnung.IsAbrechnungsfähig);
    }

    [Theory]
    [InlineData(true, 1, 0)]
    [InlineData(false, 0, 1)]
    public async Task Abrechnung_Betreuung_ZaehltNurMitEinstellung(bool includeBetreuung, double vertretungen, int nichtGezählt)
    {
        // The fixture's one supervision counts as a substitution only with the setting; without
        // it, it moves to the entries that are not counted.
        var vorher = f.Settings.IncludeBetreuung;
        f.Settings.IncludeBetreuung = includeBetreuung;
        try
        {
            var abrechnung = await BerechneAsync(f.Vertretener);
            Assert.Equal(1, abrechnung.AnzahlBetreuungen);
            Assert.Equal(vertretungen, abrechnung.SummeVertretungen);
            Assert.Equal(nichtGezählt, abrechnung.AnzahlVertretungenNichtZählen);
        }
        finally
        {
            f.Settings.IncludeBetreuung = vorher;
        }
    }

    /// <summary>A release counts the lesson's value (2), or with the setting the substitution value (1).</summary>
    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 1)]
    public async Task Abrechnung_Freisetzung_ZaehltUnterrichtsOderVertretungswert(bool freisetzungZähltWert, double erwartet)
    {
        // The release record has a value of 1 and a lesson value of 2.
        var vorher = f.Settings.FreisetzungZaehltWert;
        f.Settings.FreisetzungZaehltWert = freisetzungZähltWert;
        try
        {
            var abrechnung = await BerechneAsync(f.Vertretener);
            Assert.Equal(erwartet, abrechnung.SummeFreisetzungen);
        }
        finally
        {
            f.Settings.FreisetzungZaehltWert = vorher;
        }
    }

    /// <summary>
    /// Part-time: entries dated from TeilzeitquoteAb on count up to the full week as part-time
    /// hours (section C of the form); entries before it, also in the same month, are billed as
    /// full-time extra work. The teacher has one entry on each of the month's first three school days.
    /// </summary>
    [Theory]
    [InlineData(0, 3, 0)]
    [InlineData(2, 1, 2)]
    [InlineData(3, 0, 3)]
    public async Task Abrechnung_Teilzeit_TeiltNachTeilzeitquote(int einträgeVorher, int teilzeit, int vollzeit)
    {
        var lehrer = f.Vertretener;
        var monat = f.Monat + 2;
        var vorher = f.Settings.TeilzeitquoteAb;
        // 0 entries before: the cut-off is the first day of the month. 3: it is the first day of
        // the next month. 2: it is the third school day, so the entries on days 0 and 1 fall
        // before it and count as full-time (2), and the entry on day 2 counts as part-time (1).
        f.Settings.TeilzeitquoteAb = einträgeVorher switch
        {
            0 => (DateOnly)monat,
            3 => ((DateOnly)monat).AddMonths(1),
            _ => f.Schultage(monat)[einträgeVorher],
        };
        foreach (var periode in f.Plan.Perioden)
        {
            // 12.75 weekly hours is half of 25.5, and the expected limit of 1.5 is likewise half
            // of the full-time limit of 3.
            lehrer.Statistikkennzeichen[periode] = (ZALVOTRO.School.Untis.Statistikkennzeichen)"LT";
            lehrer.WochenSoll[periode] = 12.75;
        }
        try
        {
            var abrechnung = await BerechneAsync(lehrer, monat);
            Assert.Equal(1.5, abrechnung.Bagatellgrenze);
            Assert.Equal(3, abrechnung.Mehrarbeit);
            Assert.Equal(teilzeit, abrechnung.MehrarbeitTeilzeit);
            Assert.Equal(vollzeit, abrechnung.MehrarbeitVollzeit);
            Assert.True(abrechnung.IsAbrechnungsfähig);
            // The kind of count is part-time for every entry, whichever side of the cut-off its
            // date falls on.
            Assert.All(abrechnung.Mehrarbeiten, m => Assert.Equal(MehrarbeitsArt.TeilzeitPositiv, m.Zählart));
        }
        finally
        {
            f.Settings.TeilzeitquoteAb = vorher;
            foreach (var periode in f.Plan.Perioden)
            {
                // Restores the full-time data the fixture set, because later tests use this
                // teacher.
                lehrer.Statistikkennzeichen[periode] = (ZALVOTRO.School.Untis.Statistikkennzeichen)"L";
                lehrer.WochenSoll[periode] = 25.5;
            }
        }
    }

    /// <summary>
    /// A substitution instead of an own lesson counts its value (1), with the setting the
    /// difference to the lesson value (1 - 0.25).
    /// </summary>
    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 0.75)]
    public async Task Abrechnung_StattVertretung_ZaehltIhrenWertOderMitEinstellungDieDifferenz(bool differenz, double erwartet)
    {
        var monat = f.Monat + 2;
        // The number 990000 lies outside the fixture's numbering, which starts at 900001. In that
        // month the full-time teacher has no other entries, so the sum is this entry alone: 1, or
        // 1 - 0.25 = 0.75 with the setting.
        var vertretung = new ZALVOTRO.School.Untis.Vertretung(f.Plan, 990000)
        {
            Position = new ZALVOTRO.School.DateAndHour(f.Schultage(monat)[0], 3),
            Lehrer = f.Vollzeit,
            StattLehrer = f.Entfälle,
            Art = ZALVOTRO.School.Untis.VertretungsTyp.StattVertretung,
            Wert = 1,
            WertUnterricht = 0.25,
        };
        var vorher = f.Settings.StattvertretungZaehltDifferenz;
        f.Settings.StattvertretungZaehltDifferenz = differenz;
        // Added only for this test and removed in `finally`, so the shared plan is unchanged
        // afterwards.
        f.Plan.Vertretungen.Add(vertretung);
        try
        {
            var abrechnung = await BerechneAsync(f.Vollzeit, monat);
            Assert.Equal(1, abrechnung.AnzahlStattVertretungen);
            Assert.Equal(erwartet, abrechnung.SummeVertretungen);
        }
        finally
        {
            f.Plan.Vertretungen.Remove(vertretung);
            f.Settings.StattvertretungZaehltDifferenz = vorher;
        }
    }

    /// <summary>
    /// The sample plan's lesson cancelled on 05.11.2024 while its teacher is ill (reason KR)
    /// counts against the teacher only when the reason carries Untis' flag 'Z' (Entfall zählen).
    /// </summary>
    [Theory]
    [InlineData("", 0, 1)]
    [InlineData("Z", 1, 0)]
    public async Task Abrechnung_EntfallWegenAbsenz_ZaehltNurMitKennzeichenZ(string kennzeichen, double entfälle, int nichtGezählt)
    {
        // The sample plan has exactly one cancellation with reason KR; its reason's flag is
        // switched for this test.
        var vertretung = Assert.Single(f.Plan.Vertretungen, v => v.IsEntfall && v.Grund?.Name == "KR");
        var vorher = vertretung.Grund!.Kennzeichen;
        vertretung.Grund.Kennzeichen = kennzeichen;
        try
        {
            // The cancellation is evaluated for the teacher it replaces, in the month of its date.
            var abrechnung = await BerechneAsync(vertretung.StattLehrer!, (MonthYear)vertretung.Position.Date);
            Assert.Equal(entfälle, abrechnung.SummeEntfälle);
            Assert.Equal(nichtGezählt, abrechnung.AnzahlEntfälleNichtZählen);
        }
        finally
        {
            vertretung.Grund.Kennzeichen = vorher;
        }
    }

    /// <summary>The sample plan's counted event (excursion on 22.05.2025) is one day of extra work for its teacher.</summary>
    [Fact]
    public async Task Abrechnung_GezaehlteVeranstaltung_ZaehltJeTag()
    {
        // The sample plan has exactly one counted event, and its first teacher is checked.
        var veranstaltung = Assert.Single(f.Plan.Veranstaltungen, v => v.Zählen);
        var lehrer = veranstaltung.Lehrer.First();
        var abrechnung = await BerechneAsync(lehrer, (MonthYear)veranstaltung.Date.Start.Date);

        var mehrarbeit = Assert.Single(abrechnung.Mehrarbeiten, m => m.Source == "Veranstaltung");
        Assert.Equal(veranstaltung.Date.Start.Date, mehrarbeit.Datum);
        Assert.Equal(veranstaltung.Wert, mehrarbeit.Wert);
        Assert.Equal(veranstaltung.Wert, abrechnung.SummeVertretungen);
    }

    [Fact]
    public async Task GetLBVLehrerAsync_AbgebrochenVorDemStart_WirftOperationCanceled()
    {
        var service = f.Services.GetRequiredService<LBVService>();
        // The token is already cancelled; `ThrowsAnyAsync` also accepts derived types such as
        // `TaskCanceledException`.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => service.GetLBVLehrerAsync(f.Plan, null, new CancellationToken(true)));
    }
}
