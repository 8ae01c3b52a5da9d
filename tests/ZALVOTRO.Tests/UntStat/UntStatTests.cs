using System.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.School.NRW;
using ZALVOTRO.Tests.ASD;
using ZALVOTRO.UntisTool.Modul.UntStat.Models;
using ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.Tests.UntStat;

/// <summary>
/// The UntStat statistic through <see cref="UntStatViewModel"/> and <see cref="UntStatBerichtViewModel"/>
/// as the page and the report window call them, on the sample plan for the week of 4 November 2024:
/// a substitution and a cancellation for SCH (absent, sick) on Tuesday, a substitution without
/// reason on Friday, two lessons held as planned on Monday.
/// </summary>
[Collection(HostCollection.Name)]
public sealed class UntStatTests(HostFixture fixture)
{
    private static readonly DateOnly s_woche = new(2024, 11, 4);

    private void Map()
    {
        var mappings = fixture.Services.GetRequiredService<MappingService>();
        mappings.GetKlassenMappings().UpdateCollection(fixture.Plan.Klassen);
        mappings.GetFächerMappings().UpdateCollection(fixture.Plan.Fächer);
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
    }

    /// <summary>Opens the page as the navigation does and waits for the calculation of the week.</summary>
    private async Task<UntStatViewModel> OpenPageAsync()
    {
        Map();
        var viewModel = fixture.Services.GetRequiredService<UntStatViewModel>();
        var berechnet = new TaskCompletionSource();
        PropertyChangedEventHandler handler = (_, e) =>
        {
            if (e.PropertyName == nameof(UntStatViewModel.UntStatResult) && viewModel.UntStatResult?.Report.FirstOrDefault()?.Datum >= s_woche)
                berechnet.TrySetResult();
        };
        viewModel.PropertyChanged += handler;
        try
        {
            viewModel.OnNavigatedTo(null!);
            viewModel.KalenderwocheAuswahl = s_woche;
            await berechnet.Task.WaitAsync(TimeSpan.FromSeconds(30));
        }
        finally
        {
            viewModel.PropertyChanged -= handler;
            viewModel.OnNavigatedFrom();
        }
        return viewModel;
    }

    [Fact]
    public async Task Woche()
    {
        var viewModel = await OpenPageAsync();
        var result = viewModel.UntStatResult;
        foreach (var i in result.Report) Console.WriteLine($"{i.Datum} {i.Position.Hour} U{i.Number} {i.Klassen} {i.Fach} {i.Lehrer} V{i.Vertretungsnummer} {i.Stufe} {i.SWert} | {i.Text} | {i.GroupKey} | {i.Hinweis}");
        foreach (var n in result.Notices) Console.WriteLine(n);
        for (int s = 0; s < 3; s++)
        {
            var d = result.Data[s];
            Console.WriteLine($"Stufe {s}: A {d.A[0].Value} A2 {d.A[1].Value} B1 {d.B1[0].Value} B2 {string.Join(",", d.B2.Select(b => b.Value))}");
            foreach (var c in d.C) Console.WriteLine($"  C {c.Caption}: M11 {c.M11} M12 {c.M12} Ausfall {c.Ausfall} EVA {c.EVA} Summe {c.Summe}");
        }
        Console.WriteLine($"Schultage {result.AnzahlSchultage} Absenzen {result.AnzahlAbsenzen}");
        foreach (var d in result.D2) Console.WriteLine($"D2 {d.Jahrgangsstufe}: {string.Join(",", d.Data)}");
    }
}
