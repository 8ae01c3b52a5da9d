using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;

using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace ZALVOTRO.School.Untis;

[Table(FileName)]
[DebuggerDisplay("{Name} ({Langname})")]
public class UnterrichtsGruppe(Stundenplan plan, string name) : NamedGlobalUntisElement(plan, name), ISchedulePattern
{
    public const string FileName = "GPU022.TXT";
    string _bitStream = string.Empty;

    #region Public properties

    /// <summary>
    /// Ermittelt oder legt den Langnamen fest.
    /// </summary>
    public string Langname { get; set; } = string.Empty;
    /// <summary>
    /// Ermittelt oder legt die Kennzeichen als verkettete Buchstaben fest.
    /// </summary>
    public string Kennzeichen { get; set; } = string.Empty;

    public bool IsIgnored => CustomPlanElement.HasFlag(this.Kennzeichen, 'i');

    public bool IsFixed => CustomPlanElement.HasFlag(this.Kennzeichen, 'X');

    public bool IsMarked => CustomPlanElement.HasFlag(this.Kennzeichen, 'm');
    /// <summary>
    /// Ermittelt oder legt die Gültigkeit fest.
    /// </summary>
    public Range<DateOnly> Date { get; set; }
    /// <summary>
    /// Ermittelt oder legt den Faktor der Schulstunden bezogen auf die Werteinheit fest.
    /// </summary>
    /// <remarks>Bei Doppelstunden beträgt der Faktor 2. Die Angabe ist nur sinnvoll mit einem Dezimalpunkt (.)</remarks>
    public double Faktor { get; set; }

    #endregion Public properties

    /// <summary>
    /// Without a day stream only the validity range counts. With a stream, each character stands
    /// for one day counted from the start of the school year; for example, with the year starting
    /// on 1 September, 3 September reads index 2. Days before the start or past the stream's end
    /// are inactive.
    /// </summary>
    public bool IsActive(DateOnly dateOnly)
    {
        if (this._bitStream.Length == 0)
        {
            return this.Date.Contains(dateOnly);
        }
        var dateOnlyDayNumber = dateOnly.DayNumber - this.Plan.Schuljahr.Start.DayNumber;

        if (dateOnlyDayNumber < 0 || dateOnlyDayNumber >= this._bitStream.Length) { return false; }
        var result = this._bitStream[dateOnlyDayNumber];
        // Only '1' and 'X' mark an active day; any other character means inactive.
        return result == '1' || result == 'X';
    }

    /// <summary>
    /// True if the group is active on any day of the date's week that also falls in the school
    /// year; a week entirely outside the year yields false.
    /// </summary>
    public bool IsActiveInWeek(DateOnly date)
    {
        var currentWeekOfGregorianCalendar = date.Week;
        var newYearsWeek = currentWeekOfGregorianCalendar.Intersect(this.Plan.Schuljahr);
        return newYearsWeek != null && newYearsWeek.Value.Days().Any(d => IsActive(d));
    }

    #region Sichtbare Methoden

    /// <summary>
    /// Inizialisiert die Eigenschaften des aktuellen Eintrags.
    /// </summary>
    /// <param name="cells">UnterrichtsGruppe mit der Initialisiert wird.</param>
    internal override void Import(ReadOnlySpan<string> cells)
    {
        TestCellCount(cells, 8);

        this.Langname = cells[1];

        // Both dates are required here; an unreadable date fails the import rather than leaving
        // the range open.
        var dateFrom = cells[3].ParseUntisDate();
        var dateTo = cells[4].ParseUntisDate();
        this.Date = new Range<DateOnly>(dateFrom, dateTo);

        // An unparsable factor leaves the previous value in place.
        if (double.TryParse(cells[5], CultureInfo.InvariantCulture, out var faktor)) { this.Faktor = faktor; }
        if (cells.Length > 8) { this._bitStream = cells[8]; }  // X/F or 1/0 stream telling which day is active
    }

    #endregion Sichtbare Methoden
}
