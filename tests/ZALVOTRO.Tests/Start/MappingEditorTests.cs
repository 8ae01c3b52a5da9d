using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.School.NRW;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.Tests.Start;

/// <summary>
/// Zuordnung erneuern auf dem über die Startseite geöffneten Beispielplan: der Dialog fragt nach
/// den Optionen, OK entfernt Zuordnungen ohne Element im Plan und lässt gesetzte Werte stehen.
/// </summary>
[Collection(HostCollection.Name)]
public sealed class MappingEditorTests : IAsyncLifetime
{
    private readonly UntisPlanFiles _files = new();
    private readonly Stundenplan _plan = StartHost.Prepare();
    private readonly MappingViewModel _mapping = TestHost.Services.GetRequiredService<MappingViewModel>();
    private readonly MappingService _mappingService = TestHost.Services.GetRequiredService<MappingService>();
    private KlassenStufe? _stufe5a;

    public async Task InitializeAsync()
    {
        await TestHost.Services.GetRequiredService<StartViewModel>().OpenFileAsync(_files.CreatePlan());
        _stufe5a = _mappingService.GetKlassenMappings()["5a"].KlassenStufe;
        // Die Seite wird angezeigt.
        _mapping.OnNavigatedTo(null!);
    }

    public Task DisposeAsync()
    {
        // Die Zuordnungen leben im gemeinsamen Benutzerdatenspeicher.
        _mappingService.GetLehrerMappings().Remove("ALT");
        _mappingService.GetKlassenMappings()["5a"].KlassenStufe = _stufe5a;
        _mapping.OnNavigatedFrom();
        _plan.Discard();
        TestHost.ViewDialog.OnShow = _ => true;
        _files.Dispose();
        return Task.CompletedTask;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task ReNewMapping_OkDropsUnusedAndKeepsAssignments_CancelChangesNothing(bool ok)
    {
        _mappingService.GetLehrerMappings().Add(new LehrerMapping { Name = "ALT" });
        _mappingService.GetKlassenMappings()["5a"].KlassenStufe = KlassenStufe.JG6;
        RenewMappingOptions? options = null;
        TestHost.ViewDialog.OnShow = viewModel =>
        {
            options = viewModel as RenewMappingOptions;
            return ok;
        };

        await _mapping.ReNewMappingCommand.ExecuteAsync(null);

        Assert.NotNull(options);
        Assert.Equal(!ok, _mappingService.GetLehrerMappings().Contains("ALT"));
        Assert.Equal(KlassenStufe.JG6, _mappingService.GetKlassenMappings()["5a"].KlassenStufe);
    }
}
