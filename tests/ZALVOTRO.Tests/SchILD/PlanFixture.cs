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
        UseExplorerStandIn();
        // Windows sets TEMP; the support archive writes its info file there.
        Environment.SetEnvironmentVariable("TEMP", System.IO.Directory.CreateDirectory(Path.Combine(Directory, "temp")).FullName);

        // The configured Untis program: an empty file.
        var untis = Services.GetRequiredService<ISetting<UntisSettings>>().Value!;
        _untisProgramm = untis.Program;
        untis.Program = Path.Combine(Directory, "Untis", "Untis.exe");
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(untis.Program)!);
        File.WriteAllText(untis.Program, "");

        // As on the program's start; without a UI thread the bridge forwards plan events at once.
        var context = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        try
        {
            Services.GetRequiredService<StundenplanMessageBridge>();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }

        Plan = Services.GetRequiredService<Stundenplan>();
        Plan.Import(CopySample(), UntisProgram.MasterFileName);
        if (Plan.IsImportPending)
            Plan.Activate();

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
        string sample = Path.Combine(AppContext.BaseDirectory, "data", "untis");
        string target = Path.Combine(Directory, "export");
        foreach (var file in System.IO.Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(target, Path.GetRelativePath(sample, file));
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(copy)!);
            File.Copy(file, copy);
        }
        string planFile = Path.Combine(Directory, "Gymnasium.untis");
        File.WriteAllText(planFile, "Plan");
        string master = Path.Combine(target, UntisProgram.MasterFileName);
        File.WriteAllLines(master, File.ReadAllLines(master)
            .Select(line => line.StartsWith("Untis;", StringComparison.Ordinal) ? $"Untis;2024.5;{planFile};0" : line));
        return target;
    }

    /// <summary>
    /// Opening a folder with explorer.exe (Windows) is answered by a script that does nothing.
    /// </summary>
    private void UseExplorerStandIn()
    {
        var bin = System.IO.Directory.CreateDirectory(Path.Combine(Directory, "bin")).FullName;
        var script = Path.Combine(bin, "explorer.exe");
        File.WriteAllText(script, "#!/bin/sh\nexit 0\n");
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
    }

    /// <summary>
    /// Leaves the shared host as the other tests expect it: the sample plan as it is, and no
    /// mappings of the classes, teachers and subjects the jobs added to the plan.
    /// </summary>
    public void Dispose()
    {
        Services.GetRequiredService<ISetting<UntisSettings>>().Value!.Program = _untisProgramm;
        Plan.Import(Path.Combine(AppContext.BaseDirectory, "data", "untis"), UntisProgram.MasterFileName);
        if (Plan.IsImportPending)
            Plan.Activate();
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
