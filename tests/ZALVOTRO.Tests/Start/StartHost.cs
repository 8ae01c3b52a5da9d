using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.Tests.Start;

/// <summary>
/// Der gemeinsame Host (<see cref="TestHost"/>) für die Jobs der Startseite: Untis ist der
/// Untis-Ersatz, kein Plan ist offen.
/// </summary>
internal static class StartHost
{
    public static Stundenplan Prepare()
    {
        var services = TestHost.Services;
        services.GetRequiredService<ISetting<UntisSettings>>().Value!.Program = UntisPlanFiles.Program;

        var plan = services.GetRequiredService<Stundenplan>();
        plan.Discard();
        return plan;
    }
}
