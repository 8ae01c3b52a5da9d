namespace ZALVOTRO.Core;

using System;
using System.Diagnostics;

/// <summary>
/// A closed range: both Start and End belong to it, and Start is never after End.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
public readonly record struct Range<T> :
    IFormattable
    where T : struct, IComparable<T>
{
    /// <exception cref="ArgumentException">start lies after end.</exception>
    public Range(T start, T end)
    {
        if (start.CompareTo(end) > 0)
            throw new ArgumentException($"Der Anfang ({start}) liegt nach dem Ende ({end}).", nameof(start));

        Start = start;
        End = end;
    }

    public T Start { get; }

    public T End { get; }

    /// <summary>
    /// Takes the bounds in either order, e.g. (5, 1) gives 1..5.
    /// </summary>
    public static Range<T> CreateNormalized(T a, T b) =>
        a.CompareTo(b) <= 0 ? new(a, b) : new(b, a);

    public bool Contains(T other) =>
        Start.CompareTo(other) <= 0 && End.CompareTo(other) >= 0;

    /// <summary>
    /// True when both ranges share at least one point; touching bounds count.
    /// </summary>
    public bool Intersects(Range<T> other) =>
        Start.CompareTo(other.End) <= 0 && other.Start.CompareTo(End) <= 0;

    /// <summary>
    /// The shared part of both ranges, or null if they do not meet.
    /// </summary>
    public Range<T>? Intersect(Range<T> other)
    {
        if (!Intersects(other))
            return null;

        T start = Start.CompareTo(other.Start) >= 0 ? Start : other.Start;
        T end = End.CompareTo(other.End) <= 0 ? End : other.End;
        return new(start, end);
    }

    /// <summary>
    /// Clamps the value into the range: below Start gives Start, above End gives End.
    /// </summary>
    public T Force(T value)
    {
        if (value.CompareTo(Start) < 0)
            return Start;
        if (value.CompareTo(End) > 0)
            return End;
        return value;
    }

    /// <summary>
    /// Steps from Start with next while the value does not pass End; End itself is included when a
    /// step reaches it.
    /// </summary>
    public IEnumerable<T> Enumerate(Func<T, T> next)
    {
        ArgumentNullException.ThrowIfNull(next);

        return EnumerateCore(Start, End, next);

        static IEnumerable<T> EnumerateCore(T start, T end, Func<T, T> next)
        {
            for (T value = start; value.CompareTo(end) <= 0; value = next(value))
                yield return value;
        }
    }

    public override string ToString() => $"{Start}-{End}";

    public string ToString(string? format) => ToString(format, null);

    /// <summary>
    /// Formats both bounds with the format and joins them with a dash, e.g. "dd.MM" gives
    /// "01.08-31.07".
    /// </summary>
    public string ToString(string? format, IFormatProvider? formatProvider)
    {
        if (string.IsNullOrEmpty(format))
            return this.ToString();

        return FormatBound(Start, format, formatProvider) + "-" + FormatBound(End, format, formatProvider);
    }

    private static string FormatBound(T bound, string format, IFormatProvider? formatProvider)
    {
        if (bound is IFormattable formattable)
            return formattable.ToString(format, formatProvider);

        return bound.ToString() ?? string.Empty;
    }

    public static implicit operator Range<T>((T Start, T End) value)
        => new(value.Start, value.End);
}
