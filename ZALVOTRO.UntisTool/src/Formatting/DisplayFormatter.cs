/*
 * Formats and parses two German display strings: month counts such as "3 Monate" and calendar
 * weeks written as "KW n (start bis end)". Each parser reads back only the leading part its regex
 * finds. ParseCalendarWeek therefore returns the Monday of the week, not the date that was
 * formatted. Without a provider, every method uses the current culture.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace ZALVOTRO.UntisTool.Formatting;

public static partial class DisplayFormatter
{
    [GeneratedRegex(@"^-?\d+")]
    private static partial Regex NumberRegex();

    public static string MonthCount(int count, IFormatProvider? provider = null)
    {
        var providerInUse = provider ?? CultureInfo.CurrentCulture;
        // Only exactly 1 takes the singular; 0, 2 or -1 give "0 Monate", "2 Monate" and "-1
        // Monate".
        var e = count == 1
            ? ""
            : "e";

        return count.ToString(providerInUse) + " Monat" + e;
    }

    public static int? ParseMonthCount(string? text, IFormatProvider? provider = null)
    {
        var match = NumberRegex().Match(text?.Trim() ?? string.Empty);
        if (!match.Success)
            return null;

        var providerInUse = provider ?? CultureInfo.CurrentCulture;
        // A number too large for int fails TryParse and gives null, just as null or blank text
        // does.
        if (!int.TryParse(match.Value, NumberStyles.Integer, providerInUse, out var count))
            return null;

        return count;
    }

    [GeneratedRegex(@"\((?<date>\d{2}\.\d{2}\.\d{4})")]
    private static partial Regex CalendarWeekRegex();

    public static string CalendarWeek(DateOnly date, IFormatProvider? provider = null)
    {
        provider ??= CultureInfo.CurrentCulture;
        // DayOfWeek counts Sunday as 0, so subtracting 1 gives the days since Monday. Sunday's -1
        // wraps to 6. Wednesday (3) gives 2, so start lands two days earlier.
        var dif = (int)date.DayOfWeek - 1;
        if (dif < 0)
            dif += 7;

        var start = date.AddDays(-dif);
        var end = start.AddDays(6);

        var cw = ISOWeek.GetWeekOfYear(date.ToDateTime(TimeOnly.MinValue));

        return $"KW {cw} ({start.ToString(provider)} bis {end.ToString(provider)})";
    }

    public static DateOnly? ParseCalendarWeek(string? text, IFormatProvider? provider = null)
    {
        // A date is found only as two digits, dot, two digits, dot, four digits after "(", so the
        // provider's short date must have that shape.
        var match = CalendarWeekRegex().Match(text ?? string.Empty);
        if (!match.Success)
            return null;

        if (!DateOnly.TryParse(match.Groups["date"].Value, provider ?? CultureInfo.CurrentCulture,
                DateTimeStyles.None, out var date))
            return null;

        return date;
    }
}
