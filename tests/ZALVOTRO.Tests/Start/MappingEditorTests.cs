using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.School.NRW;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.Tests.Start;

/// <summary>
/// Der Zuordnungs-Editor auf dem geöffneten Beispielplan: die Zuordnungen entstehen aus dem Plan,
/// die Zuordnungsdatei wird exportiert und wieder importiert, die Zuordnung wird erneuert.
/// </summary>
[Collection(HostCollection.Name)]
public sealed class MappingEditorTests : IAsyncLifetime
{
    private readonly UntisPlanFiles _files = new();
    private readonly Stundenplan _plan = StartHost.Prepare();
    private readonly MappingViewModel _mapping = TestHost.Services.GetRequiredService<MappingViewModel>();
    private readonly MappingService _mappingService = TestHost.Services.GetRequiredService<MappingService>();

    public async Task InitializeAsync()
    {
        // Wie bei einem neuen Benutzer ist der Benutzerdatenspeicher leer: die Zuordnungen
        // entstehen allein aus dem Plan.
        string leer = Path.Combine(_files.Folder, "leer.put");
        File.WriteAllText(leer, "{}");
        TestHost.Services.GetRequiredService<StorageService>().Load(leer);
        await TestHost.Services.GetRequiredService<StartViewModel>().OpenFileAsync(_files.CreatePlan());
        // Die Seite wird angezeigt.
        _mapping.OnNavigatedTo(null!);
    }

    public Task DisposeAsync()
    {
        _mapping.OnNavigatedFrom();
        _plan.Discard();
        TestHost.ViewDialog.OnShow = _ => true;
        TestHost.FileDialog.OpenPath = TestHost.FileDialog.SavePath = null;
        _files.Dispose();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Wählt einen Bereich wie die Bereichsliste der Seite und liefert seine Zeilen.
    /// </summary>
    private List<T> Rows<T>(string bereich)
    {
        _mapping.Selection.SelectedBereich = _mapping.Selection.Bereiche.Single(b => b.Name == bereich);
        return [.. _mapping.Selection.ListViewModel!.ItemsSource!.Cast<T>()];
    }

    [Fact]
    public void MappingLists_AreBuiltFromThePlan()
    {
        var klassen = Rows<KlasseMappingViewModel>("Klassen");
        var lehrer = Rows<LehrerMappingViewModel>("Lehrkräfte");
        var fächer = Rows<FachMappingViewModel>("Fächer");

        Assert.Equal(["5a", "5b", "EF", "Q1"], klassen.Select(k => k.Name.ToString()));
        // Die Stufe der Klasse wird zur Klassenstufe, wo sie eine Zahl ist.
        Assert.Equal(KlassenStufe.JG5, klassen[0].KlassenStufe);
        Assert.Null(klassen[2].KlassenStufe);
        Assert.Equal(["BEC", "MÜL", "SCH", "WAG"], lehrer.Select(l => l.Name));
        Assert.Equal("Müller", lehrer[1].Nachname);
        Assert.Equal(_plan.Fächer.Select(f => f.Key).Order(), fächer.Select(f => f.Name));
        Assert.Equal(4, _mapping.Selection.ItemCounts[_mapping.Selection.Bereiche.Single(b => b.Name == "Klassen")]);
    }

    [Fact]
    public async Task ExportMapping_ThenImportMapping_BringsTheAssignmentsBack()
    {
        Rows<LehrerMappingViewModel>("Lehrkräfte").Single(l => l.Name == "MÜL").AnzahlSchulen = 2;
        TestHost.FileDialog.SavePath = Path.Combine(_files.Folder, "Zuordnung.put");
        await _mapping.ExportMappingCommand.ExecuteAsync(null);
        Rows<LehrerMappingViewModel>("Lehrkräfte").Single(l => l.Name == "MÜL").AnzahlSchulen = 0;

        TestHost.FileDialog.OpenPath = TestHost.FileDialog.SavePath;
        await _mapping.ImportMappingCommand.ExecuteAsync(null);

        // Die geladenen Zuordnungen hängen wieder an den Lehrkräften des Plans.
        var müller = Rows<LehrerMappingViewModel>("Lehrkräfte").Single(l => l.Name == "MÜL");
        Assert.Equal(2, müller.AnzahlSchulen);
        Assert.Equal("Müller", müller.Nachname);
        Assert.Same(_mappingService.GetLehrerMappings()["MÜL"].UntisElement, _plan.Lehrer["MÜL"]);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task ReNewMapping_OkDropsUnusedAndKeepsAssignments_CancelChangesNothing(bool ok)
    {
        _mappingService.GetLehrerMappings().Add(new LehrerMapping { Name = "ALT" });
        Rows<KlasseMappingViewModel>("Klassen")[0].KlassenStufe = KlassenStufe.JG6;
        RenewMappingOptions? options = null;
        TestHost.ViewDialog.OnShow = viewModel =>
        {
            options = viewModel as RenewMappingOptions;
            return ok;
        };

        await _mapping.ReNewMappingCommand.ExecuteAsync(null);

        Assert.NotNull(options);
        Assert.True(options.ClearUnused);
        Assert.False(options.OverrideExisting);
        Assert.Equal(!ok, _mappingService.GetLehrerMappings().Contains("ALT"));
        Assert.Equal(KlassenStufe.JG6, _mappingService.GetKlassenMappings()["5a"].KlassenStufe);
    }
}
