/*
 * Membership tests that report whether a value equals any item of a span or sequence. They use the
 * default equality comparer unless one is supplied.
 */
namespace ZALVOTRO.Core;

public static class CommonExtensions
{
    public static bool In<T>(this T item, params ReadOnlySpan<T> items)
    {
        foreach (var e in items)
        {
            if (EqualityComparer<T>.Default.Equals(item, e))
            {
                return true;
            }
        }

        return false;
    }

    public static bool In<T>(this T item, IEnumerable<T> items)
    {
        // Unlike the span overloads, a null sequence throws here rather than counting as empty.
        ArgumentNullException.ThrowIfNull(items);

        return items.Contains(item);
    }

    public static bool In<T>(this T item, IEqualityComparer<T>? comparer, params ReadOnlySpan<T> items)
    {
        // A null comparer falls back to the default, so callers may pass null instead of choosing
        // one.
        comparer ??= EqualityComparer<T>.Default;

        foreach (var e in items)
        {
            if (comparer.Equals(item, e))
            {
                return true;
            }
        }

        return false;
    }

    public static bool In<T>(this T item, IEnumerable<T> items, IEqualityComparer<T> comparer)
    {
        ArgumentNullException.ThrowIfNull(items);

        return items.Contains(item, comparer);
    }
}
