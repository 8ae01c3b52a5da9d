/*
 * Enumeration helpers for Range<T>. Numeric ranges step by T.One, DateOnly ranges by one day and
 * MonthYear ranges by one month, each by passing a step function to Range<T>.Enumerate. The
 * GetEnumerator extension methods let foreach iterate a range directly. Select and Where let LINQ
 * query syntax run over a range.
 */
namespace ZALVOTRO.Core;

using System.Numerics;

public static class RangeExtensions
{
    public static T Force<T>(this T value, Range<T> range)
        where T : struct, IComparable<T> => range.Force(value);

    public static IEnumerable<T> To<T>(this T start, T end, Func<T, T> next)
        where T : struct, IComparable<T>
    {
        ArgumentNullException.ThrowIfNull(next);

        // A start after the end gives an empty sequence before any Range is built.
        if (start.CompareTo(end) > 0)
            return [];

        return new Range<T>(start, end).Enumerate(next);
    }

    public static IEnumerator<T> GetEnumerator<T>(this Range<T> range)
        where T : struct, INumber<T>
    {
        return range.Values().GetEnumerator();
    }

    public static IEnumerable<T> Values<T>(this Range<T> range)
        where T : struct, INumber<T>
    {
        // Steps by T.One, so floating-point ranges also advance in whole units.
        return range.Enumerate(v => v + T.One);
    }

    public static IEnumerable<TResult> Select<T, TResult>(this Range<T> range, Func<T, TResult> selector)
        where T : struct, INumber<T>
    {
        return range.Values().Select(selector);
    }

    public static IEnumerable<T> Where<T>(this Range<T> range, Func<T, bool> predicate)
        where T : struct, INumber<T>
    {
        return range.Values().Where(predicate);
    }

    public static void ForEach<T>(this Range<T> range, Action<T> action)
        where T : struct, INumber<T>
    {
        ArgumentNullException.ThrowIfNull(action);

        // Runs the action eagerly, in order, for each value the range yields.
        foreach (var item in range.Values())
            action(item);
    }

    #region DateOnly

    /// <summary>
    /// Lets foreach iterate a DateOnly range one day at a time.
    /// </summary>
    public static IEnumerator<DateOnly> GetEnumerator(this Range<DateOnly> range) => range.Days().GetEnumerator();

    public static IEnumerable<DateOnly> Days(this Range<DateOnly> range) => range.Enumerate(d => d.AddDays(1));

    public static IEnumerable<TResult> Select<TResult>(this Range<DateOnly> range, Func<DateOnly, TResult> selector)
    {
        return range.Days().Select(selector);
    }

    public static IEnumerable<DateOnly> Where(this Range<DateOnly> range, Func<DateOnly, bool> predicate)
    {
        return range.Days().Where(predicate);
    }

    public static void ForEach(this Range<DateOnly> range, Action<DateOnly> action)
    {
        ArgumentNullException.ThrowIfNull(action);

        // Runs the action eagerly, in order, for each day the range yields.
        foreach (var item in range.Days())
            action(item);
    }

    #endregion

    #region MonthYear

    public static IEnumerator<MonthYear> GetEnumerator(this Range<MonthYear> range) => range.Months().GetEnumerator();

    /// <summary>
    /// Steps with AddMonths(1), the same month arithmetic the + operator uses.
    /// </summary>
    public static IEnumerable<MonthYear> Months(this Range<MonthYear> range) => range.Enumerate(m => m.AddMonths(1));

    #endregion
}
