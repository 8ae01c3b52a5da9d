/*
 * Represents an immutable calendar month, validated to months 1–12 and years 1–9999, with the
 * default value serving as Empty. Ordering compares the year first and then the month. Conversions
 * map a value to the first DateOnly of the month, to a Range of its days, and to an integer of the
 * form year*100+month. All month arithmetic, including the + and ++ operators and Add, goes
 * through the single month counter in AddMonths. Formatting turns the value into the month's first
 * day and applies a date format, defaulting to MM.yyyy.
 */
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace ZALVOTRO.Core;

[DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
public readonly struct MonthYear :
    IComparable,
    IComparable<MonthYear>,
    IEquatable<MonthYear>,
    IFormattable,
    IComparisonOperators<MonthYear, MonthYear, bool>,
    IEqualityOperators<MonthYear, MonthYear, bool>
{
    /// <summary>
    /// Has Month and Year of zero, which the constructor would reject. IsEmpty detects this value
    /// and formatting prints &lt;Empty&gt; for it.
    /// </summary>
    public static readonly MonthYear Empty = default;

    public MonthYear(int year, int month)
    {
        ArgumentOutOfRangeException.ThrowIfLessThan<int>(month, 1);
        ArgumentOutOfRangeException.ThrowIfGreaterThan<int>(month, 12);

        ArgumentOutOfRangeException.ThrowIfLessThan<int>(year, 1);
        ArgumentOutOfRangeException.ThrowIfGreaterThan<int>(year, 9999);

        this.Month = month;
        this.Year = year;
    }

    public MonthYear(DateOnly date) : this(date.Year, date.Month) { }

    public bool IsEmpty => Month == default || Year == default;

    public int Month { get; }

    public int Year { get; }

    public override bool Equals(object? obj)
    {
        if (obj is MonthYear value)
            return Equals(value);

        return false;
    }

    public bool Equals(MonthYear other) => Month == other.Month && Year == other.Year;

    /// <summary>
    /// A valid year fits in 14 bits and the month is shifted to bit 16, so distinct valid values
    /// never share a hash.
    /// </summary>
    public override int GetHashCode() => Year ^ (Month << 16);

    public int CompareTo(object? obj)
    {
        if (obj is MonthYear value)
            return CompareTo(value);

        throw new ArgumentException("\"other ist kein Objekt vom Typ \"MonthYear\"!");
    }

    /// <summary>
    /// Tuple comparison orders by year first and uses the month only to break ties.
    /// </summary>
    public int CompareTo(MonthYear other) =>
        (Year, Month).CompareTo((other.Year, other.Month));

    public override string ToString() => ToString("MM.yyyy", DateTimeFormatInfo.CurrentInfo);

    public string ToString(string format, IFormatProvider? formatProvider = null)
    {
        if (IsEmpty)
            return "<Empty>";

        formatProvider ??= CultureInfo.CurrentCulture;
        format = string.IsNullOrEmpty(format) ? "MM.yyyy" : format;
        // Goes through the implicit conversion to the month's first day, so any day specifier in
        // the format shows 01.
        return ((DateOnly)this).ToString(format, formatProvider);
    }

    public static bool operator ==(MonthYear left, MonthYear right) => left.Equals(right);

    public static bool operator !=(MonthYear left, MonthYear right) => !(left == right);

    public static bool operator <(MonthYear left, MonthYear right) => left.CompareTo(right) < 0;

    public static bool operator <=(MonthYear left, MonthYear right) => left.CompareTo(right) <= 0;

    public static bool operator >(MonthYear left, MonthYear right) => left.CompareTo(right) > 0;

    public static bool operator >=(MonthYear left, MonthYear right) => left.CompareTo(right) >= 0;

    public static MonthYear operator +(MonthYear left, int right) => left.AddMonths(right);

    public static MonthYear operator ++(MonthYear value) => Increment(value);

    public bool Contains(DateOnly value) => value.Month == Month && value.Year == Year;

    public static implicit operator DateOnly(MonthYear value) => ToDateOnly(value);

    public static explicit operator int(MonthYear value) => ToInt32(value);

    public static explicit operator MonthYear(DateOnly value) => FromDateOnly(value);

    public static explicit operator MonthYear(int value) => FromInt32(value);

    public static implicit operator Range<DateOnly>(MonthYear value) => ToRange(value);

    public static MonthYear Add(MonthYear value, int monthsToAdd) => value.AddMonths(monthsToAdd);

    public static MonthYear FromDateOnly(DateOnly value) => new(value);

    public static DateOnly ToDateOnly(MonthYear value) => new(value.Year, value.Month, 1);

    public static Range<DateOnly> ToRange(MonthYear value) => new(value.FirstDate, value.LastDate);

    /// <summary>
    /// Splits the value at 100, so 202403 gives year 2024 and month 3; out-of-range parts, as in
    /// 202413, throw in the constructor.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static MonthYear FromInt32(int value)
    {
        (int year, int month) = Math.DivRem(value, 100);
        return new MonthYear(year, month);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ToInt32(MonthYear value) => value.Year * 100 + value.Month;

    public int DaysInMonth => DateTime.DaysInMonth(Year, Month);

    public DateOnly FirstDate => new(Year, Month, 1);

    public DateOnly FirstMonday
    {
        get
        {
            DateOnly firstDay = this.FirstDate;
            // DayNumber counts from 1 January 0001, a Monday, so DayNumber % 7 is 0 on Mondays. A
            // first day with remainder 2, a Wednesday, moves ahead (7-2)%7 = 5 days.
            int numDays = (7 - (firstDay.DayNumber % 7)) % 7;
            return firstDay.AddDays(numDays);
        }
    }

    public DateOnly LastDate => new(Year, Month, DaysInMonth);

    public MonthYear AddMonths(int monthsToAdd)
    {
        int zeroBasedMonth = Month - 1;
        // Counts months from year 0. For March 2024 plus 11 this is 2024*12 + 2 + 11 = 24301,
        // giving year 2025 and month 2. Results outside years 1–9999 throw in the constructor.
        int daysCount = Year * 12 + zeroBasedMonth + monthsToAdd;

        int adjustedYear = daysCount / 12;
        int adjustedMonth = (daysCount % 12) + 1;
        return new(adjustedYear, adjustedMonth);
    }

    public static MonthYear Increment(MonthYear value) => value.AddMonths(1);

    private string GetDebuggerDisplay() => IsEmpty ? "<Empty>" : ToString();
}
