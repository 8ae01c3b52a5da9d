using System.ComponentModel;
using ClosedXML.Excel;
using iTextSharp.text.pdf;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.NRW;
using ZALVOTRO.Tests.ASD;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.UntStat.Models;
using ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.Tests.UntStat;

/// <summary>
/// The UntStat statistic through <see cref="UntStatViewModel"/> and <see cref="UntStatBerichtViewModel"/>
/// as the page and the report window call them, on the sample plan for the week of 4 November 2024:
/// SCH is absent (sick) on Tuesday, his first lesson there is substituted in the same subject, the
/// second cancelled; on Friday a substitution has no reason; on Monday two lessons of 5a and one of
/// EF are held as planned (GPP002), the other planned lessons have no record.
/// </summary>
[Collection(PlanCollection.Name)]
public sealed class UntStatTests(PlanFixture fixture)
{
    private static readonly DateOnly s_woche = new(2024, 11, 4);

    /// <summary>Sets the UntStat mappings as the user would.</summary>
    private MappingService Map()
    {
        var mappings = fixture.Services.GetRequiredService<MappingService>();
        mappings.GetKlassenMappings().UpdateCollection(fixture.Plan.Klassen);
        foreach (var klasse in mappings.GetKlassenMappings())
        {
            klasse.IsIgnoredUntStat = false;
            klasse.KlassenStufe = klasse.Name switch
            {
                "5a" or "5b" => KlassenStufe.JG5,
                "EF" => KlassenStufe.EF,
                "Q1" => KlassenStufe.Q1,
                _ => null,
            };
        }
        foreach (var fach in mappings.GetFächerMappings())
        {
            fach.IsIgnoredUntStat = fach.Name == "VER";
            fach.UntStatFachgruppe = fach.Name switch
            {
                "M" => 1, "D" => 2, "E" => 3, "BI" or "PH" => 5, "EK" or "GE" => 6, "SP" => 9, _ => null,
            };
        }
        foreach (var grund in mappings.GetAbsenzgründeMappings())
            grund.UntStatName = grund.Key switch { "KR" => "C1", "FB" => "C2", "EX" => "B2.2", "UF" => "B2.8", _ => null };
        return mappings;
    }

    /// <summary>Opens the page as the navigation does, selects the week and waits for its result.</summary>
    private async Task<UntStatViewModel> OpenPageAsync()
    {
        var viewModel = fixture.Services.GetRequiredService<UntStatViewModel>();
        var berechnet = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        PropertyChangedEventHandler handler = (_, e) =>
        {
            if (e.PropertyName == nameof(UntStatViewModel.UntStatResult)
                && viewModel.UntStatResult?.Report is { Count: > 0 } report
                && report.All(i => i.Datum >= s_woche && i.Datum <= s_woche.AddDays(6)))
                berechnet.TrySetResult();
        };
        viewModel.PropertyChanged += handler;
        try
        {
            viewModel.OnNavigatedTo(null!);
            viewModel.KalenderwocheAuswahl = s_woche;
            await berechnet.Task.WaitAsync(TimeSpan.FromSeconds(30));
            // The calculation ends by selecting the first level with lessons.
            var stufe = viewModel.IsPrimarstufeEnabled ? SchulStufe.Primarstufe
                : viewModel.IsSekundarstufe1Enabled ? SchulStufe.Sekundarstufe1 : SchulStufe.Sekundarstufe2;
            Assert.True(SpinWait.SpinUntil(() => viewModel.UntStatStufe == stufe, TimeSpan.FromSeconds(30)));
        }
        finally
        {
            viewModel.PropertyChanged -= handler;
            viewModel.OnNavigatedFrom();
        }
        return viewModel;
    }

    [Fact]
    public async Task Week_counts_planned_held_substituted_and_cancelled_lessons()
    {
        Map();
        var viewModel = await OpenPageAsync();
        var result = viewModel.UntStatResult;

        // The active session lists the weeks of the school year.
        Assert.Contains(s_woche, viewModel.SessionContext.KalenderWochen);
        Assert.Equal(5, result.AnzahlSchultage);
        Assert.Equal(1, result.AnzahlAbsenzen);
        Assert.False(viewModel.IsPrimarstufeEnabled);
        Assert.Equal(SchulStufe.Sekundarstufe1, viewModel.UntStatStufe);
        var sekI = result.Data[(int)SchulStufe.Sekundarstufe1];
        // 5a/5b: Mon 4, Tue 3, Wed 4 (sport of 5a and 5b counts once), Thu 3, Fri 3.
        Assert.Equal(17, sekI.A[0].Value);
        Assert.Equal(2, sekI.B1[0].Value);
        // Sick (KR -> C1): Tuesday's first lesson substituted in its subject, the second cancelled.
        Assert.Equal(1, sekI.C[0].M11);
        Assert.Equal(1, sekI.C[0].Ausfall);
        Assert.Equal(2, sekI.C[^1].Summe);
        Assert.Equal(4, viewModel.Z.Single().BC);
        // The cancelled lesson is mathematics (group 1) in year 5.
        Assert.Equal(1, result.D2.Single(d => d.Jahrgangsstufe == "5+6")[0]);
        var sekII = result.Data[(int)SchulStufe.Sekundarstufe2];
        // EF physics 3 lessons; Q1 German 3 lessons valued "=3/2", half each.
        Assert.Equal(4.5, sekII.A[0].Value);
        Assert.Equal(1, sekII.B1[0].Value);
        var freitag = Assert.Single(result.Report, i => i.Vertretungsnummer == 4);
        Assert.Equal(ResultType.Warning, freitag.Severity);
        Assert.Equal("Vertretung ohne Grund!", freitag.GroupKey);
        Assert.Equal(1, result.WarningCount);
    }

    [Fact]
    public async Task Class_without_level_and_subject_without_group_give_problem_rows()
    {
        var mappings = Map();
        mappings.GetKlassenMappings().Single(m => m.Name == "5b").KlassenStufe = null;
        mappings.GetFächerMappings().Single(m => m.Name == "M").UntStatFachgruppe = null;

        var result = (await OpenPageAsync()).UntStatResult;

        // English (lesson 3) four times and biology (lesson 7) twice are 5b's alone.
        Assert.Equal(6, result.Report.Count(i => i.Problems.Any(p => p.Category == "Klasse ohne Stufe")));
        var ausfall = Assert.Single(result.Report, i => i.Vertretungsnummer == 2);
        Assert.Equal(ResultType.Error, ausfall.Severity);
        Assert.Equal("Fach ohne UntStat-Fachgruppe!", ausfall.GroupKey);
    }

    [Fact]
    public async Task Report_filters_and_its_Excel_export()
    {
        Map();
        var viewModel = await OpenPageAsync();
        var settings = fixture.Services.GetRequiredService<ISetting<UntStatSettings>>().Value!;

        // The page shows the report in place.
        EventHandler angezeigt = (_, _) => { };
        viewModel.BerichtRequested += angezeigt;
        viewModel.BerichtCommand.Execute(null);
        var bericht = viewModel.UntStatBericht;
        try
        {
            Assert.Equal(23, bericht.ItemsView!.Count);
            Assert.Equal(17, bericht.ProblemCount);
            Assert.Equal(1, bericht.WarningCount);
            // Three lessons were held as planned.
            bericht.HideGehaltenWieGeplant = true;
            Assert.Equal(20, bericht.ItemsView.Count);
            Assert.True(settings.Bericht_HideGehaltenWieGeplant);
        }
        finally
        {
            bericht.HideGehaltenWieGeplant = false;
        }

        viewModel.ProblemeCommand.Execute(null);
        viewModel.BerichtRequested -= angezeigt;
        var probleme = viewModel.UntStatBericht;
        Assert.True(probleme.NurProbleme);
        Assert.Equal(18, probleme.ItemsView!.Count);
        Assert.All(probleme.ItemsView, i => Assert.True(i.HasProblems));

        var datei = fixture.FileDialog.SavePath = Path.Combine(fixture.Directory, "bericht.xlsx");
        await probleme.ExportExcelCommand.ExecuteAsync(null);

        using var workbook = new XLWorkbook(datei);
        var sheet = workbook.Worksheets.First();
        Assert.Equal("Datum", sheet.Cell(1, 1).GetString());
        Assert.Equal("Text", sheet.Cell(1, 9).GetString());
        Assert.Equal(19, sheet.LastRowUsed()!.RowNumber());
        Assert.Contains(sheet.Column(9).CellsUsed(), c => c.GetString() == "Vertretung ohne Grund!");
    }

    [Fact]
    public async Task PDF_form_is_filled_for_the_selected_level()
    {
        Map();
        var viewModel = await OpenPageAsync();
        var datei = fixture.FileDialog.SavePath = Path.Combine(fixture.Directory, "UntStat_Detail_SekI_2024-11-04_2024-11-10.pdf");

        Assert.True(viewModel.ExportPdfCommand.CanExecute(null));
        await viewModel.ExportPdfCommand.ExecuteAsync(null);

        var reader = new PdfReader(datei);
        var fields = reader.AcroFields;
        Assert.Equal("166666", fields.GetField("Schule_Schulnummer"));
        Assert.Equal("Sekundarstufe I", fields.GetField("Schule_Schulstufe"));
        Assert.Equal("5", fields.GetField("Erhebung_Unterrichtstage"));
        Assert.Equal("17,00", fields.GetField("A_Summe"));
        Assert.Equal("2,00", fields.GetField("B1_Summe"));
        Assert.Equal("1,00", fields.GetField("C_G1_Vertretung"));
        Assert.Equal("1,00", fields.GetField("C_G1_ErsatzloserAusfall"));
        Assert.Equal("2,00", fields.GetField("C_Summen_Summen"));
        Assert.Equal("4,00", fields.GetField("Zsf_BplusC"));
        Assert.Equal("1,00", fields.GetField("D1_SekI_Mathematik_Jg5_6"));
        Assert.Equal("1,00", fields.GetField("D1_SekI_Summe_Summe"));
    }

    [Theory]
    [InlineData("2018.1")]
    [InlineData(null)]
    public void Module_is_disabled_without_an_active_plan_or_below_Untis_2019(string? version)
    {
        var viewModel = fixture.Services.GetRequiredService<UntStatViewModel>();
        var gemeldet = new List<string?>();
        PropertyChangedEventHandler handler = (_, e) => gemeldet.Add(e.PropertyName);
        viewModel.PropertyChanged += handler;
        try
        {
            Assert.True(viewModel.IsEnabled);
            if (version is null)
                fixture.Plan.Discard();
            else
                fixture.ImportPlan(dir => File.WriteAllText(Path.Combine(dir, "master.txt"),
                    File.ReadAllText(Path.Combine(dir, "master.txt")).Replace("Untis;2024.5;", $"Untis;{version};", StringComparison.Ordinal)));

            Assert.False(viewModel.IsEnabled);
            Assert.Contains(nameof(UntStatViewModel.IsEnabled), gemeldet);
        }
        finally
        {
            viewModel.PropertyChanged -= handler;
            fixture.ImportPlan();
        }
        Assert.True(viewModel.IsEnabled);
    }

    [Fact]
    public async Task Unknown_school_type_is_noticed()
    {
        try
        {
            fixture.ImportPlan(dir => File.WriteAllText(Path.Combine(dir, "master.xml"),
                File.ReadAllText(Path.Combine(dir, "master.xml")).Replace("<schooltype>GY</schooltype>", "<schooltype>XY</schooltype>", StringComparison.Ordinal)));
            Map();

            var result = (await OpenPageAsync()).UntStatResult;

            var notice = Assert.Single(result.Notices, n => n.Title == "Unbekannte Schulart (UntStat)");
            Assert.Equal("XY", notice.Message);
        }
        finally
        {
            fixture.ImportPlan();
        }
    }
}
