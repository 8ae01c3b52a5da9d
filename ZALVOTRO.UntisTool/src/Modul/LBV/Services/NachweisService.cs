using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using iTextSharp.text.pdf;
using System.Globalization;

namespace ZALVOTRO.UntisTool.Modul.LBV.Services;

/// <summary>
/// Erstellt den Nachweis über stundenplanbezogene Mehrarbeit aus dem Dokument "1056-1" (Stand 1/2023) auf Basis des Formulars als PDF.
/// </summary>
/// <remarks>
/// Vorlage: <c>Dokumentation/1056-1.pdf</c>, 595,3 × 841,9 pt (A4 Hochformat), eine Seite.
/// Die Koordinaten unten sind Y-Werte <b>ab unten</b> (PDF-Konvention) und wurden aus dem Seitenlayout abgelesen.
/// Sie gelten für dieses Dokument; die Vorlage liegt als Embedded Resource vor und ist damit Bestandteil der Anwendung.
/// </remarks>
public sealed class NachweisService
{
    /// <summary>
    /// Die mitgelieferte, unveränderte Vorlage als PDF in Fassung 1/2023 (Stand 1/2023).
    /// </summary>
    const string VorlageResourceName = "ZALVOTRO.UntisTool.Modul.LBV.Dokumentation.1056-1.pdf";

    /// <summary>
    /// Die Schriftart der Stempel. Die Standard-Schrift der Vorlage ist nicht eingebettet und damit nicht fortschreibbar.
    /// Helvetica gehört zu den 14 Standardschriften und benötigt keine eingebetteten Schriften.
    /// </summary>
    static readonly BaseFont s_font = BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false);

    /// <summary>
    /// These coordinates measure up from the bottom of the page in points and fit only this
    /// template layout.
    /// </summary>
    const float
        KopfBaseline = 751.5f, // Name, Dienstbezeichnung, Besoldungsgruppe
        NameX = 65.1f,            // Feld 01 — linksbündig
        DienstbezeichnungX = 243.8f, // Feld 02 — linksbündig
        BesoldungsgruppeX = 456.7f, // Feld 03 — linksbündig
        KopfRechts = 549,
        SchuleX = 242.8f,  // Feld 04 — linksbündig
        SchuleBaseline = 728.0f,
        NummerBaseline = 720.3f,  // LBV-Nummer
        NummerKreisX = 75.25f,     // Mitte des Kreises für die Buchstaben
        NummerKästchenLinks = 93.6f,  // linker Rand des ersten Kästchens
        NummerKästchenBreite = 10.81f,  // Breite eines Kästchens
        NummerKästchenAnzahl = 8,
        PrüfzifferX = 198.55f, // Mitte des kleinen Kreises für die Prüfziffer
        VergütungRechts = 421f,  // Feld 06-rechtsbündig
        VergütungBaseline = 675.6f,
        MonatMitteX = 131.6f,  // Monatsname — zentriert in das Feld 07
        JahrX = 193f,
        MonatBaseline = 661f,
        TagSpalteLinks = 132.2f, // linker Rand der ersten Tageszelle
        TagSpalteBreite = 12.423f;
    const float SummeMitteX = 536.45f; // Mitte des Summenfeldes (Felder 13–16)
    const float SummeBreite = 35f;
    const float IstBaseline = 631.8f;
    const float SollBaseline = 617.7f;
    const float MehrarbeitBaseline = 603.4f;
    const float AusfallBaseline = 574.2f;
    const float JaMitteX = 137f; // „1 – ja" / „0 – nein" je Frage
    const float NeinMitteX = 190.05f;
    const float AnzahlSchulenMitteX = 390.15f; // „Falls ja, bei wie vielen Schulen ..."
    const float AndereSchuleBaseline = 485.1f;
    const float NebenamtBaseline = 453.1f;
    const float SchriftKopf = 10;
    const float SchriftZelle = 6.5f; // Tageszellen
    const float SchriftSumme = 8;

    // ------------------------------------------------------------------ Vorlage
    static byte[] LoadVorlage()
    {
        using var stream = typeof(NachweisService).Assembly.GetManifestResourceStream(VorlageResourceName)
            ?? throw new InvalidOperationException($"Die PDF-Vorlage '{VorlageResourceName}' wurde nicht gefunden.");
        using var ms = new MemoryStream();
        stream.CopyTo(ms);
        return ms.ToArray();
    }

    /// <summary>
    /// Schreibt einen Wert in ein Feld. Die Ausrichtung entspricht dem Feld der Vorlage —
    /// getroffen wird das über den berechneten Textanfang, nicht durch „Justify" zwischen zwei Randkoordinaten.
    /// Ist der Text breiter als die maximale Breite, wird die Schriftgröße entsprechend verkleinert.
    /// </summary>
    /// <param name="alignment"><see cref="PdfContentByte.ALIGN_LEFT"/>, <see cref="PdfContentByte.ALIGN_CENTER"/> oder <see cref="PdfContentByte.ALIGN_RIGHT"/>.</param>
    /// <param name="maxWidth">Maximale Textbreite in Punkt (0 = ohne Begrenzung).</param>
    static void ShowText(PdfContentByte canvas, string text, float x, float baseline,
        float size, int alignment = PdfContentByte.ALIGN_LEFT, float maxWidth = 0f)
    {
        // Null, empty or blank values leave the field untouched, so optional fields need no checks
        // at the call site.
        if (string.IsNullOrWhiteSpace(text))
            return;

        // Zu breiter Text wird durch Verkleinern der Schrift eingepasst
        var breite = s_font.GetWidthPoint(text, size);
        // Only shrinks, never enlarges. Example: 200 pt of text with a 100 pt limit halves the
        // font size.
        if (maxWidth > 0 && breite > maxWidth)
            size *= maxWidth / breite;

        canvas.BeginText();
        canvas.SetFontAndSize(s_font, size);
        canvas.ShowTextAligned(alignment, text, x, baseline, 0);
        canvas.EndText();
    }

    /// <summary>Stundenwerte ohne unnötige Nachkommastellen (0,5 statt 0.50; 18 statt 18.00).</summary>
    static string FormatStunden(double value)
    {
        // Rounds to two places first, so 0.499 prints as "0.5" in the current culture's format and
        // 18.0 prints as "18".
        return Math.Round(value, 2).ToString("0.##", CultureInfo.CurrentCulture);
    }

    static void ShowZelle(PdfContentByte canvas, int tag, double value, float baseline)
    {
        // Tag is 1-based; subtracting 0.5 centres the value in its cell. Example: day 3 gives
        // 132.2 + 12.423 * 2.5 ≈ 163.26.
        var x = TagSpalteLinks + TagSpalteBreite * (tag - 0.5f);
        // The 1.5 pt margin keeps longer values from touching the cell lines; ShowText shrinks the
        // font to fit.
        ShowText(canvas, FormatStunden(value), x, baseline, SchriftZelle, PdfContentByte.ALIGN_CENTER, TagSpalteBreite - 1.5f);
    }

    static void ShowSumme(PdfContentByte canvas, double value, float baseline)
    {
        ShowText(canvas, FormatStunden(value), SummeMitteX, baseline, SchriftSumme, PdfContentByte.ALIGN_CENTER, SummeBreite);
    }

    /// <summary>
    /// Schreibt die <see cref="LBVNummer">LBV-Nummer</see> in die Felder der Vorlage:
    /// die Buchstaben in den Kreis, je Ziffer ein Kästchen und bei 7 oder mehr als 8 Ziffern
    /// die letzte Ziffer als Prüfziffer in den kleinen Kreis.
    /// </summary>
    static void ShowLBVNummer(PdfContentByte canvas, string? lbvNummer)
    {
        if (string.IsNullOrWhiteSpace(lbvNummer))
            return;

        // Any separators or spaces in the stored number are ignored; letters and digits are placed
        // separately.
        var ziffern = new string([.. lbvNummer.Where(char.IsDigit)]);
        var buchstaben = new string([.. lbvNummer.Where(char.IsLetter)]);
        ShowText(canvas, buchstaben, NummerKreisX, NummerBaseline, SchriftKopf, PdfContentByte.ALIGN_CENTER, 11);
        // Exactly 7 digits, or more than 8, means the last digit is the check digit. Exactly 8
        // digits all go into the boxes with no check digit.
        bool hasPrüfzeichen = ziffern.Length is 7 or > 8;
        string stellen = hasPrüfzeichen ? ziffern[..^1] : ziffern; // ohne abschließende Prüfziffer
        // Digits beyond the eight boxes are dropped, while the check digit is still taken from the
        // last digit of all digits.
        for (int i = 0; i < stellen.Length && i < NummerKästchenAnzahl; i++)
        {
            var x = NummerKästchenLinks + NummerKästchenBreite * (i + 0.5f);
            ShowText(canvas, stellen[i].ToString(), x, NummerBaseline, SchriftKopf, PdfContentByte.ALIGN_CENTER, 0f);
        }

        // Die letzte Ziffer ist für den kleinen Prüfziffer-Kreis neben dem letzten Kästchen.
        if (hasPrüfzeichen)
        {
            var letzteImKreis = ziffern[^1].ToString();
            ShowText(canvas, letzteImKreis, PrüfzifferX, NummerBaseline, SchriftKopf, PdfContentByte.ALIGN_CENTER, 0f);
        }
    }

    static void ShowJaNein(PdfContentByte canvas, bool? value, int? anzahl, float baseline)
    {
        if (value is not { } b)
            return;

        ShowText(canvas, "X", b ? JaMitteX : NeinMitteX, baseline, SchriftKopf, PdfContentByte.ALIGN_CENTER);
        if (b && anzahl is > 0)
            ShowText(canvas, $"{anzahl}", AnzahlSchulenMitteX, baseline, SchriftKopf, PdfContentByte.ALIGN_CENTER, 22);
    }

    /// <summary>
    /// Der Stempel als Content-Stream über dem Formular.
    /// </summary>
    static void Stamp(PdfContentByte canvas, Nachweis nachweis)
    {
        ShowText(canvas, nachweis.NameUndVorname, NameX, KopfBaseline, SchriftKopf, maxWidth: 172.7f);
        ShowText(canvas, nachweis.Dienstbezeichnung, DienstbezeichnungX, KopfBaseline, SchriftKopf, maxWidth: 206.9f);
        ShowText(canvas, nachweis.Besoldungsgruppe, BesoldungsgruppeX, KopfBaseline, SchriftKopf, maxWidth: 92.3f);
        ShowText(canvas, nachweis.SchuleUndSchulform, SchuleX, SchuleBaseline, SchriftKopf, maxWidth: 306.2f);
        ShowLBVNummer(canvas, nachweis.LBVNummer);

        // Die zweistellige Vergütung
        ShowText(canvas, nachweis.VergütungJeEinzelstunde?.ToString("N2", CultureInfo.CurrentCulture), VergütungRechts, VergütungBaseline, SchriftKopf, PdfContentByte.ALIGN_RIGHT);

        // Monat und zweistellige Jahreszahl
        ShowText(canvas, nachweis.Monat.ToString("MMMM", CultureInfo.CurrentCulture), MonatMitteX, MonatBaseline, SchriftKopf, PdfContentByte.ALIGN_CENTER);
        // A two-digit year to match the form field, e.g. 2024 prints as "24".
        ShowText(canvas, nachweis.Monat.ToString("yy", CultureInfo.CurrentCulture), JahrX, MonatBaseline, SchriftKopf);

        // Die Monatstabelle — Tage ohne Werte bleiben leer.
        foreach (var tag in nachweis.Tage)
        {
            // Actual and target are printed together so a day with only one of them still shows
            // both rows; absence hours are printed on their own.
            if (tag.IstStunden != 0.0 || tag.SollStunden != 0.0)
            {
                ShowZelle(canvas, tag.Tag, tag.IstStunden, IstBaseline);
                ShowZelle(canvas, tag.Tag, tag.SollStunden, SollBaseline);
            }

            if (tag.AusfallStunden != 0.0)
                ShowZelle(canvas, tag.Tag, tag.AusfallStunden, AusfallBaseline);
        }

        ShowSumme(canvas, nachweis.IstStundenSumme, IstBaseline);
        ShowSumme(canvas, nachweis.SollStundenSumme, SollBaseline);
        ShowSumme(canvas, nachweis.GeleisteteMehrarbeit, MehrarbeitBaseline);
        ShowSumme(canvas, nachweis.AusfallStundenSumme, AusfallBaseline);

        ShowJaNein(canvas, nachweis.MehrarbeitAndereSchule, nachweis.AnzahlAndereSchulen, AndereSchuleBaseline);
        ShowJaNein(canvas, nachweis.NebenamtlicherUnterricht, nachweis.AnzahlNebenamtSchulen, NebenamtBaseline);
    }

    /// <summary>
    /// Erstellt den Nachweis für die Lehrkraft zum Monat mit allen Tageswerten.
    /// </summary>
    /// <param name="lehrer">Die Lehrkraft.</param>
    /// <param name="monat">Der Monat.</param>
    /// <param name="schuleUndSchulform">Die Bezeichnung von Schule und Schulform.</param>
    /// <returns>Ein Nachweis über die Mehrarbeit der Lehrkraft.</returns>
    public static Nachweis Create(LBVLehrer lehrer, MonthYear monat, string? schuleUndSchulform = null)
    {
        ArgumentNullException.ThrowIfNull(lehrer);
        if (monat.IsEmpty)
            throw new ArgumentException("Der Monat darf nicht leer sein.", nameof(monat));

        // VerplanteStunden is grouped by a date-bearing key; several groups on the same calendar
        // day are added into one actual value per day.
        var istStundenJeTag = lehrer.VerplanteStunden
            .Where(gruppe => monat.Contains(gruppe.Key.Date))
            .GroupBy(gruppe => gruppe.Key.Date.Day)
            .ToDictionary(tag => tag.Key, tag => tag.SelectMany(gruppe => gruppe).Sum(stunde => stunde.Wert));

        var mehrarbeitJeTag = lehrer.Mehrarbeit.Where(mehrarbeit => monat.Contains(mehrarbeit.Datum)).ToLookup(mehrarbeit => mehrarbeit.Datum.Day);
        var tage = new List<NachweisTag>(monat.DaysInMonth);
        for (var tag = 1; tag <= monat.DaysInMonth; tag++)
        {
            // Days without planned lessons count as 0 target hours.
            var istStunden = istStundenJeTag.GetValueOrDefault(tag);
            var istSumme = istStunden;
            var ausfall = 0.0;
            foreach (var mehrarbeit in mehrarbeitJeTag[tag])
            {
                // Extra work raises the actual value for the day; the planned hours alone stay the
                // target value.
                istSumme += mehrarbeit.Wert;
                // Only entries marked as not counting add their lesson value to the absence row.
                if (mehrarbeit.IsEntfallNichtZählen)
                    ausfall += mehrarbeit.WertUnterricht;
            }

            // The argument order is date, actual, target, absence; actual already includes the
            // extra work.
            tage.Add(new(new DateOnly(monat.Year, monat.Month, tag), istSumme, istStunden, ausfall));
        }

        // AnzahlSchulen of 0 or less means no work at other schools, and the count is left null so
        // no number is printed.
        var mehrarbeitsAndereSchule = lehrer.AnzahlSchulen > 0;
        return new()
        {
            Monat = monat,
            Kurzname = lehrer.Kurzname,
            Nachname = lehrer.Nachname,
            Vorname = lehrer.Vorname,
            Dienstbezeichnung = lehrer.RechtsverhältnisAt(monat) ?? lehrer.Rechtsverhältnis,
            LBVNummer = lehrer.LBVNummerAt(monat) ?? lehrer.LBVNummer,
            SchuleUndSchulform = schuleUndSchulform,
            Tage = tage,
            MehrarbeitAndereSchule = mehrarbeitsAndereSchule,
            AnzahlAndereSchulen = mehrarbeitsAndereSchule ? lehrer.AnzahlSchulen : null
        };
    }

    /// <summary>
    /// Liefert den Dateinamen für den Nachweis in Bezug auf den Monat ohne ungültige Zeichen.
    /// </summary>
    /// <param name="nachweis">Der Nachweis.</param>
    /// <returns>Der Name.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="nachweis"/> ist null.</exception>
    public static string GetFilename(Nachweis nachweis)
    {
        ArgumentNullException.ThrowIfNull(nachweis);
        var name = $"Nachweis {nachweis.NameUndVorname ?? nachweis.Kurzname} ({nachweis.Monat:yyyy-MM}).pdf";
        // Splitting on invalid characters and joining with "_" turns each invalid character into
        // an underscore, e.g. "A/B" becomes "A_B".
        return string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
    }

    /// <summary>
    /// Speichert den ausgefüllten Nachweis als PDF.
    /// </summary>
    /// <param name="path">Zielpfad der PDF-Datei.</param>
    /// <param name="nachweis">Der Nachweis.</param>
    /// <exception cref="ArgumentException">Pfad ist <see langword="null"/></exception>
    public void Save(string path, Nachweis nachweis)
    {
        ArgumentException.ThrowIfNullOrEmpty(path);

        using var fs = new FileStream(path, FileMode.Create);
        ToStream(nachweis, fs);
    }

    /// <summary>
    /// Schreibt den gestempelten Nachweis als PDF in den Stream.
    /// </summary>
    /// <param name="nachweis">Der Nachweis.</param>
    /// <param name="stream">Der Ziel-Stream.</param>
    /// <exception cref="ArgumentNullException"><paramref name="nachweis"/> oder <paramref name="stream"/> ist null.</exception>
    public void ToStream(Nachweis nachweis, Stream stream)
    {
        ArgumentNullException.ThrowIfNull(nachweis);
        ArgumentNullException.ThrowIfNull(stream);

        // The template is loaded again for every document, so nothing is shared between outputs.
        using var reader = new PdfReader(LoadVorlage());
        using var stamper = new PdfStamper(reader, stream);
        // Keeps the caller's stream open when the stamper is disposed; Save closes its own
        // FileStream instead.
        stamper.Writer.CloseStream = false;
        // Writes over page 1 only, since the template has a single page.
        Stamp(stamper.GetOverContent(1), nachweis);
    }
}
