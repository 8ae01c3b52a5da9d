/*
 * Drives the data browser's commands on the shared sample plan and checks each window a command
 * opens against the plan itself. Commands come from a freshly resolved view model, and the window
 * they show is taken as the last entry of host.Windows.Shown. Its items are then compared with the
 * matching plan collection, in plan order for the master lists and sorted where order is not the
 * point. The GPU export tests write a file through the file dialog double and read it back into a
 * fresh Stundenplan for comparison with the host plan.
 */
using System.Collections;
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.Tests.SchILD;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

namespace ZALVOTRO.Tests.UntisBrowser;

/// <summary>
/// The Untis data browser's commands on the sample plan, as its page calls them; the windows are
/// opened through <see cref="WindowDouble"/>, which takes their view models from the host.
/// </summary>
[Collection(PlanCollection.Name)]
public sealed class UntisBrowserTests(PlanFixture host)
{
    /// <summary>
    /// Resolved on each use, so every access reads the view model from the host's container.
    /// </summary>
    private UntisViewModel ViewModel => host.Services.GetRequiredService<UntisViewModel>();
    /// <summary>
    /// Active period of the shared plan; the null-forgiving operator assumes the imported sample
    /// has one.
    /// </summary>
    private Periode Periode => host.Plan.Periode!;

    /// <summary>
    /// The last window opened is checked for type T and returned cast, so a different window fails
    /// the test right here.
    /// </summary>
    private T Shown<T>() => Assert.IsType<T>(host.Windows.Shown[^1]);

    [Theory]
    [InlineData("Klassen")]
    [InlineData("Lehrer")]
    [InlineData("Räume")]
    [InlineData("Fächer")]
    [InlineData("Studenten")]
    public void Stammdaten_ListThePlansElements(string liste)
    {
        (Action befehl, IEnumerable<string> namen) = liste switch
        {
            "Klassen" => ((Action)(() => ViewModel.KlassenStammdatenCommand.Execute(null)), host.Plan.Klassen.Select(k => k.Name)),
            "Lehrer" => (() => ViewModel.LehrerStammdatenCommand.Execute(null), host.Plan.Lehrer.Select(l => l.Name)),
            "Räume" => (() => ViewModel.RaeumeStammdatenCommand.Execute(null), host.Plan.Räume.Select(r => r.Name)),
            "Fächer" => (() => ViewModel.FaecherStammdatenCommand.Execute(null), host.Plan.Fächer.Select(f => f.Name)),
            _ => (() => ViewModel.StudentenCommand.Execute(null), host.Plan.Studenten.Select(s => s.Name)),
        };
        befehl();

        var fenster = Shown<UntisDataViewModel>();
        var zeilen = fenster.ItemsSource.Cast<object>().ToList();
        // Teacher rows are compared by Kurzname against the plan's Lehrer.Name, all other rows by
        // Name, in plan order.
        Assert.Equal(namen, zeilen.Select(zeile => zeile switch
        {
            KlasseViewModel klasse => klasse.Name,
            LehrerViewModel lehrer => lehrer.Kurzname,
            RaumViewModel raum => raum.Name,
            FachViewModel fach => fach.Name,
            _ => Assert.IsType<StudentViewModel>(zeile).Name,
        }));
        // The first row must be preselected.
        Assert.Same(zeilen[0], fenster.SelectedItem);
    }

    [Fact]
    public void KlassenStammdaten_ShowTheClassForTheActivePeriod()
    {
        ViewModel.KlassenStammdatenCommand.Execute(null);

        var klasse = Shown<UntisDataViewModel>().ItemsSource.Cast<KlasseViewModel>().Single(k => k.Name == "5a");
        Assert.Equal("Klasse 5a", klasse.Langname);
        Assert.Equal("R101", klasse.Raum);
        // Every lesson row of the active period that includes class 5a, taken from the model
        // directly.
        var zeilen = Periode.Unterrichte.SelectMany(u => u.Rows).Where(z => z.Klassen.Any(k => k.Name == "5a")).ToList();
        Assert.NotEmpty(zeilen);
        // Sorting both number lists makes the check order-free while still counting duplicates, so
        // a lesson with two rows for 5a must appear twice.
        Assert.Equal(zeilen.Select(z => z.Unterricht.Number).Order(), klasse.Unterrichtszeilen.Select(z => z.Nummer).Order());
    }

    [Fact]
    public void Listen_ListThePlansEntries()
    {
        ViewModel.FerienCommand.Execute(null);
        Assert.Equal(host.Plan.Ferien.Select(f => f.Name), Shown<UntisCustomViewModel<FerienViewModel>>().ItemsSource.Select(f => f.Name));

        ViewModel.VertretungenCommand.Execute(null);
        Assert.Equal(host.Plan.Vertretungen.Count, Shown<UntisCustomViewModel<VertretungViewModel>>().ItemsSource.Count());

        ViewModel.PeriodenCommand.Execute(null);
        var perioden = Shown<UntisCustomViewModel<PeriodeViewModel>>();
        Assert.Equal("Perioden", perioden.Title);
        Assert.Equal(host.Plan.Perioden.Count, perioden.ItemsSource.Count());
        // The periods list closes when the plan changes.
        Assert.True(perioden.ClosesOnPlanChange);

        // The NRW holidays of the lookup file need no plan.
        ViewModel.FerienNRWCommand.Execute(null);
        Assert.False(Shown<UntisCustomViewModel<FerienViewModel>>().ClosesOnPlanChange);
    }

    [Fact]
    public void Unterricht_PerTeacher_AndAll()
    {
        ViewModel.LehrerUnterrichtCommand.Execute(null);
        var jeLehrer = Shown<UntisUnterrichteViewModel>();
        Assert.Equal(host.Plan.Lehrer.Select(l => l.Name), jeLehrer.ItemsSource.Select(e => e.Name));
        // MÜL's rows are counted over the active period and must match the rows of that teacher's
        // entry.
        var müller = jeLehrer.ItemsSource.Single(e => e.Name == "MÜL");
        Assert.Equal(
            Periode.Unterrichte.SelectMany(u => u.Rows).Count(z => z.Lehrer?.Name == "MÜL"),
            müller.Unterrichtszeilen.Count());
        Assert.Same(jeLehrer.ItemsSource.First(), jeLehrer.SelectedElement);

        ViewModel.UnterrichtAlleCommand.Execute(null);
        // The all-lessons command shows a single entry holding every row of the active period.
        var alle = Assert.Single(Shown<UntisUnterrichteViewModel>().ItemsSource);
        Assert.Equal(Periode.Unterrichte.SelectMany(u => u.Rows).Count(), alle.Unterrichtszeilen.Count());
    }

    [Fact]
    public void Zeitraster_ShowsTheTimeGridAsATable()
    {
        ViewModel.ZeitrasterCommand.Execute(null);

        var fenster = Shown<ZeitrasterFensterViewModel>();
        Assert.Equal(host.Plan.Zeitraster.Select(z => z.Name), fenster.Zeitraster.Select(z => z.Name));
        var raster = Assert.IsType<ZeitrasterViewModel>(fenster.SelectedZeitraster);
        // The selected grid is looked up by name in the plan to get the model it was built from.
        var modell = host.Plan.Zeitraster[raster.Name];
        // Days may be null and hours may be empty, so the first defined day and its first
        // non-empty hour give the cell to check.
        var tag = modell.Tage.First(t => t is not null)!;
        var stunde = tag.Stunden.First(s => s.Type != ZeitrasterStundenType.Empty);
        var zeile = raster.Tage.First();
        Assert.Equal(tag.Name, zeile["Name"]);
        // A row is keyed by "Name" and by S plus the hour's index within the day; the cell shows
        // start and end as HH:mm in the current culture.
        Assert.Equal(
            $"{stunde.Time.Start.ToString("HH:mm", CultureInfo.CurrentCulture)} - {stunde.Time.End.ToString("HH:mm", CultureInfo.CurrentCulture)}",
            zeile[$"S{tag.Stunden.IndexOf(stunde)}"]);
        // A property grid asks for the browsable columns; none of them carries a Browsable attribute.
        Assert.Equal(raster.MaximaleStundenJeTag + 1,
            System.ComponentModel.TypeDescriptor.GetProperties(zeile, [System.ComponentModel.BrowsableAttribute.Yes]).Count);
    }

    [Theory]
    [InlineData("GPU002")]
    [InlineData("GPU005")]
    [InlineData("GPU010")]
    [InlineData("GPU012")]
    [InlineData("GPU015")]
    [InlineData("GPU018")]
    public async Task ExportGPU_WritesTheFile_ThatReadsBack(string gpu)
    {
        // Each case writes into its own new subfolder, so the cases do not share a file.
        var path = Path.Combine(Directory.CreateDirectory(Path.Combine(host.Directory, Guid.NewGuid().ToString("N"))).FullName, gpu + ".TXT");
        host.FileDialog.SavePath = path;
        // CanExecute takes the list name as its parameter.
        Assert.True(ViewModel.ExportGPUCommand.CanExecute(gpu));
        await ViewModel.ExportGPUCommand.ExecuteAsync(gpu);

        var settings = host.Services.GetRequiredService<ISetting<CSVFileSettings>>().Value!;
        // A fresh plan with one active period receives the import, so period-indexed values such
        // as Langname[periode] have a period to land in and nothing mixes with the host plan.
        var plan = new Stundenplan();
        var periode = new Periode(plan, "P");
        plan.Perioden.Add(periode);
        plan.Periode = periode;
        (IEnumerable erwartet, IEnumerable gelesen) = gpu switch
        {
            "GPU002" => Read(() => periode.Unterrichte.ImportGPU(path, settings), Periode.Unterrichte.Select(u => u.Number), () => periode.Unterrichte.Select(u => u.Number)),
            "GPU005" => Read(() => plan.Räume.ImportGPU(path, settings), host.Plan.Räume.Select(r => (r.Name, r.Langname[Periode], r.Kennzeichen[Periode], r.Kapazität[Periode])), () => plan.Räume.Select(r => (r.Name, r.Langname[periode], r.Kennzeichen[periode], r.Kapazität[periode]))),
            "GPU010" => Read(() => plan.Studenten.ImportGPU(path, settings), host.Plan.Studenten.Where(s => s.Name is not null).Select(s => (s.Name, (string)s.Statistikkennzeichen)), () => plan.Studenten.Select(s => (s.Name, (string)s.Statistikkennzeichen))),
            "GPU012" => Read(() => plan.Absenzgründe.ImportGPU(path, settings), host.Plan.Absenzgründe.Select(a => a.Name), () => plan.Absenzgründe.Select(a => a.Name)),
            "GPU015" => Read(() => plan.ImportGPU015(path, settings),
                host.Plan.Studenten.SelectMany(s => s.Kurswahlen[Periode].Select(k => (s.Name, k.Fach?.Name))),
                () => plan.Studenten.SelectMany(s => s.Kurswahlen[periode].Select(k => (s.Name, k.Fach?.Name)))),
            _ => Read(() => plan.Ferien.ImportGPU(path, settings), host.Plan.Ferien.Select(f => (f.Name, f.Date)), () => plan.Ferien.Select(f => (f.Name, f.Date))),
        };
        // NotEmpty keeps two empty lists from passing the comparison.
        Assert.NotEmpty(erwartet);
        // Both sides are sorted as objects, which compares tuples element by element, so the
        // file's row order does not matter.
        Assert.Equal(erwartet.Cast<object>().Order(), gelesen.Cast<object>().Order());
    }

    /// <summary>
    /// Runs the import before evaluating gelesen and materializes both sides with ToList, so the
    /// lazy read-back query sees the imported data; T lets each switch arm pass differently typed
    /// pairs back as plain IEnumerable.
    /// </summary>
    private static (IEnumerable, IEnumerable) Read<T>(Action import, IEnumerable<T> erwartet, Func<IEnumerable<T>> gelesen)
    {
        import();
        return (erwartet.ToList(), gelesen().ToList());
    }

    [Fact]
    public async Task ExportGPU_UnknownList_ThrowsBeforeTheDialog()
    {
        // No save path is set; GPU014 makes the command throw InvalidOperationException, and
        // CanExecute is false without a list name.
        host.FileDialog.SavePath = null;
        await Assert.ThrowsAsync<InvalidOperationException>(() => ViewModel.ExportGPUCommand.ExecuteAsync("GPU014"));
        Assert.False(ViewModel.ExportGPUCommand.CanExecute(null));
    }

    [Fact]
    public void OpenUntis_WithoutTheProgram_Warns()
    {
        var untis = host.Services.GetRequiredService<ISetting<UntisSettings>>().Value!;
        var program = untis.Program;
        // A path inside a missing folder, so the program cannot be found.
        untis.Program = Path.Combine(host.Directory, "fehlt", "Untis.exe");
        try
        {
            ViewModel.OpenUntisCommand.Execute(null);
        }
        finally
        {
            // The original program path is restored even if the command throws.
            untis.Program = program;
        }

        // The warning goes to the message box double, and only its start is checked.
        Assert.StartsWith("Untis Programm nicht gefunden!", host.MessageBox.Warnings[^1], StringComparison.Ordinal);
    }
}
