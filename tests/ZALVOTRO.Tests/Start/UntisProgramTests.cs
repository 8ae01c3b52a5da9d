using System.Globalization;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Importing;

namespace ZALVOTRO.Tests.Start;

/// <summary>
/// Der Export über <see cref="UntisProgram"/> mit dem Untis-Ersatz und der Import seines Ergebnisses.
/// </summary>
public sealed class UntisProgramTests : IDisposable
{
    private readonly UntisPlanFiles _files = new();
    private readonly CultureInfo _culture = CultureInfo.CurrentCulture;

    public UntisProgramTests() => CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");

    public void Dispose()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = _culture;
        _files.Dispose();
    }

    [Fact]
    public async Task ExportAsync_SamplePlan_ImportsWithPlanFileName()
    {
        string plan = _files.CreatePlan();
        string exportDir = Directory.CreateDirectory(Path.Combine(_files.Folder, "export")).FullName;

        await new UntisProgram(UntisPlanFiles.Program).ExportAsync(exportDir, plan);
        var stundenplan = new Stundenplan();
        stundenplan.Import(exportDir, UntisProgram.MasterFileName, new UntisImportOptions { ErrorMode = UntisImportErrorMode.Collect });

        Assert.True(stundenplan.IsActive);
        Assert.Equal(plan, stundenplan.FileName);
        Assert.Equal(["P1", "P2"], stundenplan.Perioden.Select(p => p.Name));
        Assert.Contains(stundenplan.Lehrer, l => l.Name == "MÜL");
    }

    [Fact]
    public void Export_MissingPlanFile_ThrowsAndWritesNothing()
    {
        string exportDir = Directory.CreateDirectory(Path.Combine(_files.Folder, "export")).FullName;

        var ex = Assert.Throws<UntisExportException>(() =>
            new UntisProgram(UntisPlanFiles.Program).Export(exportDir, Path.Combine(_files.Folder, "fehlt.zip")));

        Assert.NotEqual(0, ex.ExitCode);
        Assert.Empty(Directory.EnumerateFileSystemEntries(exportDir));
    }
}
