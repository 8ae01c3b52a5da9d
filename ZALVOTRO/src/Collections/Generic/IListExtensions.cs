using System.Collections;

namespace ZALVOTRO.Collections.Generic;

public static class IListExtensions
{
    /// <summary>
    /// Entfernt Elemente aus der Liste, welche das spezifizierte Prädikat erfüllen.
    /// </summary>
    /// <remarks>
    /// Bei List&lt;T&gt; wird im Hintergrund die hoch-optimierte Implementierung List&lt;T&gt;.RemoveAll verwendet.
    /// </remarks>
    /// <param name="list">Die bereinigte Wurzelliste.</param>
    /// <param name="match">Das Prädikat, das die zu entfernenden Elemente spezifiziert.</param>
    /// <returns>Die Anzahl der entfernten Elemente.</returns>
    /// <exception cref="ArgumentNullException"/>
    public static int RemoveAll<T>(this IList<T> list, Predicate<T> match)
    {
        ArgumentNullException.ThrowIfNull(list);
        ArgumentNullException.ThrowIfNull(match);

        // List<T> gets the single-pass native RemoveAll instead of repeated RemoveAt calls.
        if (list is List<T> l)
            return l.RemoveAll(match);

        var count = 0;
        // The loop runs backwards so removals never shift the indexes still to be visited.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (!match(list[i])) continue;
            list.RemoveAt(i);
            count++;
        }
        return count;
    }

    /// <summary>
    /// Entfernt die spezifizierte Anzahl Elemente vom Ende der Liste.
    /// </summary>
    /// <param name="list">Die bereinigte Wurzelliste.</param>
    /// <param name="count">Die zu entfernende Anzahl.</param>
    /// <exception cref="ArgumentNullException"/>
    /// <exception cref="ArgumentOutOfRangeException"/>
    public static void RemoveLast<T>(this IList<T> list, int count)
    {
        ArgumentNullException.ThrowIfNull(list);
        if (count < 0) throw new ArgumentOutOfRangeException(nameof(count), @"Die Anzahl muss größer oder gleich Null sein.");
        
        if (list is List<T> l)
        {
            // A count larger than the list is clamped, so the whole list is cleared rather than
            // throwing.
            if (count > l.Count) count = l.Count;
            if (count > 0) l.RemoveRange(l.Count - count, count);
            return;
        }

        // For other lists each RemoveAt removes the current last element, so nothing shifts.
        count = Math.Min(count, list.Count);
        for (var i = 0; i < count; i++)
            list.RemoveAt(list.Count - 1);
    }

    /// <summary>
    /// Füllt die Liste mittels des spezifizierten Wertes.
    /// </summary>
    /// <param name="list">Die bereinigte Wurzelliste.</param>
    /// <param name="value">Der Wert, mittels welchem die Liste gefüllt werden soll.</param>
    /// <exception cref="ArgumentNullException"/>
    public static void Fill<T>(this IList<T> list, T value)
    {
        ArgumentNullException.ThrowIfNull(list);
        // Fill only overwrites existing slots and never changes Count; an empty list stays empty.
        for (var i = 0; i < list.Count; i++)
            list[i] = value;
    }

}
