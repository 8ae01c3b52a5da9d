/*
 * Moves student data between an Untis plan and SchILD. Both export methods write each grade entry
 * as a pipe-separated line under the leistungsdaten header. ImportNotenFromWebUntis fills those
 * grade entries from a WebUntis Excel sheet, and it first clears every student's entries, so an
 * export afterwards holds only that sheet's grades. ImportLuPOSchülerFromSchild reads a SchILD
 * student file and matches, creates or updates students. SchildSettings flags are read at each use
 * and decide the grade column and which student fields are overwritten. MappingService supplies
 * the SchILD subject for the Fach column.
 */
using System.IO;
using System.Text;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Extensions.Logging;
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Office.Excel;
using ZALVOTRO.School.SchILD;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.WebUntis;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.SchILD.Models;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.Modul.SchILD.Services
{
    public sealed class SchildService
    {
        private readonly MappingService _mappingService;
        private readonly ISetting<SchildSettings> _schildSettings;
        private readonly ILogger<SchildService> _logger;

        /// <summary>
        /// The header has 19 columns, and each export line appends exactly 19 cells (10 values plus
        /// 9 empty ones) so that the values stay under their headings.
        /// </summary>
        private const string HeaderSchuelerLeistungsdatenDat = "Nachname|Vorname|Geburtsdatum|Jahr|Abschnitt|Fach|Fachlehrer|Kursart|Kurs|Note|Abiturfach|Wochenstd.|Externe Schulnr.|Zusatzkraft|Wochenstd. ZK|Jahrgang|Jahrgänge|Fehlstd.|unentsch. Fehlstd.";
        /// <summary>
        /// The first line of an import file must equal this header exactly. The import reads column
        /// 0 Nachname, 1 Vorname, 2 Geburtsdatum, 3 Geschlecht, 4 SchILD-ID, 6 Klasse and 9 EMail.
        /// </summary>
        private const string HeaderLuPO = "Nachname|Vorname|Geburtsdatum|Geschlecht|SchILD-ID|GUID|Klasse|BilingualerZweig|Prüfungsordnung|EMail|Schulgliederung|StatistikKrz Konfession";

        public SchildService(MappingService mappingService, ISetting<SchildSettings> schildSettings, ILogger<SchildService> logger)
        {
            _mappingService = mappingService;
            _schildSettings = schildSettings;
            _logger = logger;
        }

        /// <summary>
        /// The code writes the same grade columns as ExportNotenToSchild, but for the given
        /// students rather than the whole plan; Fehlstd. and unentsch. Fehlstd. stay empty.
        /// </summary>
        public void ExportFehlzeitenToSchild(IEnumerable<Student> students, string jahr, int quartal, string path)
        {
            ArgumentNullException.ThrowIfNull(students);
            ArgumentNullException.ThrowIfNull(path);

            // With Quotes.None, values go out as they are, without quote characters.
            var settings = new CSVLineSettings
            {
                Delimiter = '|',
                QuoteFlags = Quotes.None
            };

            // The mappings are loaded once per export and reused for every line.
            FachMappingCollection mappings = _mappingService.GetFächerMappings();
            var lines = new List<string>
            {
                HeaderSchuelerLeistungsdatenDat
            };
            foreach (Student student in students)
            {
                foreach (var noteneintrag in student.NotenEintragungen)
                {
                    string? fachName = noteneintrag.Fach?.Name;
                    FachMapping? mapping = null;

                    // An entry without a subject skips the lookup, so both the Fach and Kurs
                    // columns stay empty for it.
                    if (noteneintrag.Fach is not null)
                    {
                        mapping = mappings.FindOrDefault(noteneintrag.Fach);
                    }

                    // quartal fills Abschnitt, the mapped SchILD subject fills Fach, and the Untis
                    // subject name fills Kurs.
                    var line = new CSVLine(settings).Append(student.Lastname)
                        .Append(student.Forename)
                        .Append(student.Birthday)
                        .Append(jahr)
                        .Append(quartal)
                        .Append(mapping?.Fach)
                        .Append(noteneintrag.Lehrer?.Name)
                        .Append()
                        .Append(fachName)
                        .Append(noteneintrag.Note)
                        .Append() // Abiturfach
                        .Append() // Wochenstd.
                        .Append() // Externe Schulnr.
                        .Append() // Zusatzkraft
                        .Append() // Wochenstd. ZK
                        .Append() // Jahrgang
                        .Append() // Jahrgänge
                        .Append() // Fehlstd.
                        .Append() // unentsch. Fehlstd.
                        ;

                    lines.Add(line.ToString());
                }
            }

            // The file is rewritten as a whole with the header first; a student list without grade
            // entries yields a header-only file.
            File.WriteAllLines(path, lines, System.Text.Encoding.UTF8);
        }

        internal void ExportNotenToSchild(Stundenplan stundenplan, string jahr, int quartal, string path)
        {
            ArgumentNullException.ThrowIfNull(path);
            var settings = new CSVLineSettings
            {
                Delimiter = '|'
                ,
                QuoteFlags = Quotes.None
            };

            // Grade entries of every student in the plan are exported, in the plan's student
            // order.
            var lines = new List<string> { HeaderSchuelerLeistungsdatenDat };
            FachMappingCollection mappings = _mappingService.GetFächerMappings();

            foreach (Student student in stundenplan.Studenten)
            {
                foreach (var noteneintrag in student.NotenEintragungen)
                {
                    // As in ExportFehlzeitenToSchild, a subject without a mapping (e.g. one the WebUntis
                    // import created) leaves the Fach column empty.
                    FachMapping? mapping = mappings.FindOrDefault(noteneintrag.Fach);

                    // The cells are appended in header order, so a cell moved here must move in
                    // HeaderSchuelerLeistungsdatenDat as well.
                    var line = new CSVLine(settings).Append(student.Lastname)
                        .Append(student.Forename)
                        .Append(student.Birthday)
                        .Append(jahr)
                        .Append(quartal)
                        .Append(mapping?.Fach)
                        .Append(noteneintrag.Lehrer?.Name)
                        .Append()                               // Kursart
                        .Append(noteneintrag.Fach?.Name)
                        .Append(noteneintrag.Note)
                        .Append() // Abiturfach
                        .Append() // Wochenstd.
                        .Append() // Externe Schulnr.
                        .Append() // Zusatzkraft
                        .Append() // Wochenstd. ZK
                        .Append() // Jahrgang
                        .Append() // Jahrgänge
                        .Append() // Fehlstd.
                        .Append() // unentsch. Fehlstd.
                        ;

                    lines.Add(line.ToString());
                }
            }

            File.WriteAllLines(path, lines, System.Text.Encoding.UTF8);
        }

        internal void ImportLuPOSchülerFromSchild(Stundenplan stundenplan, string path)
        {
            _logger.LogMethod();
            ArgumentNullException.ThrowIfNull(path);
            // The checks run in order: the file must exist, the plan must be active, and the first
            // line must equal HeaderLuPO; otherwise no student is touched.
            if (!File.Exists(path)) throw new FileNotFoundException("Die Importdatei wurde nicht gefunden!", path);
            if (!stundenplan.IsActive) throw new InvalidOperationException("Kein Plan geladen!");

            var lines = File.ReadAllLines(path, System.Text.Encoding.UTF8);
            if (lines.Length < 1) throw new InvalidDataException("Ungültige Datei!");
            if (lines[0] != HeaderLuPO) throw new InvalidDataException("Keine Schueler_IDs-Datei Datei!");
            SchildTools.LoadSchuelerIDs(path);

            foreach (string line in lines.Skip(1))
            {
                // Lines are split plainly on '|'. A row needs at least 5 cells, 7 when a student
                // is created, and 10 when the e-mail is written.
                string[] cells = line.Split('|');

                // --- Datenextraktion ---
                string nachname = cells[0];
                string vorname = cells[1];
                // An unparseable or empty date gives null, and the name below then has no date
                // suffix.
                DateOnly? geburtstag = DateOnly.TryParse(cells[2], out DateOnly gb) ? gb : null;
                string eindeutigeNummer = cells[4];

                // This builds the "Lastname_Forename_yyyyMMdd" form that the Kurs42 conversion
                // assigns as a student name.
                string name = nachname + "_" + vorname + (geburtstag.HasValue ? $"_{geburtstag:yyyyMMdd}" : "");
                // Matching tries the SchILD ID first, then the exact built name, then last name
                // and first name compared case-insensitively together with the birthday; the first
                // hit in the student list is taken.
                var result = stundenplan.Studenten.FirstOrDefault(student => student.Fremdschlüssel == eindeutigeNummer);
                result ??= stundenplan.Studenten.FirstOrDefault(student => student.Name == name);
                result ??= stundenplan.Studenten.FirstOrDefault(student => string.Equals(student.Lastname, nachname, StringComparison.OrdinalIgnoreCase) 
                                                                        & string.Equals(student.Forename, vorname, StringComparison.OrdinalIgnoreCase) 
                                                                        & student.Birthday == geburtstag);

                // A row without any match creates a student only when FillStudentsInUntis is set;
                // otherwise the row is skipped.
                var add = result is null && _schildSettings.Value.FillStudentsInUntis;
                if(add)
                {
                    result = new Student(stundenplan, name);
                    string klasse = cells[6];
                    if(!string.IsNullOrWhiteSpace(klasse))
                    {
                        // A class named in the row is created in the plan if it does not exist
                        // yet.
                        result.Klasse = stundenplan.Klassen.GetOrAdd(klasse, (klasse) => new Klasse(stundenplan, klasse));
                    }
                    stundenplan.Studenten.Add(result);
                }
                if (result is not null)
                {
                    // The SchILD ID is stored on every matched or new student, so the next import
                    // matches by ID first.
                    result.Fremdschlüssel = eindeutigeNummer;

                    // New students always get e-mail and the common fields; existing ones only
                    // when the matching flag is set.
                    if (add || _schildSettings.Value.UpdateEMailFromStudents)
                    {
                        result.EMail = cells[9];
                    }
                    if (add || _schildSettings.Value.UpdateCommonFromStudents)
                    {
                        result.Lastname = nachname;
                        result.Forename = vorname;
                        result.Birthday = geburtstag;
                        // An existing gender is kept, and values other than "m" or "w" leave it
                        // unset.
                        if(result.Gender is null)
                        {
                            if (cells[3] == "m") result.Gender = ZALVOTRO.Contact.Gender.Male;
                            else if (cells[3] == "w") result.Gender = ZALVOTRO.Contact.Gender.Female;
                        }

                    }
                }
            }
        }

        internal void ImportNotenFromWebUntis(Stundenplan stundenplan, string path)
        {
            _logger.LogMethod(path);
            if (!stundenplan.IsActive) throw new InvalidOperationException("Kein Plan geladen!");

            ArgumentNullException.ThrowIfNull(path);
            if (!File.Exists(path)) throw new FileNotFoundException("Die Importdatei wurde nicht gefunden!", path);

            // Sheet 1 is read into a two-dimensional array, which the code addresses from row 1
            // and column 1.
            object?[,] values = ExcelTool.ReadExcelValues(path, 1);

            foreach (Student untisStudent in stundenplan.Studenten)
            {
                // All grade entries are removed before parsing, even when the sheet yields none.
                untisStudent.NotenEintragungen.Clear();
            }

            // cval checks only the upper bounds: a cell past the sheet edge returns false, and an
            // empty cell returns true with "".
            bool cval(int r, int c, out string value)
            {
                if (values.GetUpperBound(0) < r || values.GetUpperBound(1) < c)
                {
                    value = "";
                    return false;
                }
                value = Convert.ToString(values[r, c]) ?? "";
                return true;
            }

            // Each class block holds the class name in column 1 of its first row, subject names in
            // columns 2, 4, 6 and so on, and teacher names in the next row under the same columns.
            int column = 1, row = 1;
            var fachNames = new List<string>();
            var lehrerNames = new List<string>();

            while (true)
            {
                if (!cval(row, 1, out string klassenName) || string.IsNullOrWhiteSpace(klassenName))
                    break;

                fachNames.Clear();
                lehrerNames.Clear();

                column = 2;
                // This loop runs to the sheet's right edge rather than to the first empty cell, so
                // empty subject names are collected and later skipped.
                while (cval(row, column, out string fachName))
                {
                    fachNames.Add(fachName);
                    cval(row + 1, column, out string lehrerName);
                    lehrerNames.Add(lehrerName);
                    column += 2;
                }

                row += 3;
                // Students start three rows below the class row, or four when that row is blank.
                if(cval(row, 1, out string schülerName) && string.IsNullOrWhiteSpace(schülerName)) row++;
                while (cval(row, 1, out schülerName) && !string.IsNullOrWhiteSpace(schülerName))
                {
                    // A student matches only on the exact text "Lastname Forename"; otherwise a
                    // new student is added to the plan.
                    Student? student = stundenplan.Studenten.FirstOrDefault(s => s.Lastname + " " + s.Forename == schülerName);
                    if (student is null)
                    {
                        student = new Student(stundenplan)
                        {
                            Lastname = schülerName.Split(ref schülerName, " "),
                            Forename = schülerName
                        };
                        stundenplan.Studenten.Add(student);
                    }
                    // An existing class is kept; otherwise the class is looked up by exact name,
                    // and none is created.
                    student.Klasse ??= stundenplan.Klassen.FirstOrDefault(klasse => klasse.Name == klassenName);

                    for (int i = 0; i < fachNames.Count; i++)
                    {
                        var fachName = fachNames[i]; // 2,4,6 ohne 3
                        if (string.IsNullOrWhiteSpace(fachName)) continue;
                        // Subject i has its grade in column 2+2i, or in column 3+2i with
                        // ExportGradeSuggestion set, e.g. i=1 gives column 4 or 5.
                        int columm = (i * 2) + (_schildSettings.Value.ExportGradeSuggestion ? 3 : 2);

                        if (cval(row, columm, out string eintragung) && !string.IsNullOrWhiteSpace(eintragung))
                        {
                            var eintrag = new NotenEintrag
                            {
                                Fach = stundenplan.Fächer.GetOrAdd(fachName, (fach) => new Fach(stundenplan, fachName)),
                                Note = eintragung
                            };

                            var lehrerName = lehrerNames[i];
                            if(!string.IsNullOrEmpty(lehrerName))
                            {
                                eintrag.Lehrer = stundenplan.Lehrer.GetOrAdd(lehrerName, (lehrer) => new Lehrer(stundenplan, lehrerName));
                            }

                            student.NotenEintragungen.Add(eintrag);
                        }
                    }
                    row++;
                }
                // This skips the blank row after the students, then steps back one row. With
                // students in rows 5–8, a blank row 9 and the next class name in row 10, row ends
                // at 10. If row 10 is blank too, row ends at 9 and the outer loop stops.
                do
                {
                    row++;
                } while (cval(row, 1, out klassenName) && !string.IsNullOrWhiteSpace(klassenName));
                row--;
            }
        }
    }
}
