using System.Globalization;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.Tests.ASD;

[CollectionDefinition(Name)]
public sealed class PlanCollection : ICollectionFixture<PlanFixture>
{
    public const string Name = "ASD/UntStat";
}

/// <summary>
/// The one host of the test process (<see cref="TestHost"/>) with the sample plan imported; two
/// credits are added to the sample's GPU020 (a second one of the same reason for one teacher, a
/// negative one for another).
/// </summary>
public sealed class PlanFixture : IDisposable
{
    public MessageBoxDouble MessageBox => TestHost.MessageBox;
    public FileDialogDouble FileDialog => TestHost.FileDialog;
    public NavigationDouble Navigation => TestHost.Navigation;

    public IServiceProvider Services => TestHost.Services;
    public Stundenplan Plan { get; }
    public string Directory { get; } = System.IO.Directory.CreateTempSubdirectory("asdstat").FullName;

    public PlanFixture()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        UseShellOpenStandIn();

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
        ImportPlan();
    }

    /// <summary>
    /// Imports a copy of the sample plan, with the two credits added and <paramref name="change"/>
    /// applied to the copy's folder, as the program does when a plan file is opened.
    /// </summary>
    public void ImportPlan(Action<string>? change = null)
    {
        var source = Path.Combine(AppContext.BaseDirectory, "data", "untis");
        var planDirectory = System.IO.Directory.CreateTempSubdirectory("untis").FullName;
        foreach (var file in System.IO.Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(planDirectory, Path.GetRelativePath(source, file));
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
        File.AppendAllLines(Path.Combine(planDirectory, "GPU020.TXT"),
        [
            "4;;;\"MÜL\";\"KL\";0.50000;20240801;20250731;;;;\"U\"",
            "5;;;\"BEC\";\"ALT\";-1.00000;20240801;20250731;;;;\"U\"",
        ], Encoding.UTF8);
        change?.Invoke(planDirectory);

        if (Plan.IsActive)
            Plan.Discard();
        Plan.Import(planDirectory, "master.txt");
        if (Plan.IsImportPending)
            Plan.Activate();
        System.IO.Directory.Delete(planDirectory, recursive: true);
    }

    /// <summary>
    /// Opening a file in the shell (xdg-open on Linux) is answered by a script that does nothing.
    /// </summary>
    private void UseShellOpenStandIn()
    {
        var bin = System.IO.Directory.CreateDirectory(Path.Combine(Directory, "bin")).FullName;
        var script = Path.Combine(bin, "xdg-open");
        File.WriteAllText(script, "#!/bin/sh\nexit 0\n");
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
    }

    public void Dispose()
    {
        try
        {
            System.IO.Directory.Delete(Directory, recursive: true);
        }
        catch (IOException)
        {
        }
    }
}
