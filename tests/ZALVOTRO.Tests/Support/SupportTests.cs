/*
 * Runs the support page's commands against the sample plan from the shared PlanFixture. It checks
 * what they write or show through the fixture's file dialog, message box and web window doubles.
 * Export tests first set the save or folder path in the file dialog double and then run the
 * command. They read the written file back, often into the empty plan built by LeererPlan, and
 * compare it with the reference lists from LookupService. Services are resolved again on each
 * property access. Each test writes into a new subfolder of the fixture directory, so the tests do
 * not see each other's files.
 */
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Tests.SchILD;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.Support.Services;
using ZALVOTRO.UntisTool.Modul.Support.ViewModels;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.Tests.Support;

/// <summary>
/// The support page's commands on the sample plan, as the page calls them.
/// </summary>
[Collection(PlanCollection.Name)]
public sealed class SupportTests(PlanFixture host)
{
    private SupportViewModel ViewModel => host.Services.GetRequiredService<SupportViewModel>();
    private LookupService Lookup => host.Services.GetRequiredService<LookupService>();
    private CSVFileSettings ExportSettings => host.Services.GetRequiredService<ISetting<CSVFileSettings>>().Value!;

    /// <summary>
    /// A GUID-named folder for each call keeps each test's output apart inside the fixture
    /// directory.
    /// </summary>
    private string NewDirectory() => Directory.CreateDirectory(Path.Combine(host.Directory, Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>A plan with one period to read exported files back into.</summary>
    private static (Stundenplan Plan, Periode Periode) LeererPlan()
    {
        // The plan gets one period, which is also made current, so per-period values such as a
        // room's long name can be read back through it.
        var plan = new Stundenplan();
        var periode = new Periode(plan, "P");
        plan.Perioden.Add(periode);
        plan.Periode = periode;
        return (plan, periode);
    }

    [Fact]
    public void ChangeLog_ShowsTheChangeLogPage()
    {
        ViewModel.ChangeLogCommand.Execute(null);

        // The web window double records each page it shows, and [^1] takes the most recent one.
        var (titel, uri) = host.WebWindow.Shown[^1];
        Assert.Equal("ChangeLog", titel);
        Assert.EndsWith("changelog.html", uri.AbsolutePath, StringComparison.Ordinal);
    }

    [Theory]
    [InlineData("GPU012")]
    [InlineData("GPU018")]
    [InlineData("GPU021")]
    public async Task ExportGPU_WritesTheNRWList_ThatReadsBack(string gpu)
    {
        // The save path reaches the command through the file dialog double, which answers the save
        // prompt with it.
        var path = Path.Combine(NewDirectory(), gpu + ".TXT");
        host.FileDialog.SavePath = path;
        await ViewModel.ExportGPUCommand.ExecuteAsync(gpu);

        // Read back, the list comes in key order.
        var (plan, _) = LeererPlan();
        // Each list is compared with its LookupService source sorted ordinally by name, because
        // the file comes back in key order. NotEmpty keeps an empty source from making the
        // comparison pass trivially.
        switch (gpu)
        {
            case "GPU012":
                plan.Absenzgründe.ImportGPU(path, ExportSettings);
                Assert.NotEmpty(plan.Absenzgründe);
                Assert.Equal(Lookup.AbsenzgründeZALVOTRO.OrderBy(a => a.Name, StringComparer.Ordinal).Select(a => (a.Name, a.Langname)), plan.Absenzgründe.Select(a => (a.Name, a.Langname)));
                break;
            case "GPU018":
                plan.Ferien.ImportGPU(path, ExportSettings);
                Assert.NotEmpty(plan.Ferien);
                Assert.Equal(Lookup.FerienNRW.OrderBy(f => f.Name, StringComparer.Ordinal).Select(f => (f.Name, f.Langname, f.Date)), plan.Ferien.Select(f => (f.Name, f.Langname, f.Date)));
                break;
            case "GPU021":
                plan.Anrechnungsgründe.ImportGPU(path, ExportSettings);
                Assert.NotEmpty(plan.Anrechnungsgründe);
                Assert.Equal(Lookup.AnrechnungsgründeNRW.OrderBy(a => a.Name, StringComparer.Ordinal).Select(a => (a.Name, a.Langname)), plan.Anrechnungsgründe.Select(a => (a.Name, a.Langname)));
                break;
        }
    }

    [Fact]
    public async Task ExportGPU_UnknownList_Throws_AndCancelledWritesNothing()
    {
        // GPU002 is not one of the exportable lists, so the command throws.
        await Assert.ThrowsAsync<InvalidOperationException>(() => ViewModel.ExportGPUCommand.ExecuteAsync("GPU002"));

        var directory = NewDirectory();
        // With no save path, the dialog counts as cancelled.
        host.FileDialog.SavePath = null;
        await ViewModel.ExportGPUCommand.ExecuteAsync("GPU018");
        Assert.Empty(Directory.GetFiles(directory));
    }

    [Fact]
    public async Task ExportSchildFaecher_WritesSubjectsAndCourseTypes_AndKeepsTheOldFilesAsBak()
    {
        var directory = NewDirectory();
        // An existing subject file is kept as .bak before the new one is written. The course-type
        // file had no earlier version, so it gets no .bak.
        File.WriteAllText(Path.Combine(directory, "schildnrw_fach.txt"), "alt");
        host.FileDialog.FolderPath = directory;
        await ViewModel.ExportSchildFaecherCommand.ExecuteAsync(null);

        Assert.Equal("alt", File.ReadAllText(Path.Combine(directory, "schildnrw_fach.bak")));
        Assert.False(File.Exists(Path.Combine(directory, "schildnrw_kursart.bak")));
        Assert.Contains("Export erfolgreich!", host.MessageBox.Informations);

        // The file is read as Latin1, the encoding the export is expected to write, so umlauts in
        // the names compare equal.
        var fächer = File.ReadAllLines(Path.Combine(directory, "schildnrw_fach.txt"), Encoding.Latin1);
        Assert.Equal("Schulform\tFach\tBezeichnung", fächer[0]);
        // Only subjects flagged "1" are exported, ordered by subject code. The rows after the
        // header must match them one to one, so three flagged subjects give three rows.
        var erwartet = Lookup.ZulässigeFächer.Where(f => f.Flag == "1").OrderBy(f => f.Fach).ToList();
        Assert.NotEmpty(erwartet);
        Assert.Equal(erwartet.Select(f => $"{f.Schulform}\t{f.Fach}\t{f.Bezeichnung}"), fächer[1..]);

        var kursarten = File.ReadAllLines(Path.Combine(directory, "schildnrw_kursart.txt"), Encoding.Latin1);
        Assert.Equal("SF\tFSP\tBG\tKursart\tKurzart2\tBezeichnung\tJgBereich\tFlag\tgeaendert", kursarten[0]);
        // There is one line for each flagged course type. Every line, the header included, has
        // exactly nine tab-separated cells.
        Assert.Equal(Lookup.ZulässigeKursarten.Count(k => k.Flag == "1"), kursarten.Length - 1);
        Assert.All(kursarten, zeile => Assert.Equal(9, zeile.Split('\t').Length));

        // A second export keeps the first one as .bak.
        await ViewModel.ExportSchildFaecherCommand.ExecuteAsync(null);
        // The second run keeps the first run's output as .bak, so the .bak now holds the lines
        // read above.
        Assert.Equal(fächer, File.ReadAllLines(Path.Combine(directory, "schildnrw_fach.bak"), Encoding.Latin1));
    }

    [Fact]
    public async Task ExportDistanzRaeume_WritesOneDistanceRoomPerClass_ThatReadsBack()
    {
        var path = Path.Combine(NewDirectory(), "GPU005.TXT");
        host.FileDialog.SavePath = path;
        await ViewModel.ExportDistanzRaeumeCommand.ExecuteAsync(null);

        var (plan, periode) = LeererPlan();
        plan.Räume.ImportGPU(path, ExportSettings);

        // The expected rooms come from the class mappings that are not marked IsIgnoredUntStat and
        // have an Untis element. Each of these yields a room named D- plus the class name, so
        // class 5a gives D-5a.
        var klassen = host.Services.GetRequiredService<MappingService>().GetKlassenMappings()
            .Where(m => !m.IsIgnoredUntStat && m.UntisElement is not null).ToList();
        Assert.Contains(klassen, m => m.Name == "5a");
        Assert.Equal(klassen.Select(m => "D-" + m.Name).Order(), plan.Räume.Select(r => r.Name).Order());
        // The long name and the statistics mark are per-period values, so they are read through
        // the period created by LeererPlan.
        var raum = plan.Räume["D-5a"];
        Assert.Equal("Distanzraum für Klasse 5a", raum.Langname[periode]);
        Assert.Equal("X", raum.StatistikKennzeichen[periode].ToString());
    }

    [Fact]
    public async Task ImportGPU014_AddsAndChangesSubstitutions()
    {
        var path = Path.Combine(NewDirectory(), "GPU014.TXT");
        // Two semicolon-separated substitution records. The sixth field is the absent teacher
        // (StattLehrer) and the seventh is the substitute (Lehrer), as the checks on record 77
        // show. Record 2 changes a substitution that already exists, while record 77 is new.
        File.WriteAllLines(path,
        [
            "2;20241105;2;1;2;\"SCH\";\"BEC\";\"M\";;\"M\";;\"R101\";;;\"5a\";\"KR\";;0;\"5a\";;202411051000;;;;",
            "77;20241112;3;;2;\"BEC\";\"WAG\";\"E\";;\"E\";;\"R102\";\"R102\";;\"5b\";;;0;\"5b\";;202411111200;;;;",
        ], Encoding.UTF8);
        // The count is taken before the import. With one changed and one new record, it must rise
        // by exactly one.
        var anzahl = host.Plan.Vertretungen.Count;

        Assert.True(ViewModel.ImportGPUCommand.CanExecute("GPU014"));
        host.FileDialog.OpenPath = path;
        await ViewModel.ImportGPUCommand.ExecuteAsync("GPU014");

        Assert.Equal(anzahl + 1, host.Plan.Vertretungen.Count);
        Assert.Equal("BEC", host.Plan.Vertretungen[2].Lehrer?.Name);
        var neu = host.Plan.Vertretungen[77];
        Assert.Equal(("BEC", "WAG", new DateOnly(2024, 11, 12)), (neu.StattLehrer?.Name, neu.Lehrer?.Name, neu.Position.Date));
    }

    [Fact]
    public async Task SupportDaten_ZipsTheTempFolder_UserData_Settings_PlanFile_AndInfo()
    {
        var settings = host.Services.GetRequiredService<IOptions<AppSettings>>().Value;
        // The temp folder and the user settings file come from AppSettings with environment
        // variables expanded. The settings file is created only if it is missing, so an existing
        // one is left as it is.
        var tempDir = Environment.ExpandEnvironmentVariables(settings.TempDir);
        Directory.CreateDirectory(tempDir);
        File.WriteAllText(Path.Combine(tempDir, "master.txt"), "Export");
        var userSettings = Environment.ExpandEnvironmentVariables(settings.UserSettingsFile);
        if (!File.Exists(userSettings))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(userSettings)!);
            File.WriteAllText(userSettings, "{}");
        }
        var path = Path.Combine(NewDirectory(), "PUT_SupportDaten.zip");
        // The plain-text file at the target has to be overwritten, otherwise opening the path as a
        // zip archive below would fail.
        File.WriteAllText(path, "altes Archiv");

        host.FileDialog.SavePath = path;
        await ViewModel.SupportDatenCommand.ExecuteAsync(null);

        using var archive = ZipFile.OpenRead(path);
        var namen = archive.Entries.Select(e => e.FullName).ToList();
        // The temp folder is stored under its own folder name, so its files appear with that name
        // as a prefix.
        Assert.Contains(Path.GetFileName(tempDir) + "/master.txt", namen);
        Assert.Contains(Path.GetFileName(Environment.ExpandEnvironmentVariables(settings.UserDataFile)), namen);
        Assert.Contains(Path.GetFileName(userSettings), namen);
        Assert.Contains("appsettings.default.json", namen);
        Assert.Contains(Path.GetFileName(host.Plan.FileName), namen);
        // Only the shape of the info entry is checked: the ending of the App text and the presence
        // of an Untis section.
        using var info = JsonDocument.Parse(archive.GetEntry("ZALVOTRO-Untis-Tool-Info.json")!.Open());
        Assert.EndsWith(" 365", info.RootElement.GetProperty("App").GetString(), StringComparison.Ordinal);
        Assert.True(info.RootElement.TryGetProperty("Untis", out _));
    }

    [Fact]
    public async Task TeamViewer_WithoutQuickSupportBesideTheProgram_ShowsWhereToGetIt()
    {
        // The command can run even when the QuickSupport program is absent. Its absence is
        // reported as a warning that names the expected path and the download address.
        Assert.True(ViewModel.TeamViewerCommand.CanExecute(null));
        await ViewModel.TeamViewerCommand.ExecuteAsync(null);

        var warnung = host.MessageBox.Warnings[^1];
        Assert.Contains(SupportService.TeamViewerPath, warnung, StringComparison.Ordinal);
        Assert.Contains(SupportService.TeamViewerDownloadUrl, warnung, StringComparison.Ordinal);
    }
}
