using System.Globalization;
using System.Text;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Core;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Services;
using ZALVOTRO.UntisTool;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Messages;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using ZALVOTRO.UntisTool.Modul.LBV.ViewModels;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.Tests.LBV;

[CollectionDefinition(Name)]
public sealed class LBVCollection : ICollectionFixture<LBVFixture>
{
    public const string Name = "LBV";
}

/// <summary>
/// The program's host (ZALVOTRO.UntisTool <see cref="App"/>) with the UI doubles, the sample plan imported and,
/// for four of its teachers, master data and substitutions (GPU014) added.
/// </summary>
public sealed class LBVFixture : IDisposable
{
    public Host.MessageBoxDouble MessageBox => TestHost.MessageBox;
    public Host.FileDialogDouble FileDialog => TestHost.FileDialog;
    public Host.ViewDialogDouble ViewDialog => TestHost.ViewDialog;

    public App App { get; }
    public IServiceProvider Services => App.ServiceProvider;
    public Stundenplan Plan { get; }
    public LBVSettings Settings { get; }
    public string Directory { get; } = System.IO.Directory.CreateTempSubdirectory("lbv").FullName;

    /// <summary>The month with the added records; the next month lies in the school year too.</summary>
    public MonthYear Monat { get; }

    /// <summary>Full-time, five substitutions and one cancellation: 4 billable lessons.</summary>
    public Lehrer Vollzeit { get; }
    /// <summary>One substitution, three cancellations: nothing billable.</summary>
    public Lehrer Entfälle { get; }
    /// <summary>Five substitutions but neither birthday nor personnel number.</summary>
    public Lehrer OhneDaten { get; }
    /// <summary>
    /// The teacher the others cover for; has a supervision (Betreuung) and a release (Freisetzung)
    /// with unequal values in <see cref="Monat"/> and three substitutions, exactly the limit, two
    /// months later.
    /// </summary>
    public Lehrer Vertretener { get; }

    public LBVFixture()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        TestFiles.UseNoOpProgram(Directory, "xdg-open");

        // The one host of the test process (settings store and Ioc.Default are process-wide).
        App = TestHost.App;

        Settings = Services.GetRequiredService<ISetting<LBVSettings>>().Value!;
        Settings.ExportDirectory = Path.Combine(Directory, "Export");
        Settings.WochenStundenSoll = 25.5;

        Plan = Services.GetRequiredService<Stundenplan>();
        TestFiles.Import(Plan);

        var lehrer = Plan.Lehrer.Where(l => l.Name != "?").OrderBy(l => l.Name, StringComparer.Ordinal).Take(4).ToList();
        (Vollzeit, Entfälle, OhneDaten, Vertretener) = (lehrer[0], lehrer[1], lehrer[2], lehrer[3]);
        SetStammdaten(Vollzeit, "Albers", "Anna", "albers@schule.de");
        SetStammdaten(Entfälle, "Brandt", "Bernd", "brandt@schule.de");
        SetStammdaten(OhneDaten, "Conrad", "Clara", null, ohneGeburtstagUndNummer: true);
        SetStammdaten(Vertretener, "Dietz", "Dora", null);

        // The first month of the school year with enough school days and no records of the
        // sample plan for these teachers.
        var schuljahr = Plan.Schuljahr;
        Monat = new Range<MonthYear>((MonthYear)schuljahr.Start, (MonthYear)schuljahr.End).Months()
            .First(m => m + 2 <= (MonthYear)schuljahr.End && Schultage(m).Count >= 8 && Schultage(m + 2).Count >= 3
                && !Plan.Vertretungen.Any(v => (MonthYear)v.Position.Date == m || (MonthYear)v.Position.Date == m + 2));
        AddVertretungen();
    }

    /// <summary>Weekdays of the month that lie in a period of the plan.</summary>
    public List<DateOnly> Schultage(MonthYear monat) =>
        [.. ((Range<DateOnly>)monat).Days().Where(d => d.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday)
            && Plan.Perioden.FindOrDefault(d) is not null)];

    private void SetStammdaten(Lehrer lehrer, string nachname, string vorname, string? email, bool ohneGeburtstagUndNummer = false)
    {
        foreach (var periode in Plan.Perioden)
        {
            lehrer.IsActive[periode] = true;
            lehrer.Nachname[periode] = nachname;
            lehrer.Vorname[periode] = vorname;
            lehrer.EMail[periode] = email ?? string.Empty;
            lehrer.Geburtstag[periode] = ohneGeburtstagUndNummer ? null : new DateOnly(1980, 5, 1);
            lehrer.Personalnummer[periode] = ohneGeburtstagUndNummer ? string.Empty : "1234567";
            // Beamter auf Lebenszeit, full weekly hours, pay key 4, no status 'b'.
            lehrer.Statistikkennzeichen[periode] = (Statistikkennzeichen)"L";
            lehrer.WochenSoll[periode] = 25.5;
            lehrer.Stundensatz[periode] = 4;
            lehrer.Status[periode] = string.Empty;
        }
    }

    private void AddVertretungen()
    {
        var tage = Schultage(Monat);
        var zeilen = new List<string>();
        var nummer = 900000;
        // GPU014: 0 number, 1 date, 2 hour, 5 replaced teacher, 6 teacher, 17 kind bits, 19 kind
        // letter, 22 value, 23 lesson value.
        void Zeile(DateOnly datum, int stunde, Lehrer? statt, Lehrer? lehrer, int bits, string art, string wert = "1", string wertUnterricht = "1")
        {
            var cells = new string[24];
            Array.Fill(cells, string.Empty);
            cells[0] = (++nummer).ToString(CultureInfo.InvariantCulture);
            cells[1] = datum.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            cells[2] = stunde.ToString(CultureInfo.InvariantCulture);
            cells[4] = "0";
            cells[5] = statt?.Name ?? string.Empty;
            cells[6] = lehrer?.Name ?? string.Empty;
            cells[17] = bits.ToString(CultureInfo.InvariantCulture);
            cells[19] = art;
            cells[22] = wert;
            cells[23] = wertUnterricht;
            zeilen.Add(string.Join(';', cells));
        }

        for (var i = 0; i < 5; i++)
        {
            Zeile(tage[i], 11, Vertretener, Vollzeit, 0, "");
            Zeile(tage[i], 13, Vertretener, OhneDaten, 0, "");
        }
        Zeile(tage[5], 1, Vollzeit, null, 1, "C");

        Zeile(tage[0], 12, Vertretener, Entfälle, 0, "");
        for (var i = 1; i <= 3; i++)
            Zeile(tage[i], 1, Entfälle, null, 1, "C");

        Zeile(tage[0], 14, Vollzeit, Vertretener, 2, "S");
        Zeile(tage[1], 2, Vertretener, null, 16, "L", wert: "1", wertUnterricht: "2");

        var späterTage = Schultage(Monat + 2);
        for (var i = 0; i < 3; i++)
            Zeile(späterTage[i], 15, Entfälle, Vertretener, 0, "");

        var datei = Path.Combine(Directory, "GPU014.TXT");
        File.WriteAllLines(datei, zeilen, Encoding.UTF8);
        Plan.UpdateGPU014(datei, Encoding.UTF8);
    }

    /// <summary>
    /// Opens the LBV page as the navigation does and waits until its teachers are loaded, with
    /// the given month selected.
    /// </summary>
    public async Task<LBVViewModel> OpenPageAsync(int anzahlMonate = 1)
    {
        var viewModel = Services.GetRequiredService<LBVViewModel>();
        // The page's month columns are rebuilt last, once the teachers are loaded.
        var geladen = new TaskCompletionSource();
        var empfänger = new object();
        WeakReferenceMessenger.Default.Register<object, RebuildColumnsMessage>(empfänger, (_, _) => geladen.TrySetResult());
        try
        {
            viewModel.OnNavigatedTo(null);
            await geladen.Task.WaitAsync(TimeSpan.FromSeconds(60));
        }
        finally
        {
            WeakReferenceMessenger.Default.Unregister<RebuildColumnsMessage>(empfänger);
        }

        viewModel.SessionContext.StartMonat = Monat;
        viewModel.SessionContext.AnzahlMonate = anzahlMonate;
        return viewModel;
    }

    public static LBVLehrer Get(LBVViewModel viewModel, Lehrer lehrer) =>
        viewModel.LehrerCollection.Single(l => l.Lehrer == lehrer);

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
