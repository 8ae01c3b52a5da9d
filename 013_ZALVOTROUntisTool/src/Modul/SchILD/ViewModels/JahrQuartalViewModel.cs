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
        var now = DateOnly.FromDateTime(DateTime.Today);
        // Default: SJ-Anfang 1.8. des aktuellen Jahres; ist now vor 1.8., des lfd. SJs.
        var start = schuljahr?.Start
            ?? new DateOnly(now.Month >= 8 ? now.Year : now.Year - 1, 8, 1);

        // Year labels use the start year plus the two-digit next year, e.g. 2024 gives "2024/25".
        JahrSource = [Format(start.Year - 1), Format(start.Year)];
        Jahr = JahrSource.Last();

        // Counts months since the start of the year, three per quarter, e.g. start 1 Aug 2024 and
        // February 2025 give (12+2-8)/3+1 = 3. Without a range, or when today falls outside it,
        // quarter 4 is chosen.
        Quartal = schuljahr?.Contains(now) == true
            ? Math.Clamp(((now.Year - start.Year) * 12 + now.Month - start.Month) / 3 + 1, 1, 4)
            : QuartalSource.Last();
    }

    private static string Format(int startJahr)
        => string.Create(CultureInfo.InvariantCulture, $"{startJahr}/{(startJahr + 1) % 100:00}");
}
