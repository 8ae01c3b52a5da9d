/*
 * Tests the generic closed interval Range<T>: construction and normalising, reading it from JSON
 * with RangeJsonConverter, containment, intersection, clamping with Force, stepwise enumeration
 * and formatting. xUnit creates a new instance of the class for each test, so the constructor sets
 * the de-DE culture before every test. The default ToString output therefore uses German date
 * order. D builds dates in the leap year 2024.
 */
using System.Globalization;
using System.Text.Json;
using ZALVOTRO.Core;
using ZALVOTRO.Text.Json.Converter;

namespace ZALVOTRO.Tests.Core;

public class RangeTests
{
    public RangeTests()
    {
        // The expected default text 01.08.2024-31.08.2024 in Format_AppliesToBothBounds depends on
        // this culture; the setting also stays on the running thread for later code.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
    }

    private static DateOnly D(int month, int day) => new(2024, month, day);

    [Fact]
    public void Constructor_RejectsStartAfterEnd()
    {
        // A start after the end throws, while equal bounds form a one-point range.
        Assert.Throws<ArgumentException>(() => new Range<int>(5, 1));
        // A single point is a valid range.
        Assert.True(new Range<int>(3, 3).Contains(3));
    }

    [Fact]
    public void CreateNormalized_AcceptsEitherOrder()
    {
        // CreateNormalized swaps reversed bounds, so (5, 1) gives the same range as (1, 5).
        Assert.Equal(new Range<int>(1, 5), Range<int>.CreateNormalized(5, 1));
        Assert.Equal(new Range<int>(1, 5), Range<int>.CreateNormalized(1, 5));
    }

    [Fact]
    public void JsonConverter_ReportsReversedBoundsAsJsonException()
    {
        var options = new JsonSerializerOptions { Converters = { new RangeJsonConverter<int>() } };

        // Property names match in any case and any order, so lowercase end before start still
        // reads as 1..5.
        Assert.Equal(new Range<int>(1, 5), JsonSerializer.Deserialize<Range<int>>("""{"end":5,"start":1}""", options));
        // Reversed bounds come out of the serializer as JsonException, not as the constructor's
        // ArgumentException.
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<Range<int>>("""{"Start":5,"End":1}""", options));
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    [InlineData(3, true)]
    [InlineData(5, true)]
    [InlineData(6, false)]
    public void Contains_IncludesBothBounds(int value, bool expected)
    {
        // Both bounds are inclusive: 1 and 5 lie inside 1..5, 0 and 6 do not.
        Assert.Equal(expected, new Range<int>(1, 5).Contains(value));
    }

    [Theory]
    [InlineData(4, 9, 4, 5)]   // overlap
    [InlineData(5, 9, 5, 5)]   // touching bounds share one point
    [InlineData(0, 9, 1, 5)]   // other covers the range
    [InlineData(2, 3, 2, 3)]   // range covers other
    public void Intersect_GivesSharedPart(int otherStart, int otherEnd, int start, int end)
    {
        var range = new Range<int>(1, 5);
        var other = new Range<int>(otherStart, otherEnd);

        // Intersects holds in both directions, and every expected result is the larger start with
        // the smaller end, e.g. 1..5 and 4..9 give 4..5.
        Assert.True(range.Intersects(other));
        Assert.True(other.Intersects(range));
        Assert.Equal(new Range<int>(start, end), range.Intersect(other));
    }

    [Fact]
    public void Intersect_DisjointRangesGiveNull()
    {
        var range = new Range<int>(1, 5);
        var other = new Range<int>(6, 9);

        // 1..5 and 6..9 are neighbours but share no value, so Intersect gives null whichever side
        // it is called on.
        Assert.False(range.Intersects(other));
        Assert.Null(range.Intersect(other));
        Assert.Null(other.Intersect(range));
    }

    [Fact]
    public void Week_IntersectedWithSchoolYear_KeepsOnlyDaysInsideIt()
    {
        // Schuljahr starts on a Thursday; the week around it is cut at the start.
        var schuljahr = new Range<DateOnly>(D(8, 1), new DateOnly(2025, 7, 31));

        // The week holding Thursday 1 August ends on Sunday 4 August, so only 1 to 4 August
        // remains.
        var week = D(8, 1).Week.Intersect(schuljahr);

        Assert.Equal(new Range<DateOnly>(D(8, 1), D(8, 4)), week);
        // The week around 20 July lies wholly before the school year, so nothing is shared.
        Assert.Null(D(7, 20).Week.Intersect(schuljahr));
    }

    [Theory]
    [InlineData(-3, 1)]
    [InlineData(1, 1)]
    [InlineData(4, 4)]
    [InlineData(5, 5)]
    [InlineData(99, 5)]
    public void Force_ClampsIntoRange(int value, int expected)
    {
        var range = new Range<int>(1, 5);

        // Values outside the range go to the nearer bound (-3 to 1, 99 to 5), and the extension
        // form on the value gives the same result.
        Assert.Equal(expected, range.Force(value));
        Assert.Equal(expected, value.Force(range));
    }

    [Fact]
    public void Enumerate_IncludesBothEnds()
    {
        // Days passes through 29 February of the leap year and Months passes through the change of
        // year, both with both ends included.
        Assert.Equal([D(2, 27), D(2, 28), D(2, 29), D(3, 1)], new Range<DateOnly>(D(2, 27), D(3, 1)).Days());
        Assert.Equal([new MonthYear(2024, 11), new MonthYear(2024, 12), new MonthYear(2025, 1)],
            new Range<MonthYear>(new MonthYear(2024, 11), new MonthYear(2025, 1)).Months());
        Assert.Equal([7], new Range<int>(7, 7).Values());
    }

    [Fact]
    public void Enumerate_StopsWhenAStepPassesEnd()
    {
        // Stepping by 3 gives 1 and 4; the next step, 7, passes 6, so the end is included only if
        // a step lands on it.
        Assert.Equal([1, 4], new Range<int>(1, 6).Enumerate(v => v + 3));
    }

    [Fact]
    public void To_WithReversedBoundsGivesNothing()
    {
        // To with its start after its end yields an empty sequence instead of throwing like the
        // constructor.
        Assert.Empty(5.To(1, v => v + 1));
    }

    [Fact]
    public void Format_AppliesToBothBounds()
    {
        var range = new Range<DateOnly>(D(8, 1), D(8, 31));
        // The tuple converts implicitly to a Range<MonthYear>.
        Range<MonthYear> months = (new MonthYear(2024, 1), new MonthYear(2024, 3));

        // The format string is applied to each bound, and the bounds are joined by a hyphen
        // without spaces.
        Assert.Equal("01.08-31.08", range.ToString("dd.MM"));
        // A format given in an interpolation hole reaches both bounds the same way.
        Assert.Equal("(2024-01-2024-03)", $"({months:yyyy-MM})");
        Assert.Equal("01.08.2024-31.08.2024", range.ToString());
    }
}
