using System.Text;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Modul.ASD.Messages;
using ZALVOTRO.UntisTool.Modul.ASD.Models;
using ZALVOTRO.UntisTool.Modul.ASD.ViewModels;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.Tests.ASD;

/// <summary>
/// The ASD exports through <see cref="ASDViewModel"/>'s commands as the page starts them, on the
/// sample plan with the ASD mappings set, for 4 November 2024 (first period).
/// </summary>
[Collection(PlanCollection.Name)]
public sealed class ASDTests(PlanFixture fixture)
{
    private const string Kopf = "\"Klasse\";\"TKM\";\"Jahrg\";\"Kursart\";\"WoStd\";\"Fach\";\"Lehrer\";\"SchGes\";\"SchWeibl\";\"Usprache\";\"Fremde\";\"Bildungsgang\";\"Produktname\";\"Produktversion\"";

    /// <summary>
    /// Sets the ASD mappings as the user would (every subject to its own key, 5a/5b to year 05, the
    /// upper classes to their name, SL/KL/ALT to the NRW credits 1, 2 and 10) and opens the page.
    /// </summary>
    private ASDViewModel OpenPage(bool minutenModell = false)
    {
        var mappings = fixture.Services.GetRequiredService<MappingService>();
        // Mappings a test removed come back empty.
        mappings.GetKlassenMappings().UpdateCollection(fixture.Plan.Klassen);
        foreach (var fach in mappings.GetFächerMappings())
        {
            fach.Fach = fach.Name;
            fach.Kursart = null;
            fach.IsIgnoredASD = false;
        }
        foreach (var klasse in mappings.GetKlassenMappings())
            klasse.JahrgangASD = klasse.Name is "5a" or "5b" ? "05" : klasse.Name;
        var gründe = mappings.GetAnrechnungsgründeMappings();
        foreach (var (grund, schlüssel) in new[] { ("SL", "1"), ("KL", "2"), ("ALT", "10") })
            gründe.Single(m => m.Key == grund).Grund = schlüssel;
        fixture.Services.GetRequiredService<ISetting<ASDSettings>>().Value!.IsMinutenModell = minutenModell;
        foreach (var lehrer in fixture.Plan.Lehrer)
            foreach (var periode in fixture.Plan.Perioden)
                lehrer.Alias[periode] = string.Empty;

        var viewModel = fixture.Services.GetRequiredService<ASDViewModel>();
        // The page binds to the view model, which makes it receive messages.
        viewModel.PropertyChanged += (_, _) => { };
        viewModel.OnNavigatedTo(null!);
        viewModel.SessionContext.Date = new DateOnly(2024, 11, 4);
        fixture.MessageBox.Warnings.Clear();
        return viewModel;
    }

    private string SavePath(string name) => fixture.FileDialog.SavePath = Path.Combine(fixture.Directory, name);

    [Theory]
    [InlineData(false, "4", "1,5")]
    [InlineData(true, "180", "68")]
    public async Task UVD_writes_header_and_one_line_per_class_of_each_mapped_lesson(bool minutenModell, string deutsch5a, string deutschQ1)
    {
        var viewModel = OpenPage(minutenModell);
        var datei = SavePath("uvd.txt");

        await viewModel.ExportUVDCommand.ExecuteAsync(null);

        var zeilen = File.ReadAllLines(datei, Encoding.Latin1);
        Assert.Equal(Kopf, zeilen[0]);
        // Lessons 1-7: lesson 4 (sport) is one row for 5a and 5b, so it gives two lines.
        Assert.Equal(9, zeilen.Length);
        Assert.Equal($"\"5a\";\"\";\"05\";\"\";{deutsch5a};\"D\";\"MÜL\";0;0;\"\";\"\";\"GY9\"", string.Join(';', zeilen[1].Split(';')[..12]));
        // Lesson 6 counts 3 hours as "=3/2": 1.5 hours, 67.5 minutes rounded away from zero.
        Assert.Equal(deutschQ1, zeilen.Single(z => z.StartsWith("\"Q1\"", StringComparison.Ordinal)).Split(';')[4]);
        // Latin-1: the umlaut is one byte.
        Assert.Contains((byte)0xDC, File.ReadAllBytes(datei));
        Assert.DoesNotContain(viewModel.Results, r => r.Type >= UntisTool.Models.ResultType.Error);
        Assert.Contains("Unterrichtsverteilung wurde exportiert!", fixture.MessageBox.Informations);
    }

    [Fact]
    public async Task UVD_leaves_out_an_unmapped_subject_and_class_with_an_error_each()
    {
        var viewModel = OpenPage();
        var mappings = fixture.Services.GetRequiredService<MappingService>();
        mappings.GetFächerMappings().Single(m => m.Name == "BI").Fach = null;
        var klassen = mappings.GetKlassenMappings();
        klassen.Remove(klassen.Single(m => m.Name == "5b"));
        var datei = SavePath("uvd-fehler.txt");

        await viewModel.ExportUVDCommand.ExecuteAsync(null);

        var zeilen = File.ReadAllLines(datei, Encoding.Latin1);
        Assert.Contains(viewModel.Results, r => r.Message == "Keine Zuordnung zum amtlichen Fach für das Fach \"BI\"!");
        Assert.Contains(viewModel.Results, r => r.Message == "Keine Klassenzuordnung für die Klasse \"5b\"!");
        Assert.DoesNotContain(zeilen, z => z.StartsWith("\"5b\"", StringComparison.Ordinal) || z.Contains("\"BI\"", StringComparison.Ordinal));
        Assert.Equal(6, zeilen.Length);
        // The errors were shown before the file was written.
        Assert.Contains(fixture.MessageBox.Warnings, w => w.Contains("Fehler: Keine Klassenzuordnung", StringComparison.Ordinal));
    }

    [Fact]
    public async Task LehrerTxt_writes_target_hours_and_credits_summed_per_teacher_and_reason()
    {
        var viewModel = OpenPage();
        var datei = SavePath("Lehrer.txt");

        await viewModel.ExportLehrerTxtCommand.ExecuteAsync(null);

        Assert.Equal(
        [
            "LS166666BEC 25.50     ",
            "66166666BEC 01.00 10  ",
            "LS166666MÜL 25.50     ",
            // KL 1.0 and 0.5 of the same teacher give one record.
            "65166666MÜL 01.50  2  ",
            "LS166666SCH 25.50     ",
            "65166666SCH 03.00  1  ",
            // WAG's age relief is positive: an error and no record.
            "LS166666WAG 12.75     ",
        ], File.ReadAllLines(datei, Encoding.Latin1));
        Assert.Equal("Fehler: Lehrkraft \"Wagner, Michael\": Entlastung (10) darf nicht positiv sein!", Assert.Single(viewModel.Results).ToString());
    }

    [Fact]
    public async Task UVD_and_LehrerTxt_use_the_same_key_for_a_teacher_with_an_alias()
    {
        var viewModel = OpenPage();
        var müller = fixture.Plan.Lehrer.Single(l => l.Name == "MÜL");
        foreach (var periode in fixture.Plan.Perioden)
            müller.Alias[periode] = "MUEL";

        var uvdDatei = SavePath("uvd-alias.txt");
        await viewModel.ExportUVDCommand.ExecuteAsync(null);
        var lehrerDatei = SavePath("Lehrer-alias.txt");
        await viewModel.ExportLehrerTxtCommand.ExecuteAsync(null);

        var uvd = File.ReadAllLines(uvdDatei, Encoding.Latin1);
        var lehrer = File.ReadAllLines(lehrerDatei, Encoding.Latin1);
        Assert.Equal(2, uvd.Count(z => z.Split(';')[6] == "\"MUEL\""));
        Assert.Contains("LS166666MUEL25.50     ", lehrer);
    }

    [Fact]
    public async Task TriggerExport_messages_start_the_exports()
    {
        var viewModel = OpenPage();
        var uvd = SavePath("uvd-trigger.txt");

        WeakReferenceMessenger.Default.Send(new TriggerExportUVD(null));
        await viewModel.ExportUVDCommand.ExecutionTask!;

        Assert.Equal(Kopf, File.ReadLines(uvd, Encoding.Latin1).First());

        var lehrer = SavePath("Lehrer-trigger.txt");
        WeakReferenceMessenger.Default.Send(new TriggerExportLehrkräfte(null));
        await viewModel.ExportLehrerTxtCommand.ExecutionTask!;

        Assert.StartsWith("LS166666", File.ReadLines(lehrer, Encoding.Latin1).First(), StringComparison.Ordinal);
    }

    [Fact]
    public void Mapping_grids_and_the_lists_about_to_be_exported()
    {
        var viewModel = OpenPage();

        // Without pages of their own the four areas are loaded with the plan's elements.
        Assert.Equal(["Fächer", "Klassen", "Lehrkräfte", "Anrechnungsgründe"], viewModel.ZuordnungSelection.Bereiche.Select(b => b.Name));
        Assert.Equal(
            [fixture.Plan.Fächer.Count, fixture.Plan.Klassen.Count, fixture.Plan.Lehrer.Count, fixture.Plan.Anrechnungsgründe.Count],
            viewModel.ZuordnungSelection.Bereiche.Select(b => viewModel.ZuordnungSelection.ItemCounts[b]));

        // The frame shows the list page and calls its OnNavigatedTo.
        viewModel.ShowUVDCommand.Execute(null);
        Assert.Equal(typeof(ASDUVDListViewModel), fixture.Navigation.Targets[^1]);
        var uvd = fixture.Services.GetRequiredService<ASDUVDListViewModel>();
        uvd.OnNavigatedTo(null);
        Assert.Equal(8, uvd.ItemsSource!.Cast<UVDItem>().Count());
        viewModel.ShowLehrerTxtCommand.Execute(null);
        Assert.Equal(typeof(ASDLehrerTxtListViewModel), fixture.Navigation.Targets[^1]);
        var lehrer = fixture.Services.GetRequiredService<ASDLehrerTxtListViewModel>();
        lehrer.OnNavigatedTo(null);
        Assert.Equal(7, lehrer.ItemsSource!.Cast<LehrerItem>().Count());
        Assert.Single(lehrer.Results);
        viewModel.OnNavigatedFrom();
    }
}
