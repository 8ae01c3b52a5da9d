/*
 * A range whose start or end may be absent, which means it is unbounded on that side. The helpers
 * build one by passing each of two strings to StringExtensions.ParseOrNull. Containment checks
 * both bounds inclusively. Formatting accepts a per-bound format syntax with a custom separator
 * between the two bounds.
 */
namespace ZALVOTRO.Core;

using System;
using System.Diagnostics;

public static class NullableRangeExtensions
{
    public static NullableRange<T> TryParse<T>(this (string? Start, string? End) tuple)
        where T : struct, IParsable<T>, IComparable<T> =>
        new NullableRange<T>(
            StringExtensions.ParseOrNull<T>(tuple.Start),
            StringExtensions.ParseOrNull<T>(tuple.End));

    public static NullableRange<T> TryParse<T>(string? minStr, string? maxStr)
        where T : struct, IParsable<T>, IComparable<T> =>
        new NullableRange<T>(
            StringExtensions.ParseOrNull<T>(minStr),
            StringExtensions.ParseOrNull<T>(maxStr));
}

[DebuggerDisplay("{ToString(),nq}")]
public readonly record struct NullableRange<T>(T? Start, T? End) :
    IFormattable,
    IEquatable<NullableRange<T>>
    where T : struct, IComparable<T>
{
    public override string ToString()
    {
        // Both bounds absent gives an empty string, while a single absent bound leaves its side
        // blank, as in "5-".
        if ((Start is null) && (End is null))
            return string.Empty;

        return $"{Start}-{End}";
    }

    public string ToString(string? format) => ToString(format, null);

    public string ToString(string? format, IFormatProvider? formatProvider)
    {
        if (string.IsNullOrEmpty(format))
            return this.ToString();

        ReadOnlySpan<char> formatSpan = format.AsSpan();

        if (formatSpan.StartsWith("[") && formatSpan.EndsWith("]"))
        {
            int firstClose = formatSpan.IndexOf(']');
            int firstOpen = formatSpan.LastIndexOf('[');

            // For "[d] to [d]" the first ']' is at 2 and the last '[' is at 7, which gives start
            // format "d", separator " to " and end format "d". A single pair such as "[d]" fails
            // this check and falls through to the dash form, which then applies the whole string,
            // brackets included, to both bounds.
            if (firstClose > 0 && firstOpen > firstClose)
            {
                ReadOnlySpan<char> openFormatSpan = formatSpan.Slice(1, firstClose - 1);
                ReadOnlySpan<char> separator = formatSpan.Slice(firstClose + 1, firstOpen - (firstClose + 1));
                ReadOnlySpan<char> closeFormatSpan = formatSpan.Slice(firstOpen + 1, formatSpan.Length - 1 - (firstOpen + 1));

                var startStr = FormatBound(Start, openFormatSpan, formatProvider);
                var endStr = FormatBound(End, closeFormatSpan, formatProvider);

                return $"{startStr}{separator}{endStr}";
            }
        }

        // Fallback: use dash as default separator
        return FormatBound(Start, formatSpan, formatProvider) + "-" +
               FormatBound(End, formatSpan, formatProvider);
    }

    private static string FormatBound(T? bound, ReadOnlySpan<char> format, IFormatProvider? formatProvider)
    {
        if (bound is null) return string.Empty;

        // Non-formattable types ignore the format and use plain ToString.
        if (bound is IFormattable formattable)
            return formattable.ToString(format.ToString(), formatProvider);

        return bound.ToString() ?? string.Empty;
    }

    public bool Contains(T point)
    {
        // A null bound means no limit on that side and both bounds are inclusive. So (null, null)
        // contains every value, while a start above the end contains none.
        bool aboveOrEqualLBound = (Start is null) || (Start!.Value.CompareTo(point) <= 0);
        bool belowOrEqualUBound = (End is null) || (End!.Value.CompareTo(point) >= 0);
        return aboveOrEqualLBound && belowOrEqualUBound;
    }

    public static NullableRange<T> FromValueTuple((T? Start, T? End) value)
        => new(value.Start, value.End);

    public static implicit operator NullableRange<T>((T? Start, T? End) value)
        => FromValueTuple(value);
}
