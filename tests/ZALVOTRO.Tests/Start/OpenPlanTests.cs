/*
 * Opens plans from the start page through the shared test host and checks the result. Each test
 * builds a zipped sample plan with UntisPlanFiles and hands it to the file dialog double or to a
 * command. It then checks the active Stundenplan, the import-issues dialog and the recent-files
 * list. The fields are created per test, so StartHost.Prepare discards any plan left behind by an
 * earlier test before this one starts. The host's services and dialog doubles are shared across
 * the collection, so Dispose discards the plan again, sets the dialog answer back to OK, clears
 * the open path and deletes the temporary folder.
 */
using System.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.Tests.Start;

/// <summary>
/// Eine Untis-Datei von der Startseite öffnen: Untis (der Ersatz) exportiert, der Plan wird
/// eingelesen, bei Importfehlern entscheidet der Benutzer; die zuletzt verwendeten Dateien.
/// </summary>
[Collection(HostCollection.Name)]
public sealed class OpenPlanTests : IDisposable
{
    private readonly UntisPlanFiles _files = new();
    /// <summary>
    /// Prepare also points the Untis program setting at the executable beside the tests, which
    /// every open in this class goes through.
    /// </summary>
    private readonly Stundenplan _plan = StartHost.Prepare();
    private readonly StartViewModel _start = TestHost.Services.GetRequiredService<StartViewModel>();
    private readonly LastFileService _lastFiles = TestHost.Services.GetRequiredService<LastFileService>();

    public void Dispose()
    {
        _plan.Discard();
        TestHost.ViewDialog.OnShow = _ => true;
        TestHost.FileDialog.OpenPath = null;
        _files.Dispose();
    }

    /// <summary>
    /// Appends a record with only two fields to one period's GPU004 file in an edited copy of the
    /// sample. The import reports this record as a single issue instead of failing the whole open.
    /// </summary>
    private static void AddBadLine(string folder)
        => File.AppendAllText(Path.Combine(folder, "P1", "GPU004.TXT"), "\"XYZ\";\"Zu kurz\"\r\n");

    [Fact]
    public async Task Open_SamplePlan_IsActiveWithPeriodsAndTeachers_AndHeadsTheRecentFiles()
    {
        string path = _files.CreatePlan();
        TestHost.FileDialog.OpenPath = path;

        await _start.OpenCommand.ExecuteAsync(null);

        // MainViewModel comes from the same container, so it sees the plan that the command has
        // just loaded.
        var main = TestHost.Services.GetRequiredService<MainViewModel>();
        Assert.True(main.IsPlanActive);
        Assert.Equal(["P1", "P2"], main.Perioden.Select(periode => periode.Name));
        Assert.NotNull(main.Periode);
        Assert.Equal(4, _plan.Lehrer.Count);
        Assert.Equal("Müller", _plan.Lehrer["MÜL"].Nachname[main.Periode]);
        Assert.Equal(path, _plan.FileName);
        // The opened path moves to the head of the recent files, and its display item shows only
        // the file name.
        Assert.Equal(path, _start.LastFiles[0]);
        Assert.Equal("Gymnasium Musterstadt 2024-25.zip", _start.LastFileItems[0].Name);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task OpenFile_PlanWithBadLine_ListsTheIssue_CancelDiscards_OkActivates(bool ok)
    {
        string path = _files.CreatePlan(edit: AddBadLine);
        ImportIssuesViewModel? shown = null;
        // The dialog double records which view model it was given and answers with the theory's
        // value, so true stands for OK and false for Cancel.
        TestHost.ViewDialog.OnShow = viewModel =>
        {
            shown = viewModel as ImportIssuesViewModel;
            return ok;
        };

        await _start.OpenFileAsync(path);

        Assert.NotNull(shown);
        Assert.Equal(path, shown.FileName);
        var issue = Assert.Single(shown.Issues);
        Assert.EndsWith("GPU004.TXT", issue.FileName, StringComparison.Ordinal);
        Assert.Contains("XYZ", issue.RawLine, StringComparison.Ordinal);
        // Either way the pending import is resolved. OK keeps the sample's four teachers, and
        // Cancel discards the plan so that no teachers are loaded.
        Assert.Equal(ok, _plan.IsActive);
        Assert.False(_plan.IsImportPending);
        Assert.Equal(ok ? 4 : 0, _plan.Lehrer.Count);
    }

    [Fact]
    public async Task OpenFile_MissingPlanFile_WarnsTheUser_AndNothingIsActive()
    {
        // Ein abgebrochener Import lässt seinen Export im temporären Ordner zurück.
        TestHost.ViewDialog.OnShow = _ => false;
        await _start.OpenFileAsync(_files.CreatePlan(edit: AddBadLine));
        string missing = Path.Combine(_files.Folder, "fehlt.untis");

        // OpenFileAsync lets the WarningException escape to the caller. The warning count is taken
        // before the host handles it, so the next index is the new message. The Split later yields
        // exactly two parts when the sentence occurs once, one part before it and one after.
        var warning = await Assert.ThrowsAsync<WarningException>(() => _start.OpenFileAsync(missing));
        int before = TestHost.MessageBox.Warnings.Count;
        // So reicht WPF die Ausnahme des Befehls an den Host weiter.
        Assert.True(TestHost.App.OnUnhandledException(warning));

        // The sentence of the failed export stands in the box once.
        Assert.Equal(2, TestHost.MessageBox.Warnings[before].Split("\"master.txt\" nicht erzeugt").Length);
        Assert.False(_plan.IsActive);
        // A failed open must not add the missing path to the recent files.
        Assert.DoesNotContain(missing, _lastFiles.GetLastFiles());
    }

    [Fact]
    public async Task RecentFiles_OpenAnEntry_AndRemoveAnother()
    {
        string first = _files.CreatePlan("Plan A.zip");
        string second = _files.CreatePlan("Plan B.zip");
        await _start.OpenFileAsync(first);
        await _start.OpenFileAsync(second);

        // B was opened last and headed the list. Reopening A from the recent list moves A back to
        // the head, giving the order A, B.
        await _start.OpenLastFileCommand.ExecuteAsync(first);

        Assert.Equal(first, _plan.FileName);
        Assert.Equal([first, second], _lastFiles.GetLastFiles().Take(2));

        // Removing B drops it from the list, and A stays first.
        _start.RemoveLastFileCommand.Execute(second);

        Assert.Equal(first, _start.LastFiles[0]);
        Assert.DoesNotContain(second, _start.LastFiles);
    }

    [Fact]
    public async Task OpenLastFile_DatabaseEntry_LogsInWithTheMultiUserSettings()
    {
        // BuildLogInFileName reads these multi-user values. The expected entry joins the school
        // number and the school year with tildes behind a DB prefix.
        var multiUser = TestHost.Services.GetRequiredService<ISetting<UntisSettings>>().Value!.MultiUser;
        multiUser.Schulnummer = "166666";
        multiUser.Schuljahr = "2024-25";
        multiUser.Benutzer = "verwaltung";
        multiUser.Password = "geheim";
        // Die MultiUser-Datenbank des Untis-Ersatzes: ein Archiv je Schule und Schuljahr.
        _files.CreatePlan("166666~2024-25.zip");
        // The variable is set only around the open and is cleared in finally, so it cannot reach
        // later tests in the shared collection.
        Environment.SetEnvironmentVariable("UNTIS_MULTIUSER", _files.Folder);
        string database = TestHost.Services.GetRequiredService<UntisService>().BuildLogInFileName();
        try
        {
            await _start.OpenLastFileCommand.ExecuteAsync(database);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNTIS_MULTIUSER", null);
        }

        // A database entry is kept under its login name, not a file path, both as the plan's file
        // name and at the head of the recent files.
        Assert.Equal("DB~166666~2024-25", database);
        Assert.True(_plan.IsActive);
        Assert.Equal(database, _plan.FileName);
        Assert.Equal(database, _lastFiles.GetLastFiles()[0]);
    }
}
