using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

namespace ZALVOTRO.Tests.WebUntisModule;

/// <summary>
/// Das WebUntis-Modul im Host des Programms (<see cref="TestHost"/>): der Beispielplan aus
/// tests/data/untis importiert, die WebUntis-Einstellungen mit Mandant und Schule; die Schülerseite
/// ist gebunden. Am Ende bekommt der Host seine Einstellungen und Regeln zurück.
/// </summary>
public sealed class WebUntisFixture : IDisposable
{
    public static readonly string SampleData = Path.Combine(AppContext.BaseDirectory, "data", "webuntis", "platform.json");

    private readonly (string, string, string, string) _settings;
    private readonly List<ConfigurableRule> _rules;

    public WebUntisFixture()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        var plan = Services.GetRequiredService<Stundenplan>();
        TestFiles.Import(plan);

        _settings = (Settings.URL, Settings.TenantID, Settings.Schoolname, Settings.OIDC_Secret);
        (Settings.TenantID, Settings.Schoolname, Settings.OIDC_Secret) = ("4711", "Demo-Schule", "oidc-secret");
        _rules = [.. Rules.Rules];
        // Die Bindung der Seite aktiviert das ViewModel; erst dann lässt das Modul laden.
        Page.PropertyChanged += (_, _) => { };
    }

    public IServiceProvider Services => TestHost.Services;
    public StorageService Storage => Services.GetRequiredService<StorageService>();
    public WebUntisSettings Settings => Services.GetRequiredService<ISetting<WebUntisSettings>>().Value!;
    public RuleService Rules => Services.GetRequiredService<RuleService>();
    public WebUntisStudentViewModel Page => Services.GetRequiredService<WebUntisStudentViewModel>();

    public void Dispose()
    {
        Rules.SetRulesAsync(_rules);
        (Settings.URL, Settings.TenantID, Settings.Schoolname, Settings.OIDC_Secret) = _settings;
    }
}
