using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Core;

namespace ZALVOTRO.UntisTool.Modul.SchILD.ViewModels;

public sealed partial class JahrQuartalViewModel : ObservableObject
{
    [ObservableProperty]
    public partial string Jahr
    {
        get;
        set;
    }

    public string[] JahrSource { get; }

    [ObservableProperty]
    public partial int Quartal
    {
        get;
        set;
    }

    public int[] QuartalSource { get; } = [1, 2, 3, 4];

    /// <summary>
    /// Offers the previous and the current school year and preselects the current one.
    /// </summary>
    public JahrQuartalViewModel(Range<DateOnly>? schuljahr = null)
    {
        Schuljahr = schuljahr;
        var now = DateOnly.FromDateTime(DateTime.Today);
        // Default: SJ-Anfang 1.8. des aktuellen Jahres; ist now vor 1.8., des lfd. SJs.
        var start = schuljahr?.Start
            ?? new DateOnly(now.Month >= 8 ? now.Year : now.Year - 1, 8, 1);

        // SchILD-NRW's "Jahr" column takes the start year of the school year, e.g. "2024".
        JahrSource = [Format(start.Year - 1), Format(start.Year)];
        Jahr = JahrSource.Last();

        // Counts months since the start of the year, three per quarter, e.g. start 1 Aug 2024 and
        // February 2025 give (12+2-8)/3+1 = 3. Without a range, or when today falls outside it,
        // quarter 4 is chosen.
        Quartal = schuljahr?.Contains(now) == true
            ? Math.Clamp(((now.Year - start.Year) * 12 + now.Month - start.Month) / 3 + 1, 1, 4)
            : QuartalSource.Last();
    }

    /// <summary>
    /// Das Schuljahr, aus dem die Vorgaben abgeleitet werden.
    /// </summary>
    public Range<DateOnly>? Schuljahr { get; }

    private static string Format(int startJahr)
        => startJahr.ToString(CultureInfo.InvariantCulture);
}
