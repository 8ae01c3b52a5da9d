/*
 * Runs the SchILD page's commands against the single host that PlanFixture shares with the whole
 * collection, so everything else is read from that shared plan. Each command gets its input from
 * the file, folder and view dialog doubles. The checks then look at the plan's students, grades
 * and mappings, or at the files the command wrote. Because settings, dialog handlers and imported
 * grades outlive a single test, tests reset the flags they set in finally blocks. Counts are
 * computed from the plan instead of fixed totals, and a test that needs grades imports them first.
 */
using System.Text;
using ClosedXML.Excel;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Contact;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.UntisTool.Modul.SchILD.Models;
using ZALVOTRO.UntisTool.Modul.SchILD.ViewModels;

namespace ZALVOTRO.Tests.SchILD;

/// <summary>
/// The SchILD page's commands on the sample plan, as the page calls them.
/// </summary>
[Collection(PlanCollection.Name)]
public sealed class SchILDTests(PlanFixture host)
{
    /// <summary>
    /// Nineteen pipe-separated columns; the export test reads Jahr at index 3, Abschnitt at 4, Fach
    /// at 5, Fachlehrer at 6, Kursart at 7, Kurs at 8 and Note at 9, and checks that every line,
    /// header included, splits into exactly 19 fields.
    /// </summary>
    private const string HeaderLeistungsdaten = "Nachname|Vorname|Geburtsdatum|Jahr|Abschnitt|Fach|Fachlehrer|Kursart|Kurs|Note|Abiturfach|Wochenstd.|Externe Schulnr.|Zusatzkraft|Wochenstd. ZK|Jahrgang|Jahrgänge|Fehlstd.|unentsch. Fehlstd.";
    private const string HeaderLuPO = "Nachname|Vorname|Geburtsdatum|Geschlecht|SchILD-ID|GUID|Klasse|BilingualerZweig|Prüfungsordnung|EMail|Schulgliederung|StatistikKrz Konfession";

    private SchILDViewModel ViewModel => host.Services.GetRequiredService<SchILDViewModel>();
    /// <summary>
    /// The settings object is shared by every test in the collection, which is why flags set here
    /// are put back in finally blocks.
    /// </summary>
    private SchildSettings Settings => host.Services.GetRequiredService<ISetting<SchildSettings>>().Value!;

    /// <summary>
    /// Each call creates a new GUID-named folder under the fixture directory, so files from
    /// different tests never collide and the fixture's Dispose deletes them with the rest.
    /// </summary>
    private string NewPath(string name) => Path.Combine(Directory.CreateDirectory(Path.Combine(host.Directory, Guid.NewGuid().ToString("N"))).FullName, name);

    /// <summary>
    /// Single throws on zero or several matches, so a test fails loudly if an import created a
    /// duplicate student instead of updating the existing one.
    /// </summary>
    private Student Schüler(string nachname, string vorname)
        => host.Plan.Studenten.Single(s => s.Lastname == nachname && s.Forename == vorname);

    /// <summary>
    /// WebUntis' MarkOverview: per class the class name and the subjects (every second column),
    /// the teachers below, a heading row, then one row per student with grade and suggestion.
    /// </summary>
    private string MarkOverview()
    {
        var path = NewPath("MarkOverview.xlsx");
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("Noten");
        // Two class blocks: each has the class name plus subjects in every second column, the
        // teachers below, a Note/Vorschlag heading, then student rows. Neu Anna has only a D grade
        // and empty M cells, and block 5b has an empty row before its only student.
        object?[][] rows =
        [
            ["5a", "D", null, "M", null],
            [null, "MÜL", null, "SCH", null],
            [null, "Note", "Vorschlag", "Note", "Vorschlag"],
            ["Meyer Lena", "2", "2-", "3", "3+"],
            ["Neu Anna", "1", "1", null, null],
            [null],
            ["5b", "BI", null, "PHIL", null],
            [null, "BEC", null, "NEU", null],
            [null, "Note", "Vorschlag", "Note", "Vorschlag"],
            [null],
            ["Kaya Mia", "2", "2", "1", "1-"],
        ];
        // Only string cells are written, so nulls and short rows stay blank; indices are shifted
        // by one because worksheet cells are 1-based.
        for (int r = 0; r < rows.Length; r++)
            for (int c = 0; c < rows[r].Length; c++)
                if (rows[r][c] is string text)
                    sheet.Cell(r + 1, c + 1).Value = text;
        workbook.SaveAs(path);
        return path;
    }

    private async Task ImportNotenAsync()
    {
        // The open dialog double answers with the new workbook, so the command reads it without
        // prompting.
        host.FileDialog.OpenPath = MarkOverview();
        await ViewModel.ImportNotenFromWebUntisCommand.ExecuteAsync(null);
    }

    [Fact]
    public void OnNavigatedTo_ListsThePlansStudents_WithoutQuestionMark()
    {
        // Untis' placeholder student.
        if (!host.Plan.Studenten.Contains("?"))
            host.Plan.Studenten.Add(new Student(host.Plan, "?"));
        var viewModel = ViewModel;
        viewModel.OnNavigatedTo(null);

        var schüler = host.Plan.Studenten.Where(s => s.Name != "?").ToList();
        Assert.NotNull(viewModel.SchülerSource);
        Assert.Equal(schüler.Select(s => s.Name), viewModel.SchülerSource.Select(s => s.Name));
        Assert.Equal(schüler.Count, viewModel.AnzahlSchueler);
        // The plan still holds one more student than the list, so the view model filters "?" out
        // of its source instead of removing it from the plan.
        Assert.Equal(schüler.Count + 1, host.Plan.Studenten.Count);
    }

    [Fact]
    public async Task ImportNotenFromWebUntis_GradesOnThePlansStudents_MissingOnesCreated()
    {
        // Reads the Note columns regardless of what an earlier test left in the shared settings.
        Settings.ExportGradeSuggestion = false;
        await ImportNotenAsync();

        var meyer = Schüler("Meyer", "Lena");
        // Meyer's row gives D=2 by MÜL and M=3 by SCH; ordering by subject keeps the check
        // independent of import order.
        Assert.Equal(
            [("D", "2", "MÜL"), ("M", "3", "SCH")],
            meyer.NotenEintragungen.Select(n => (n.Fach!.Name, n.Note, n.Lehrer!.Name)).OrderBy(n => n.Item1));
        // Subjects and teachers are the plan's own.
        Assert.Same(host.Plan.Fächer["D"], meyer.NotenEintragungen.Single(n => n.Note == "2").Fach);

        var neu = Schüler("Neu", "Anna");
        // Neu Anna gets her class from the heading of the block her row is in.
        Assert.Equal("5a", neu.Klasse?.Name);
        Assert.Equal("1", Assert.Single(neu.NotenEintragungen).Note);

        var kaya = Schüler("Kaya", "Mia");
        var phil = kaya.NotenEintragungen.Single(n => n.Fach!.Name == "PHIL");
        Assert.Equal("1", phil.Note);
        Assert.Same(host.Plan.Fächer["PHIL"], phil.Fach);
        Assert.Same(host.Plan.Lehrer["NEU"], phil.Lehrer);

        Assert.Equal(host.Plan.Studenten.Count(s => s.Name != "?" && s.NotenEintragungen.Count > 0), ViewModel.AnzahlMitNoten);
        // Meyer, Neu and Kaya are the three students with grades; the count stays at three because
        // a repeated import replaces earlier grades.
        Assert.Equal(3, ViewModel.AnzahlMitNoten);
    }

    [Fact]
    public async Task ImportNotenFromWebUntis_WithGradeSuggestion_ReadsTheSuggestionColumn_AndReplacesEarlierGrades()
    {
        try
        {
            Settings.ExportGradeSuggestion = true;
            await ImportNotenAsync();
            // Importing twice checks replacement: afterwards Meyer must hold exactly the two
            // suggestions, not four entries.
            await ImportNotenAsync();

            Assert.Equal(["2-", "3+"], Schüler("Meyer", "Lena").NotenEintragungen.Select(n => n.Note).Order());
            // An empty suggestion cell gives no grade.
            Assert.Equal("1", Assert.Single(Schüler("Neu", "Anna").NotenEintragungen).Note);
        }
        finally
        {
            // Restores the Note columns for later tests in the collection.
            Settings.ExportGradeSuggestion = false;
        }
    }

    [Fact]
    public async Task ImportNotenFromWebUntis_Cancelled_ImportsNothing()
    {
        // Imports first so the cancelled run has grades it could lose.
        await ImportNotenAsync();
        var vorher = host.Plan.Studenten.Count;

        // With no open path the dialog double reports that nothing was chosen.
        host.FileDialog.OpenPath = null;
        await ViewModel.ImportNotenFromWebUntisCommand.ExecuteAsync(null);

        Assert.Equal(vorher, host.Plan.Studenten.Count);
        Assert.NotEmpty(Schüler("Meyer", "Lena").NotenEintragungen);
    }

    [Fact]
    public async Task ExportNotenToSchild_WritesSchuelerLeistungsdaten_WithYearAndQuarterFromTheDialog()
    {
        Settings.ExportGradeSuggestion = false;
        await ImportNotenAsync();

        JahrQuartalViewModel? dialog = null;
        // The handler grabs the year/quarter dialog's view model, picks quarter 2 and confirms;
        // that quarter must reappear in the Abschnitt column.
        host.ViewDialog.OnShow = viewModel =>
        {
            dialog = (JahrQuartalViewModel)viewModel;
            dialog.Quartal = 2;
            return true;
        };
        var path = NewPath("SchuelerLeistungsdaten.dat");
        host.FileDialog.SavePath = path;
        await ViewModel.ExportNotenToSchildCommand.ExecuteAsync(null);

        // The plan's school year 2024/25: SchILD's year is its first year.
        Assert.NotNull(dialog);
        // The dialog offers both years of the plan's school year and preselects the first, which
        // becomes the Jahr column.
        Assert.Equal(["2023", "2024"], dialog.JahrSource);
        Assert.Equal("2024", dialog.Jahr);

        var bytes = File.ReadAllBytes(path);
        // The first three bytes must be the UTF-8 byte order mark.
        Assert.Equal(Encoding.UTF8.GetPreamble(), bytes[..3]);
        var lines = File.ReadAllLines(path, Encoding.UTF8);
        Assert.Equal(HeaderLeistungsdaten, lines[0]);
        var noten = host.Plan.Studenten.Sum(s => s.NotenEintragungen.Count);
        // One line per grade entry over all students, plus the header line.
        Assert.Equal(noten, lines.Length - 1);
        Assert.All(lines, line => Assert.Equal(19, line.Split('|').Length));

        // Meyer has two grade lines; the Kurs column (index 8) picks the M one.
        var mathe = lines.Single(line => line.StartsWith("Meyer|Lena|", StringComparison.Ordinal) && line.Split('|')[8] == "M").Split('|');
        Assert.Equal(["Meyer", "Lena", "05.03.2014", "2024", "2"], mathe[..5]);
        // Indexes 6 to 9: teacher SCH, empty Kursart, Kurs M and grade 3.
        Assert.Equal(["SCH", "", "M", "3"], mathe[6..10]);
        // PHIL came with the WebUntis file and has no mapping: its SchILD subject stays empty.
        var phil = lines.Single(line => line.StartsWith("Kaya|Mia|", StringComparison.Ordinal) && line.Split('|')[8] == "PHIL").Split('|');
        Assert.Equal(["", "NEU", "", "PHIL", "1"], phil[5..10]);
    }

    [Fact]
    public async Task ExportNotenToSchild_DialogCancelled_WritesNothing()
    {
        // Returning false refuses the year/quarter dialog; the finally block restores an accepting
        // handler because the dialog double is shared.
        host.ViewDialog.OnShow = _ => false;
        var path = NewPath("SchuelerLeistungsdaten.dat");
        host.FileDialog.SavePath = path;
        try
        {
            await ViewModel.ExportNotenToSchildCommand.ExecuteAsync(null);
        }
        finally
        {
            host.ViewDialog.OnShow = _ => true;
        }

        // No file at the save path shows that the command stopped without writing.
        Assert.False(File.Exists(path));
    }

    private string SchuelerIDs(params string[] zeilen)
    {
        var path = NewPath("Schueler_IDs.DAT");
        // Header first, written as UTF-8 with a byte order mark.
        File.WriteAllLines(path, [HeaderLuPO, .. zeilen], new UTF8Encoding(true));
        return path;
    }

    [Fact]
    public async Task ImportLuPOStudentsFromSchild_MatchesByKey_ThenByNameAndBirthday_CreatesTheRest()
    {
        var hoffmann = Schüler("Hoffmann", "Noah");
        // Giving Hoffmann the key K-1 makes the first row match him by SchILD-ID although its name
        // and birthday differ.
        hoffmann.Fremdschlüssel = "K-1";
        // FillStudentsInUntis lets unknown rows create students (Neumann) and
        // UpdateEMailFromStudents lets matched rows set their e-mail.
        Settings.FillStudentsInUntis = true;
        Settings.UpdateEMailFromStudents = true;
        try
        {
            host.FileDialog.OpenPath = SchuelerIDs(
                "Hoffmann-Alt|N.|01.01.2000|m|K-1||5b|||noah@schule.de||",
                "meyer|LENA|05.03.2014|w|4711|0f8fad5b-d9cb-469f-a165-70867728950e|5a|||lena@schule.de||RK",
                "Neumann|Nina|01.01.2010|w|4712||7c|||nina@schule.de||");
            await ViewModel.ImportLuPOStudentsFromSchildCommand.ExecuteAsync(null);
        }
        finally
        {
            Settings.FillStudentsInUntis = false;
            Settings.UpdateEMailFromStudents = false;
        }

        // By key: names are not taken over without UpdateCommonFromStudents.
        Assert.Equal(("Hoffmann", "Noah", "noah@schule.de"), (hoffmann.Lastname, hoffmann.Forename, hoffmann.EMail));
        var meyer = Schüler("Meyer", "Lena");
        // The Meyer row is spelled "meyer|LENA" but still matches, with name compared regardless
        // of case, and takes over key 4711 and the e-mail.
        Assert.Equal(("4711", "lena@schule.de"), (meyer.Fremdschlüssel, meyer.EMail));

        // A created student is keyed as lastname, forename and birthday as yyyyMMdd joined by
        // underscores: Neumann, Nina, 01.01.2010 gives "Neumann_Nina_20100101".
        var neu = host.Plan.Studenten["Neumann_Nina_20100101"];
        Assert.Equal(("Neumann", "Nina", new DateOnly(2010, 1, 1)), (neu.Lastname, neu.Forename, neu.Birthday));
        // "w" in the Geschlecht column is read as Female, and the Klasse column is resolved to the
        // plan's class object.
        Assert.Equal(("4712", "nina@schule.de", Gender.Female, "7c"), (neu.Fremdschlüssel, neu.EMail, neu.Gender, neu.Klasse?.Name));
        Assert.Same(host.Plan.Klassen["7c"], neu.Klasse);
    }

    [Fact]
    public async Task ImportLuPOStudentsFromSchild_WithoutFillStudents_SkipsUnknownStudents_AndKeepsEMail()
    {
        var schulz = Schüler("Schulz", "Ben");
        // Kept beforehand because with UpdateEMailFromStudents off the file's e-mail must not be
        // taken over.
        var email = schulz.EMail;
        host.FileDialog.OpenPath = SchuelerIDs(
            "Schulz|Ben|22.11.2013|m|4713||5a|||ben@schule.de||",
            "Unbekannt|Uwe|02.02.2012|m|4714||6a|||||");
        await ViewModel.ImportLuPOStudentsFromSchildCommand.ExecuteAsync(null);

        Assert.Equal(("4713", email), (schulz.Fremdschlüssel, schulz.EMail));
        // With FillStudentsInUntis off, the unknown row creates nothing.
        Assert.DoesNotContain(host.Plan.Studenten, s => s.Lastname == "Unbekannt");
    }

    [Fact]
    public async Task ImportLuPOStudentsFromSchild_WrongHeader_IsRefusedWithAMessage()
    {
        var path = NewPath("Schueler_IDs.DAT");
        // Only three header columns, so the file does not have the expected LuPO header.
        File.WriteAllLines(path, ["Nachname|Vorname|Geburtsdatum", "Kaya|Mia|18.06.2014"], Encoding.UTF8);
        var kaya = Schüler("Kaya", "Mia");
        var schlüssel = kaya.Fremdschlüssel;
        host.FileDialog.OpenPath = path;

        var error = await Assert.ThrowsAsync<InvalidDataException>(() => ViewModel.ImportLuPOStudentsFromSchildCommand.ExecuteAsync(null));

        // Kaya's key is unchanged, so the refusal came before any row was applied.
        Assert.Equal(schlüssel, kaya.Fremdschlüssel);
        // The host shows what went wrong.
        host.App.OnUnhandledException(error);
        // The host turns the exception into a warning shown through the message box double.
        Assert.Contains("Keine Schueler_IDs-Datei Datei!", host.MessageBox.Warnings);
    }

    [Fact]
    public async Task ExportSchueler_WritesGPU010_ThatReadsBackIntoAPlan()
    {
        var path = NewPath("GPU010.TXT");
        host.FileDialog.SavePath = path;
        // The save dialog double supplies the path; the file is then read back into a fresh plan
        // with the program's CSV settings, and students without a Name are left out of the
        // expected set.
        await ViewModel.ExportSchuelerCommand.ExecuteAsync(null);

        var gelesen = new Stundenplan();
        gelesen.Studenten.ImportGPU(path, host.Services.GetRequiredService<ISetting<CSVFileSettings>>().Value!);
        Assert.Equal(
            host.Plan.Studenten.Where(s => s.Name is not null).Select(s => (s.Name, s.Lastname, s.Forename, s.Birthday, s.Klasse?.Name)).Order(),
            gelesen.Studenten.Select(s => (s.Name, s.Lastname, s.Forename, s.Birthday, s.Klasse?.Name)).Order());
    }

    /// <summary>
    /// Writes four one-line semicolon GPU files into a fresh folder; names passed in ohne are
    /// skipped so a test can drop a file.
    /// </summary>
    private string Kurs42Export(params string[] ohne)
    {
        var directory = Path.GetDirectoryName(NewPath("kurs42"))!;
        var dateien = new Dictionary<string, string[]>
        {
            ["GPU002.TXT"] = ["1;2.5;2.5;2.5;\"EF\";\"--\";\"M-LK1\";\"R101\";;;2.50000;;;;;;;;;;;;;;;;;;;;;;;0;0;;;;;;;;;;;"],
            ["GPU010.TXT"] = ["\"1001\";\"Muster\";;;;;;\"Max\";;\"EF\";1;;20080102;;"],
            ["GPU015.txt"] = ["\"1001\";1;\"M-LK1\";;\"EF\";;;;;;;;"],
            ["GPU019.TXT"] = ["\"F1\";1;4;1;\"M-LK1\";\"M-LK1\";\"EF\""],
        };
        foreach (var (name, zeilen) in dateien.Where(d => !ohne.Contains(d.Key)))
            File.WriteAllLines(Path.Combine(directory, name), zeilen, Encoding.UTF8);
        return directory;
    }

    [Fact]
    public async Task ImportFromKurs42_WritesTheConvertedCommaFiles()
    {
        var directory = Kurs42Export();
        host.FileDialog.FolderPath = directory;
        await ViewModel.ImportFromKurs42Command.ExecuteAsync(null);

        var ziel = Path.Combine(directory, "- konvertiert -");
        // Ordinal ordering keeps the lower-case "GPU015.txt" where it is listed, and the names are
        // kept as the export had them.
        Assert.Equal(["GPU002.TXT", "GPU010.TXT", "GPU015.txt", "GPU019.TXT"], Directory.GetFiles(ziel).Select(Path.GetFileName).Order(StringComparer.Ordinal));
        // The first field becomes the student key built from Muster, Max and 20080102, and fields
        // are now separated by commas.
        Assert.StartsWith("\"Muster_Max_20080102\",\"Muster\",", File.ReadAllText(Path.Combine(ziel, "GPU010.TXT")), StringComparison.Ordinal);

        // The converted files read back with ',' as Untis reads them.
        var settings = new CSVFileSettings { Encoding = Encoding.UTF8, LineSettings = new CSVLineSettings { Delimiter = ',', QuoteChar = '"' } };
        // Lessons are imported into the current period, so the plan needs one before GPU002 is
        // read.
        var plan = new Stundenplan();
        var periode = new Periode(plan, "P");
        plan.Perioden.Add(periode);
        plan.Periode = periode;
        periode.Unterrichte.ImportGPU(Path.Combine(ziel, "GPU002.TXT"), settings);
        plan.Studenten.ImportGPU(Path.Combine(ziel, "GPU010.TXT"), settings);

        // A 2.5-hour course is written "2.5" under de-DE too, so no column shifts.
        Assert.Equal(45, File.ReadAllLines(Path.Combine(ziel, "GPU002.TXT"))[0].Split(',').Length);
        var unterricht = Assert.Single(periode.Unterrichte);
        Assert.Equal(2.5, unterricht.Wochenstunden);
        Assert.Equal(["M  L1"], unterricht.Fächer.Select(f => f.Name));
        Assert.Equal(["?"], unterricht.Lehrer.Select(l => l.Name));
        var student = Assert.Single(plan.Studenten);
        Assert.Equal(("Muster_Max_20080102", "Muster", "Max"), (student.Name, student.Lastname, student.Forename));
    }

    [Fact]
    public async Task ImportFromKurs42_MissingFile_WarnsAndWritesNothing()
    {
        // GPU019.TXT is left out of the export folder.
        var directory = Kurs42Export("GPU019.TXT");
        host.FileDialog.FolderPath = directory;
        await ViewModel.ImportFromKurs42Command.ExecuteAsync(null);

        Assert.Contains("Die Datei 'GPU019.TXT' fehlt im Export-Ordner!", host.MessageBox.Warnings);
        // No output folder exists, so the check for missing files runs before anything is written.
        Assert.False(Directory.Exists(Path.Combine(directory, "- konvertiert -")));
    }
}
