/*
 * Fills the ministry's UntStat survey AcroForm template with values from a computed UntStat result
 * and writes the stamped PDF to a given path. ExportDetail checks that the template exists, opens
 * it with a PdfReader, removes its usage rights and writes fields through a PdfStamper. The header
 * fields come from the Stundenplan, the survey period and the lesson length. Blocks A, B1, B2, C
 * and the summary come from the UntStatData of the chosen school stage. The D blocks are filled by
 * FillD, which also works out row, column and grand totals. Every field write goes through
 * SetField, which logs field names the template lacks instead of failing.
 */
using System.Globalization;
using System.IO;
using System.Linq;

using iTextSharp.text.pdf;

using Microsoft.Extensions.Logging;

using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.School.NRW;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.UntStat.Models;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Services;

/// <summary>
/// Erstellt den ministeriellen UntStat-Erhebungsbogen als PDF-Datei auf Basis der
/// mitgelieferten AcroForm-Vorlage.
/// </summary>
public sealed class UntStatPdfService
{
    /// <summary>
    /// The logger is used for the entry log of ExportDetail and for the debug messages about
    /// missing template fields.
    /// </summary>
    public UntStatPdfService(ILogger<UntStatPdfService> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Routes all numeric field values through UntStatService.Convert with the current culture, so
    /// every block shares one number format.
    /// </summary>
    private static string Format(double value) => UntStatService.Convert(value, CultureInfo.CurrentCulture);

    /// <summary>
    /// Unknown school-type codes are written to the form unchanged, and a null code gives an empty
    /// field.
    /// </summary>
    private static string GetSchulform(string? schultyp) => schultyp switch {
        "G" => "Grundschule",
        "H" => "Hauptschule",
        "R" => "Realschule",
        "SK" => "Sekundarschule",
        "GM" => "Gemeinschaftsschule",
        "GE" => "Gesamtschule",
        "GY" => "Gymnasium",
        "BK" => "Berufskolleg",
        "PS" => "PRIMUS-Schule",
        _ => schultyp ?? string.Empty,
    };

    /// <summary>Liefert das D-Feldpräfix, die Jahrgangsstufen sowie die Anzahl der Jahrgänge.</summary>
    private static (string Block, string[] Jahrgaenge, string AnzahlJahrgaenge) GetDBlock(Stundenplan stundenplan, SchulStufe stufe)
            => (stundenplan.Schultyp == "PS" && stufe != SchulStufe.Sekundarstufe2)
                ? ("FS", ["1+2", "3+4", "5+6", "7+8", "9+10"], "1 - 10")
                : stufe switch {
                    SchulStufe.Primarstufe => ("GS", ["1+2", "3+4"], "1 - 4"),
                    SchulStufe.Sekundarstufe1 => ("SekI", ["5+6", "7+8", "9+10"], "5 - 10"),
                    SchulStufe.Sekundarstufe2 => ("SekII", ["EF", "Q1", "Q2"], "EF - Q2"),
                    _ => throw new ArgumentOutOfRangeException(nameof(stufe), stufe, null),
                };

    /// <summary>
    /// Enum values without a mapped text fall back to their ToString name.
    /// </summary>
    private static string GetStufenText(SchulStufe stufe) => stufe switch {
        SchulStufe.Primarstufe => "Primarstufe",
        SchulStufe.Sekundarstufe1 => "Sekundarstufe I",
        SchulStufe.Sekundarstufe2 => "Sekundarstufe II",
        _ => stufe.ToString(),
    };

    /// <summary>
    /// When AcroFields.SetField returns false, the field could not be set, for example because the
    /// template has no such name. This is only logged at Debug level, so the PDF is still produced.
    /// A null value is written as an empty string and clears the field.
    /// </summary>
    private void SetField(AcroFields fields, string name, string? value)
    {
        if (!fields.SetField(name, value ?? string.Empty))
        {
            _logger.LogMethod(LogLevel.Debug, new { name, Hinweis = "Feld nicht in Vorlage" });
        }
    }

    /// <summary>Befüllt die Unterrichtsfächerspalten eines D-Blocks.</summary>
    private void FillD(AcroFields fields, string prefix, IEnumerable<UntStatDataDRow> rows, string[] jahrgaenge)
    {
        // Holds one entry per requested year group, in the order of jahrgaenge. A group with no
        // matching row gets null and is filled with zeros, and if a group has duplicate rows, the
        // first one wins.
        List<UntStatDataDRow?> dataRows =
            jahrgaenge
              .Select(jg => rows.FirstOrDefault(r => r.Jahrgangsstufe == jg))
              .ToList();

        double blockSumme = 0d;

        for (int j = 0; j < jahrgaenge.Length; j++)
        {
            // The dictionary indexer throws if a year group has no column suffix, so every group
            // returned by GetDBlock must appear in s_d_Jahrgaenge.
            string sfx = s_d_Jahrgaenge[jahrgaenge[j]];
            UntStatDataDRow? row = dataRows[j];

            for (int f = 0; f < s_d_Faecher.Length; f++)
            {
                // Data is indexed by position, so it must follow the order of s_d_Faecher and hold
                // at least ten values. For example, prefix "D1_SekI", subject "Mathematik" and
                // group "5+6" give the field "D1_SekI_Mathematik_Jg5_6".
                SetField(fields, $"{prefix}_{s_d_Faecher[f]}_{sfx}", Format(row?.Data[ f ] ?? 0d));
            }

            // The row total is taken from the row's Summe and is not recomputed from its cells.
            // The grand total adds up these values.
            double rowSumme = row?.Summe ?? 0d;
            blockSumme += rowSumme;
            SetField(fields, prefix + "_Summe_" + sfx, Format(rowSumme));
        }

        for (int f = 0; f < s_d_Faecher.Length; f++)
        {
            // Column totals only cover the year groups of this block, so rows in the input for
            // other groups are ignored.
            double fachSumme = dataRows.Sum(r => r?.Data[ f ] ?? 0d);
            SetField(fields, prefix + "_" + s_d_Faecher[f] + "_Summe", Format(fachSumme));
        }

        // This equals the sum of the column totals only if each row's Summe matches the sum of its
        // Data values.
        SetField(fields, prefix + "_Summe_Summe", Format(blockSumme));
    }

    /// <summary>Gibt an, ob die Formular-Vorlage vorhanden ist.</summary>
    public static bool IsVorlageVorhanden => File.Exists(s_vorlageFileName);

    /// <summary>
    /// Erstellt den UntStat-Erhebungsbogen der angegebenen Schulstufe als PDF-Datei.
    /// </summary>
    /// <param name="fileName">Der Pfad der zu erstellenden PDF-Datei.</param>
    /// <param name="stundenplan">Der Stundenplan (Kopfdaten, Schultyp, Jahrgangsstufen).</param>
    /// <param name="result">Das Ergebnis der UntStat-Berechnung.</param>
    /// <param name="stufe">Die Schulstufe, für die der Erhebungsbogen erstellt wird.</param>
    /// <param name="zeitraum">Der Erhebungszeitraum.</param>
    /// <param name="stundenraster">
    /// Das Stundenraster in Minuten (Dauer einer Unterrichtsstunde).
    /// </param>
    public void ExportDetail(
        string fileName,
        Stundenplan stundenplan,
        UntStatResult result,
        SchulStufe stufe,
        Range<DateOnly> zeitraum,
        double stundenraster)
    {
        ArgumentException.ThrowIfNullOrEmpty(fileName);
        ArgumentNullException.ThrowIfNull(stundenplan);
        ArgumentNullException.ThrowIfNull(result);

        _logger.LogMethod(new { fileName, stufe, zeitraum });

        // The check runs before the output stream is opened, so a missing template leaves no empty
        // or overwritten output file.
        if (!IsVorlageVorhanden)
        {
            throw new FileNotFoundException(
                "Die PDF-Vorlage für den UntStat-Erhebungsbogen wurde nicht gefunden.",
                s_vorlageFileName);
        }

        // Indexes Data by the enum's integer value, so the order of Data must match the numbering
        // of SchulStufe.
        UntStatData data = result.Data[ (int)stufe ];
        (string block, string[] jahrgaenge, string anzJahrgaenge) = GetDBlock(stundenplan, stufe);
        CultureInfo culture = CultureInfo.CurrentCulture;

        // FileMode.Create overwrites an existing file. The using declarations are disposed in
        // reverse order, so the stamper is closed before the reader and the file stream.
        using var fileStream = new FileStream(fileName, FileMode.Create);
        using var reader = new PdfReader(s_vorlageFileName);

        // Removes Reader extended usage rights from the template, because changing a
        // rights-enabled form would otherwise break its usage-rights signature.
        reader.RemoveUsageRights();

        using var stamper = new PdfStamper(reader, fileStream);
        AcroFields fields = stamper.AcroFields;
        // Generates visible appearance streams for the filled values, so viewers show them without
        // regenerating the fields.
        fields.GenerateAppearances = true;

        // Kopfdaten: Schule
        SetField(fields, "Schule_Schule", stundenplan.Schulname);
        // The D6 format pads the school number to six digits, for example 1234 becomes "001234". A
        // missing number clears the field.
        SetField(fields, "Schule_Schulnummer", stundenplan.Schulnummer?.ToString("D6", culture));
        SetField(fields, "Schule_Schulform", GetSchulform(stundenplan.Schultyp));
        SetField(fields, "Schule_Schulstufe", GetStufenText(stufe));
        SetField(fields, "Schule_Jahrgangsstufen", anzJahrgaenge);

        // Kopfdaten: Bearbeitung
        SetField(fields, "Bearb_LetzteAenderung", DateTime.Now.ToString("d", culture));
        SetField(fields, "Bearb_Erhebungsabschnitt", $"{zeitraum.Start.ToString("d", culture)} - {zeitraum.End.ToString("d", culture)}");
        // Uses the ISO 8601 week number of the first day of the period.
        SetField(fields, "Bearb_BeginnKW", ISOWeek.GetWeekOfYear(zeitraum.Start.ToDateTime(TimeOnly.MinValue)).ToString(culture));

        // Kopfdaten: Erhebung
        SetField(fields, "Erhebung_DauerUE_Min", stundenraster.ToString("F0", culture));
        SetField(fields, "Erhebung_Unterrichtstage", result.AnzahlSchultage.ToString(culture));

        // A-Block
        SetField(fields, "A_Summe", Format(data.A[ 0 ].Value));

        // B1-Block
        SetField(fields, "B1_Summe", Format(data.B1[ 0 ].Value));

        // B2-Block
        for (int i = 0; i < data.B2.Count - 1; i++)
        {
            SetField(fields, $"B2_{i + 1}", Format(data.B2[ i ].Value));
        }

        SetField(fields, "B2_Summe", Format(data.B2[ ^1 ].Value));

        // C-Block (Summen = letzte Spalte)
        for (int i = 0; i < data.C.Count; i++)
        {
            DataRowC row = data.C[ i ];
            // The last C row goes to the "Summen" column and the earlier rows go to G1, G2 and so
            // on. With three rows the columns are G1, G2 and Summen, and each row writes the nine
            // mapped values of s_c_Spalten.
            string col = i == data.C.Count - 1 ? "Summen" : $"G{i + 1}";

            foreach ((string code, Func<DataRowC, double> value) in s_c_Spalten)
            {
                SetField(fields, "C_" + col + "_" + code, Format(value(row)));
            }
        }

        // Zusammenfassung
        UntStatDataZRow z = data.Z[ 0 ];
        SetField(fields, "Zsf_B1", Format(z.B1));
        SetField(fields, "Zsf_B2", Format(z.B2));
        SetField(fields, "Zsf_B", Format(z.B));
        SetField(fields, "Zsf_C", Format(z.C));
        SetField(fields, "Zsf_BplusC", Format(z.BC));
        SetField(fields, "Zsf_A", Format(z.A));

        // D-Blöcke: Block I für alle Schulstufen, Block II für SekundarstufeII
        FillD(fields, "D1_" + block, result.D2, jahrgaenge);

        if (stufe == SchulStufe.Sekundarstufe2)
        {
            FillD(fields, "D2_SekII", result.D3, jahrgaenge);
        }
    }

    private readonly ILogger<UntStatPdfService> _logger;

    #region Vorlage

    /// <summary>
    /// Dateiname des AcroForm-Formulars.
    /// </summary>
    private static readonly string s_vorlageFileName
        = Path.Combine(AppContext.BaseDirectory, "Modul", "UntStat", "Dateien", "UntStat_Erhebungsbogen_Fillable.pdf");

    #endregion

    #region Zuordnungen

    /// <summary>Fächerspalten der D-Blöcke – in der Reihenfolge der Datenstruktur.</summary>
    private static readonly string[] s_d_Faecher =
    [
        "Mathematik", "Deutsch", "Fremdsprachen", "Sachunterricht", "NaturwissInfoTechnik",
        "Gesellschaftslehre", "KunstMusik", "ReligionPhilosophie", "Sport", "Foerderunterricht",
    ];

    /// <summary>Zuordnung der Jahrgangsstufengruppierungen zu den Spaltenpräfixen der D-Blöcke.</summary>
    private static readonly Dictionary<string, string> s_d_Jahrgaenge = new()
    {
        ["1+2"] = "Jg1_2",
        ["3+4"] = "Jg3_4",
        ["5+6"] = "Jg5_6",
        ["7+8"] = "Jg7_8",
        ["9+10"] = "Jg9_10",
        ["EF"] = "JgEF",
        ["Q1"] = "JgQ1",
        ["Q2"] = "JgQ2",
    };

    /// <summary>Zuordnung der C-Block-Spalten zu den Feldkürzeln der Vorlage.</summary>
    private static readonly (string Code, Func<DataRowC, double> Value)[] s_c_Spalten =
    [
        ("Vertretung", r => r.M11),
        ("Ersatzunterricht", r => r.M12),
        ("AufhebungDoppelbesetzung", r => r.M13),
        ("Zusammenlegung", r => r.M21),
        ("Mitbetreuung", r => r.M22),
        ("Distanzunterricht", r => r.Distanz),
        ("ErsatzloserAusfall", r => r.Ausfall),
        ("EVA", r => r.EVA),
        ("Summen", r => r.Summe),
    ];

    #endregion
}
