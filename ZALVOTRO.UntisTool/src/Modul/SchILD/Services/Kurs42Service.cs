/*
 * Converts a folder of Kurs42 GPU text files into Untis-style files. ConvertFromKurs42 runs four
 * steps in a fixed order. It checks that all four input files exist and warns about the first one
 * missing. It imports the semicolon-separated files into a new plan whose only period, "Import",
 * is set as current. It rewrites teacher, subject and student names in that plan, and the
 * transform must run before the export so the new names reach the files. It then writes
 * comma-separated copies under the same file names into the subfolder "- konvertiert -".
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using ZALVOTRO.Extensions;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Office.Excel;
using ZALVOTRO.School.SchILD;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.UI.Contracts.Services;

namespace ZALVOTRO.UntisTool.Modul.SchILD.Services;

public partial class Kurs42Service(IMessageBoxService messageBoxService, ILogger<Kurs42Service> logger)
{
    private readonly IMessageBoxService _messageBoxService = messageBoxService;
    private readonly ILogger<Kurs42Service> _logger = logger;

    /// <summary>
    /// Fach is greedy, so it stops at the last hyphen that still lets a non-digit Kursart follow;
    /// the pattern is unanchored, so trailing text after the digits is ignored, e.g. "D-LK2a" gives
    /// Fach "D", Kursart "LK", Nummer "2".
    /// </summary>
    [GeneratedRegex(@"(?<Fach>.+)-(?<Kursart>\D+)(?<Nummer>\d*)")]
    private static partial Regex FachRegex();

    public void ConvertFromKurs42(string directory)
    {
        _logger.LogMethod();
        // A blank folder path ends the conversion silently, without a message.
        if (string.IsNullOrWhiteSpace(directory)) return;

        // 1. Prüfung
        if (!ValidateKurs42Files(directory)) return;

        // 2. Import
        Stundenplan plan = ImportKurs42Data(directory);
        if (plan is null || plan.Perioden.Count == 0) return;

        // 3. Transformation
        TransformKurs42Data(plan);

        // 4. Export
        ExportToUntisFormat(plan, directory);
    }

    private static void ExportToUntisFormat(Stundenplan plan, string baseDirectory)
    {
        // CreateDirectory succeeds when the folder already exists, so repeated runs write into the
        // same subfolder.
        var targetDir = Path.Combine(baseDirectory, "- konvertiert -");
        Directory.CreateDirectory(targetDir);

        // 1. CSV-Einstellungen für Untis definieren
        var csvSettings = new CSVFileSettings
        {
            Encoding = Encoding.UTF8,
            LineSettings = new CSVLineSettings
            {
                Delimiter = ','
                , QuoteChar = '"', QuoteFlags = Quotes.Strings
            }
        };

        // This is the "Import" period set during the import, which holds the lessons and lesson
        // sequences.
        var periode = plan.Periode;

        // 2. Export der einzelnen ZALVOTRO-Entitäten via Extensions
        periode.Unterrichte
            .Export(Path.Combine(targetDir, "GPU002.TXT"), csvSettings);

        plan.Studenten
            .Export(Path.Combine(targetDir, "GPU010.TXT"), csvSettings);

        // The file names, including the lowercase extension of GPU015, mirror the input names
        // checked in ValidateKurs42Files.
        plan.ExportGPU015(Path.Combine(targetDir, "GPU015.txt"), csvSettings);

        // Unlike the other exports, the lesson-sequence export also receives the period they
        // belong to.
        periode.Unterrichtsfolgen.Export(Path.Combine(targetDir, "GPU019.TXT"), periode, csvSettings);
    }

    /// <summary>
    /// Wandelt den Kurs42-spezifischen Namen in das Untis-Format um.
    /// Verwendet generierte Regex für maximale Performance.
    /// </summary>
    private static string ConvertKurs42Fachname(string name42)
    {
        ArgumentNullException.ThrowIfNull(name42);
        // Nutzung der generierten Methode (wird beim Build aus dem Attribut erzeugt)
        var match = FachRegex().Match(name42);
        if (!match.Success) return name42;

        string fach = match.Groups["Fach"].Value;
        string kursArt = match.Groups["Kursart"].Value;
        string nr = match.Groups["Nummer"].Value;

        if (string.IsNullOrWhiteSpace(fach) || string.IsNullOrWhiteSpace(kursArt)) return name42;

        var sb = new StringBuilder();
        // PadRight widens one-letter subjects to two characters, so "M-GK1" becomes "M " + " " +
        // "G" + "1" = "M  G1"; longer subjects are not cut, so "PH-LK" becomes "PH L".
        sb.Append(fach.PadRight(2));  // Fachkürzel auffüllen (TL / TLG)
        sb.Append(' ');                 // Trennzeichen Untis
        if (kursArt.Length > 0) sb.Append(kursArt[0]); // u.c. / e.c.
        // Nummer holds digits only, so TryParse fails only when the number exceeds the int range;
        // in that case the number is dropped.
        if (!string.IsNullOrEmpty(nr) && int.TryParse(nr, out _)) sb.Append(nr); // Kurs-ID

        return sb.ToString();
    }

    private bool ValidateKurs42Files(string directory)
    {
        // The check stops at the first missing file, so the user sees only one missing name per
        // run.
        string[] requiredFiles = { "GPU002.TXT", "GPU010.TXT", "GPU015.txt", "GPU019.TXT" };
        foreach (string file in requiredFiles)
        {
            string fullPath = Path.Combine(directory, file);
            if (!File.Exists(fullPath))
            {
                _messageBoxService.Warning($"Die Datei '{file}' fehlt im Export-Ordner!");
                return false;
            }
        }
        return true;
    }

    private static Stundenplan ImportKurs42Data(string directory)
    {
        var plan = new Stundenplan();
        // Sicherstellen, dass eine Periode für den Import vorhanden ist
        var periode = new Periode(plan, "Import");
        plan.Perioden.Add(periode);
        plan.Periode = periode;

        // CSV-Einstellungen für Kurs 42 (Semikolon-getrennt)
        var csvSettings = new CSVFileSettings
        {
            Encoding = Encoding.UTF8,
            LineSettings = new CSVLineSettings
            {
                Delimiter = ';'
                , QuoteChar = '"', QuoteFlags = Quotes.Strings
            }
        };

        // Kurs42 files are read semicolon-separated, whereas the export writes comma-separated.
        periode.Unterrichte.ImportGPU(Path.Combine(directory, "GPU002.TXT"), csvSettings);
        plan.Studenten.ImportGPU(Path.Combine(directory, "GPU010.TXT"), csvSettings);
        plan.ImportGPU015(Path.Combine(directory, "GPU015.txt"), csvSettings);
        periode.Unterrichtsfolgen.ImportGPU(Path.Combine(directory, "GPU019.TXT"), csvSettings);

        // Every imported lesson loses its UnterrichtsGruppe before the transform and export.
        foreach (var u in periode.Unterrichte)
            u.UnterrichtsGruppe = null;

        return plan;
    }

    private static void TransformKurs42Data(Stundenplan plan)
    {
        // 1. Platzhalter-Lehrer normalisieren
        if (plan.Lehrer.TryGetValue("--", out Lehrer? dummyLehrer))
        {
            // Only the teacher keyed "--" is renamed to "?"; if no such key exists, nothing
            // changes.
            dummyLehrer.Name = "?";
        }

        foreach (var fach in plan.Fächer)
        {
            fach.Name = ConvertKurs42Fachname(fach.Name);
        }

        foreach (Student student in plan.Studenten)
        {
            // The birthday is formatted as yyyyMMdd with the invariant culture; a missing birthday
            // leaves a trailing underscore, e.g. "X_Y_". This is the same name form that
            // ImportLuPOSchülerFromSchild builds to match students.
            string g = student.Birthday is null ? "" : $"{student.Birthday.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture)}";
            student.Name = $"{student.Lastname ?? ""}_{student.Forename ?? ""}_{g}";
        }
    }
}
