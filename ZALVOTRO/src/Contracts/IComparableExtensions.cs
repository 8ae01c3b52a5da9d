namespace ZALVOTRO.Contracts;

public static class IComparableExtensions
{
    /// <summary>
    /// The smaller of both values; on a tie the first one.
    /// </summary>
    public static T Min<T>(this T value, T other)
        where T : IComparable<T> =>
        value.CompareTo(other) <= 0 ? value : other;

    /// <summary>
    /// True when min &lt;= value &lt;= max, both bounds included. Also serves TimeOnly and DateOnly.
    /// </summary>
    public static bool InRange<T>(this T value, T min, T max)
        where T : IComparable<T> =>
        value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
}
