using System.Collections;

namespace ZALVOTRO.Collections;

/// <summary>
/// Bietet Methoden zur Manipulation von <see cref="IList"/>.
/// </summary>
public static class IListExtensions
{
    /// <summary>
    /// Entfernt das letzte in <paramref name="list"/> vorkommende Element.
    /// </summary>
    /// <exception cref="ArgumentNullException"><paramref name="list"/> ist <see langword="null" />.</exception>
    public static void RemoveLast(this IList list)
    {
        ArgumentNullException.ThrowIfNull(list, nameof(list));

        // The overload clamps to the list length, so an empty list is left unchanged without an
        // exception.
        list.RemoveLast(1);
    }

    /// <summary>
    /// Entfernt das bzw. die am Ende (zuletzt) stehende(n) Element(e) von <paramref name="list"/>.
    /// </summary>
    /// <exception cref="ArgumentNullException"><paramref name="list"/> ist <see langword="null" />.</exception>
    static void RemoveLast(this IList list, int count)
    {
        ArgumentNullException.ThrowIfNull(list, nameof(list));
        ArgumentOutOfRangeException.ThrowIfLessThan(count, 0, nameof(count));

        // Clamping lets a count larger than the list empty it instead of throwing.
        count = Math.Min(count, list.Count);

        for (int i = 0; i < count; i++)
            list.RemoveAt(list.Count - 1);  // 末尾を削除。内部で削除後のリストが詰められる。
    }

    /// <summary>
    /// Setzt jedes Element von <paramref name="list"/> auf <paramref name="value"/>.
    /// </summary>
    /// <param name="list">Die Liste.</param>
    /// <param name="value">Der zu setzende Wert.</param>
    public static void Fill(this IList list, object value)
    {
        ArgumentNullException.ThrowIfNull(list, nameof(list));
        // Each assignment goes through the indexer, so a fixed-size or read-only list may throw
        // partway through.
        for (int i = 0; i < list.Count; i++)
        {
            list[i] = value;
        }
    }
}
