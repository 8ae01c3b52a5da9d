using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.Tests.SchILD;

[CollectionDefinition(Name)]
public sealed class PlanCollection : ICollectionFixture<PlanFixture>
{
    public const string Name = "SchILD, Support, Untis-Datenansicht";
}

/// <summary>
/// The program's host (<see cref="TestHost"/>) with the sample plan (tests/data/untis) imported
/// and active. The plan's master file names a plan file in <see cref="Directory"/>, so the plan
/// file exists as it does in the program.
/// </summary>
public sealed class PlanFixture : IDisposable
{
    public Host.MessageBoxDouble MessageBox => TestHost.MessageBox;
    public Host.FileDialogDouble FileDialog => TestHost.FileDialog;
    public Host.ViewDialogDouble ViewDialog => TestHost.ViewDialog;
    public WindowDouble Windows => (WindowDouble)Services.GetRequiredService<IWindowService>();
    public WebWindowDouble WebWindow => (WebWindowDouble)Services.GetRequiredService<IWebWindowService>();

    public string Directory { get; } = System.IO.Directory.CreateTempSubdirectory("schild").FullName;
    public App App => TestHost.App;
    public IServiceProvider Services => App.ServiceProvider;
    public Stundenplan Plan { get; }
    private readonly string _untisProgramm;

    public PlanFixture()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        TestFiles.UseNoOpProgram(Directory, "explorer.exe");
        // Windows sets TEMP; the support archive writes its info file there.
        Environment.SetEnvironmentVariable("TEMP", System.IO.Directory.CreateDirectory(Path.Combine(Directory, "temp")).FullName);

        // The configured Untis program: an empty file.
        var untis = Services.GetRequiredService<ISetting<UntisSettings>>().Value!;
        _untisProgramm = untis.Program;
        untis.Program = Path.Combine(Directory, "Untis", "Untis.exe");
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(untis.Program)!);
        File.WriteAllText(untis.Program, "");

        Plan = Services.GetRequiredService<Stundenplan>();
        TestFiles.Import(Plan, CopySample());

        var mappings = Services.GetRequiredService<MappingService>();
        _klassen = [.. mappings.GetKlassenMappings().Select(m => m.Key)];
        _lehrer = [.. mappings.GetLehrerMappings().Select(m => m.Key)];
        _fächer = [.. mappings.GetFächerMappings().Select(m => m.Key)];
    }

    private readonly HashSet<string> _klassen;
    private readonly HashSet<string> _lehrer;
    private readonly HashSet<string> _fächer;

    /// <summary>
    /// Copies the sample export folder; its master file names the plan file in
    /// <see cref="Directory"/>.
    /// </summary>
    private string CopySample()
    {
        string target = TestFiles.CopySample(Path.Combine(Directory, "export"));
        string planFile = Path.Combine(Directory, "Gymnasium.untis");
        File.WriteAllText(planFile, "Plan");
        string master = Path.Combine(target, UntisProgram.MasterFileName);
        File.WriteAllLines(master, File.ReadAllLines(master)
            .Select(line => line.StartsWith("Untis;", StringComparison.Ordinal) ? $"Untis;2024.5;{planFile};0" : line));
        return target;
    }

    /// <summary>
    /// Leaves the shared host as the other tests expect it: the sample plan as it is, and no
    /// mappings of the classes, teachers and subjects the jobs added to the plan.
    /// </summary>
    public void Dispose()
    {
        Services.GetRequiredService<ISetting<UntisSettings>>().Value!.Program = _untisProgramm;
        TestFiles.Import(Plan);
        var mappings = Services.GetRequiredService<MappingService>();
        mappings.GetKlassenMappings().RemoveAll(m => !_klassen.Contains(m.Key));
        mappings.GetLehrerMappings().RemoveAll(m => !_lehrer.Contains(m.Key));
        mappings.GetFächerMappings().RemoveAll(m => !_fächer.Contains(m.Key));
        try
        {
            System.IO.Directory.Delete(Directory, recursive: true);
        }
        catch (IOException)
        {
        }
    }
}
