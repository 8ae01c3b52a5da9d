/*
 * A weekday and period pair used as a weekly timetable slot. It is ordered Monday through Sunday
 * and then by period, and the comparison operators all rely on CompareTo. Match reports whether a
 * dated DateAndHour falls on this slot in any week.
 */
using System;

namespace ZALVOTRO.School;

using System.Numerics;

/// <summary>
/// Beschreibt einen Tag und eine Stunde.
/// Stunde 0 ist die nullte Stunde oder gleichwertig die erste Stunde.
/// </summary>
public readonly record struct DayAndHour : IComparable, IComparable<DayAndHour>, IComparisonOperators<DayAndHour, DayAndHour, bool>
{
    public DayAndHour(DayOfWeek Day, int Hour)
    {
        this.Day = Day;
        this.Hour = Hour;
    }

    public DayOfWeek Day { get; init; }
    public int Hour { get; init; }

    public void Deconstruct(out DayOfWeek Day, out int Hour)
    {
        Day = this.Day;
        Hour = this.Hour;
    }

    /// <summary>
    /// Prints the enum name and the hour separated by a comma, e.g. Monday,3.
    /// </summary>
    public override string ToString() => $"{Day},{Hour}";

    int IComparable.CompareTo(object? obj)
    {
        int result;
        // Null sorts first, so any value compares greater than null, while an object of another
        // type throws ArgumentException.
        if (obj is null)
        {
            result = 1;
        }
        else if (obj is not DayAndHour right)
        {
            throw new ArgumentException("Argument muss DayAndHour sein!", nameof(obj));
        }
        else
        {
            result = this.CompareTo(right);
        }

        return result;
    }
    public int CompareTo(DayAndHour other)
    {
        // DayOfWeek numbers Sunday 0 and Saturday 6, so mapping Sunday to Saturday + 1, which is
        // 7, yields the order Monday (1) < Saturday (6) < Sunday (7).
        DayOfWeek thisDayOfWeek = this.Day == DayOfWeek.Sunday ? DayOfWeek.Saturday + 1 : this.Day; // Sunday is 0, start is Monday
        DayOfWeek otherDayOfWeek = other.Day == DayOfWeek.Sunday ? DayOfWeek.Saturday + 1 : other.Day;
        int result = thisDayOfWeek.CompareTo(otherDayOfWeek);
        if (result == 0)
        {
            // The hour is compared only within the same weekday, so Monday period 9 still sorts
            // before Tuesday period 0.
            return this.Hour.CompareTo(other.Hour);
        }

        return result;
    }
    public static bool operator <(DayAndHour left, DayAndHour right) => left.CompareTo(right) < 0;
    public static bool operator <=(DayAndHour left, DayAndHour right) => left.CompareTo(right) <= 0;
    public static bool operator >(DayAndHour left, DayAndHour right) => left.CompareTo(right) > 0;
    public static bool operator >=(DayAndHour left, DayAndHour right) => left.CompareTo(right) >= 0;

    /// <summary>
    /// Only the weekday of the date is used, so the slot matches the same weekday and hour in every
    /// week.
    /// </summary>
    public bool Match(DateAndHour dateAndHour) => dateAndHour.Hour == this.Hour && dateAndHour.Date.DayOfWeek == this.Day;
}
