/*
 * List of periods with date lookups. FindOrDefault scans from the last entry back, so when periods
 * overlap the one added later wins; Find, TryFind and Exists build on it. FindNearest falls back
 * to the period whose start or end is the fewest days away, and on a tie it prefers the one that
 * starts later. GetUncoveredDates yields every day of a range that no period contains.
 */
using ZALVOTRO.Core;

namespace ZALVOTRO.School.Untis.Collections;

public class PeriodenCollection
    : List<Periode>
{
    public bool Exists(DateOnly date) => FindOrDefault(date) is not null;

    public Periode? FindOrDefault(DateOnly date)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            var periode = this[i];
            if (periode.Date.Contains(date))
                return periode;
        }
        return null;
    }
    public Periode? FindNearest(DateOnly date)
    {
        var periode = FindOrDefault(date);
        if (periode is not null)
            return periode;

        Periode? nearest = null;
        var diff = int.MaxValue;
        var dateDayNumber = date.DayNumber;
        foreach (var item in this)
        {
            // Example: with date day 100, a period spanning days 110–120 gives 10 and one spanning
            // 80–95 gives 5, so the earlier period is nearer.
            var dayDiff = dateDayNumber < item.Date.Start.DayNumber
                ? item.Date.Start.DayNumber - dateDayNumber
                : dateDayNumber - item.Date.End.DayNumber;
            if (dayDiff < diff || (dayDiff == diff && nearest is not null && item.Date.Start > nearest.Date.Start))
            {
                nearest = item;
                diff = dayDiff;
            }
        }
        return nearest;
    }
    public IEnumerable<DateOnly> GetUncoveredDates(Range<DateOnly> range)
    {
        for (DateOnly date = range.Start; date <= range.End; date = date.AddDays(1))
            if (FindOrDefault(date) is null)
                yield return date;
    }
    public bool TryFind(DateOnly date, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Periode? periode)
    {
        periode = FindOrDefault(date);
        return periode is not null;
    }

    public Periode Find(DateOnly date) => FindOrDefault(date) ?? throw new InvalidOperationException($"Für das Datum {date:d} konnte keine gültige Periode gefunden werden.");
}
