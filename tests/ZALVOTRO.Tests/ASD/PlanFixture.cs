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
        TestFiles.UseNoOpProgram(Directory, "xdg-open");

        Plan = Services.GetRequiredService<Stundenplan>();
        ImportPlan();
    }

    /// <summary>
    /// Imports a copy of the sample plan, with the two credits added and <paramref name="change"/>
    /// applied to the copy's folder, as the program does when a plan file is opened.
    /// </summary>
    public void ImportPlan(Action<string>? change = null)
    {
        var planDirectory = TestFiles.CopySample(System.IO.Directory.CreateTempSubdirectory("untis").FullName);
        File.AppendAllLines(Path.Combine(planDirectory, "GPU020.TXT"),
        [
            "4;;;\"MÜL\";\"KL\";0.50000;20240801;20250731;;;;\"U\"",
            "5;;;\"BEC\";\"ALT\";-1.00000;20240801;20250731;;;;\"U\"",
        ], Encoding.UTF8);
        change?.Invoke(planDirectory);

        if (Plan.IsActive)
            Plan.Discard();
        TestFiles.Import(Plan, planDirectory);
        System.IO.Directory.Delete(planDirectory, recursive: true);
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
