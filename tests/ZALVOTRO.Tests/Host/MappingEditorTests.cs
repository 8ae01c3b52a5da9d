using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.School.NRW;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.Tests.Host;

/// <summary>
/// The mapping editor on the sample plan: the areas are built from the plan, renewing (after OK in
/// its dialog) drops unused entries, keeps set values and assigns the ASD grade levels from the
/// lookup file, and the mapping file brings back what was exported.
/// </summary>
[Collection(HostCollection.Name)]
public sealed class MappingEditorTests
{
    private static Stundenplan ImportSamplePlan()
    {
        var plan = TestHost.Services.GetRequiredService<Stundenplan>();
        TestFiles.Import(plan);
        return plan;
    }

    [Fact]
    public async Task Mapping_FromThePlan_Renewed_AndBackFromTheMappingFile()
    {
        var plan = ImportSamplePlan();
        var mapping = TestHost.Services.GetRequiredService<MappingViewModel>();
        var klassen = TestHost.Services.GetRequiredService<MappingService>().GetKlassenMappings();

        mapping.OnNavigatedTo(null!);
        var counts = mapping.Selection.ItemCounts.ToDictionary(count => count.Key.Name, count => count.Value);
        Assert.Equal(plan.Klassen.Count, counts["Klassen"]);
        Assert.Equal(plan.Lehrer.Count, counts["Lehrkräfte"]);
        Assert.Equal(plan.Fächer.Count, counts["Fächer"]);

        // A teacher entry without element in the plan, and a level set by hand.
        var lehrer = TestHost.Services.GetRequiredService<MappingService>().GetLehrerMappings();
        lehrer.Add(new LehrerMapping { Name = "ALT" });
        var klasse5a = klassen.Single(k => k.Name == "5a");
        var stufe5a = klasse5a.KlassenStufe;
        klasse5a.KlassenStufe = KlassenStufe.JG6;

        RenewMappingOptions? options = null;
        bool ok = false;
        TestHost.ViewDialog.OnShow = dialog => { options = (RenewMappingOptions)dialog; return ok; };
        try
        {
            // Cancel changes nothing; OK drops the unused entry and keeps what was set.
            await mapping.ReNewMappingCommand.ExecuteAsync(null);
            Assert.NotNull(options);
            Assert.True(lehrer.Contains("ALT"));
            Assert.Equal(KlassenStufe.JG6, klasse5a.KlassenStufe);

            ok = true;
            await mapping.ReNewMappingCommand.ExecuteAsync(null);
        }
        finally
        {
            TestHost.ViewDialog.OnShow = _ => true;
        }
        Assert.True(options!.ClearUnused);
        Assert.False(options.OverrideExisting);
        Assert.False(lehrer.Contains("ALT"));
        Assert.Equal(KlassenStufe.JG6, klasse5a.KlassenStufe);
        // Grade levels of the sample (GY): "5" is "05", "EF" stays, both keys of the lookup file.
        Assert.Equal("05", klassen.Single(k => k.Name == "5a").JahrgangASD);
        Assert.Equal("EF", klassen.Single(k => k.Name == "EF").JahrgangASD);

        TestHost.FileDialog.SavePath = Path.Combine(TestHost.Directory, "zuordnung-plan.put");
        await mapping.ExportMappingCommand.ExecuteAsync(null);
        klassen.Single(k => k.Name == "5a").JahrgangASD = "06";

        TestHost.FileDialog.OpenPath = TestHost.FileDialog.SavePath;
        await mapping.ImportMappingCommand.ExecuteAsync(null);

        var geladen = TestHost.Services.GetRequiredService<MappingService>().GetKlassenMappings();
        Assert.Equal("05", geladen.Single(k => k.Name == "5a").JahrgangASD);
        Assert.Equal(plan.Klassen.Count, mapping.Selection.ItemCounts.Single(count => count.Key.Name == "Klassen").Value);
        mapping.OnNavigatedFrom();
        geladen.Single(k => k.Name == "5a").KlassenStufe = stufe5a;
    }
}
