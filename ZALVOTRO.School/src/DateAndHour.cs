/*
 * A calendar date paired with a period number, ordered first by date and then by period. The
 * comparison operators all go through CompareTo. ToDayAndHour, the explicit cast and Match reduce
 * the date to its weekday so it can be checked against a weekly DayAndHour slot.
 */
using System;
using System.Numerics;

namespace ZALVOTRO.School;

/// <summary>
/// Beschreibt eine Stunde an einem bestimmten Tag.
/// </summary>
public readonly record struct DateAndHour : IComparable, IComparable<DateAndHour>, IComparisonOperators<DateAndHour, DateAndHour, bool>
{
    public DateAndHour(DateOnly Date, int Hour)
    {
        this.Date = Date;
        this.Hour = Hour;
    }

    public DateOnly Date { get; init; }
    public int Hour { get; init; }

    public void Deconstruct(out DateOnly Date, out int Hour)
    {
        Date = this.Date;
        Hour = this.Hour;
    }

    public override string ToString()
    {
        var cult = System.Globalization.CultureInfo.CurrentCulture;
        // A negative hour counts as no period and is left out: hour -1 prints only the date and
        // short weekday name, while hour 2 appends "/2".
        string hour = this.Hour >= 0 ? $"/{this.Hour}" : string.Empty;
        return $"{Date.ToString(cult)} {Date.ToString("ddd", cult)}{hour}";
    }
    int IComparable.CompareTo(object? obj)
    {
        int result;
        // Null sorts first, so any value compares greater than null, while an object of another
        // type throws instead of comparing.
        if (obj is null)
        {
            result = 1;
        }
        else if (obj is not DateAndHour right)
        {
            throw new ArgumentException("Argument muss DateAndHour sein!", nameof(obj));
        }
        else
        {
            result = this.CompareTo(right);
        }

        return result;
    }
    public int CompareTo(DateAndHour other)
    {
        // Date decides first and Hour only breaks ties, so period 8 on an earlier date still sorts
        // before period 1 on a later date.
        int cmp = Date.CompareTo(other.Date);
        if (cmp == 0)
        {
            return this.Hour.CompareTo(other.Hour);
        }
        return cmp;
    }
    public static bool operator <(DateAndHour left, DateAndHour right) => left.CompareTo(right) < 0;
    public static bool operator <=(DateAndHour left, DateAndHour right) => left.CompareTo(right) <= 0;
    public static bool operator >(DateAndHour left, DateAndHour right) => left.CompareTo(right) > 0;
    public static bool operator >=(DateAndHour left, DateAndHour right) => left.CompareTo(right) >= 0;
    /// <summary>
    /// Both conversions drop the calendar date and keep only its weekday, so two dates a week apart
    /// with the same hour map to equal DayAndHour values.
    /// </summary>
    public static explicit operator DayAndHour(DateAndHour value) => new(value.Date.DayOfWeek, value.Hour);

    /// <summary>
    /// Delegates to DayAndHour.Match, which compares the weekday and the hour.
    /// </summary>
    public bool Match(DayAndHour dayAndHour) => dayAndHour.Match(this);

    public DayAndHour ToDayAndHour() => new(Date.DayOfWeek, Hour);

}
