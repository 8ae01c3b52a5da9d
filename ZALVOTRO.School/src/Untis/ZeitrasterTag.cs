using System.Collections.ObjectModel;

using ZALVOTRO.Core;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Zeitraster, wo ein Tag die verschiedenen Stundenabschnitte definiert.
/// Kann auch Pausen, Unterrichtsende usw. definieren.
/// </summary>
public class ZeitrasterTag
{
    /// <summary>
    /// Wochentag in einer Datumsrepräsentation.
    /// </summary>
    public DayOfWeek DayOfWeek { get; set; }

    public void Import(ReadOnlySpan<string> cells)
    {
        // Cell 1 holds the day name, cells from 2 on hold the periods.
        if (cells.Length < 2)
        {
            throw new ArgumentException("Mindestens 2 Elemente erforderlich!", nameof(cells));
        }

        Name = cells[1];
        // An unknown day name falls back to Monday and so can overwrite Monday in the Zeitraster.
        DayOfWeek = Name.ToUpperInvariant() switch
        {
            "MO" => DayOfWeek.Monday,
            "DI" => DayOfWeek.Tuesday,
            "MI" => DayOfWeek.Wednesday,
            "DO" => DayOfWeek.Thursday,
            "FR" => DayOfWeek.Friday,
            "SA" => DayOfWeek.Saturday,
            "SO" => DayOfWeek.Sunday,
            _ => DayOfWeek.Monday,
        };

        // Every cell adds one period, so positions stay aligned with the period index even for
        // blank cells.
        for (var i = 2; i <= cells.Length - 1; i++)
        {
            var item = new ZeitrasterStunde();
            var cell = cells[i].AsSpan();
            var seperation = cell.IndexOf('-');
            // Expects "start-end", e.g. "08:00-08:45"; a missing dash, a dash at position 0 or an
            // unparsable time yields an Empty period with no time.
            if (seperation > 0 && TimeOnly.TryParse(cell[0..seperation], out var startTime) && TimeOnly.TryParse(cell[(seperation + 1)..], out var endTime))
            {
                item.Time = new Range<TimeOnly>(startTime, endTime);
                item.Type = ZeitrasterStundenType.AM;
            }
            else
            {
                item.Type = ZeitrasterStundenType.Empty;
            }

            Stunden.Add(item);
        }
    }

    /// <summary>
    /// Name des Zeitrasters, z. B. der Wochentag.
    /// </summary>
    public string Name { get; set; } = "";

    /// <summary>
    /// Liste aller Stunden am jeweiligen Tag.
    /// </summary>
    public Collection<ZeitrasterStunde> Stunden { get; } = [];
}
