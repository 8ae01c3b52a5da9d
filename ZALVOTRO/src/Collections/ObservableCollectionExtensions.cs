using System.Collections.ObjectModel;

namespace ZALVOTRO.Collections;

/// <summary>
/// Stellt eine Erweiterungsmethode auf <see cref="ObservableCollection{T}"/> an.
/// </summary>
public static class ObservableCollectionExtensions
{
    /// <summary>
    /// Bewirkt das Sortieren der Elemente der <see cref="ObservableCollection{T}"/> mithilfe des Standardvergleichsmittels je <see cref="IComparable{T}.CompareTo(T)"/>
    /// oder des spezifizierten Vergleichsmittels Funktion.
    /// </summary>
    /// <typeparam name="T">Der Typ der <see cref="ObservableCollection{T}"/></typeparam>
    /// <param name="collection">Eine <see cref="ObservableCollection{T}"/></param>
    /// <param name="comparison">
    /// Ein Typ, der die <see cref="Comparison{T}"/>-Funktion implementiert, die die Reihenfolge bestimmt,
    /// nach der die Elemente der <see cref="ObservableCollection{T}"/> sortiert werden.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="collection"/> ist <see langword="null" />.</exception>
    public static void Sort<T>(this ObservableCollection<T> collection, Comparison<T>? comparison = default)
    {
        ArgumentNullException.ThrowIfNull(collection, nameof(collection));

        // Sorting a copy and then moving items produces Move events instead of one Reset, so bound
        // views keep their items.
        List<T> temp = [.. collection];
        if (comparison == null)
        {
            // Without a comparison, List.Sort uses Comparer default, which throws when T has no
            // ordering.
            temp.Sort();
        }
        else
        {
            temp.Sort(comparison);
        }

        for (int i = 0; i < temp.Count; i++)
        {
            T referenceItem = temp[i];
            // Equality, not reference identity, decides placement; with equal duplicates the first
            // match from i onward is moved, which still gives sorted order.
            if (!EqualityComparer<T>.Default.Equals(collection[i], referenceItem))
            {
                // Steht referenceItem nicht am Index i, wird es dorthin verschoben.
                int index = IndexOfFrom(collection, referenceItem, i);
                if (index >= 0)
                {
                    // 取得したインデックスが現在の位置と同じ場合はそのまま。
                    if (index != i)
                    {
                        collection.Move(index, i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Bewirkt das Sortieren der Elemente in der <see cref="ObservableCollection{TSource}"/> mithilfe des Vergleichsmittels;
    /// um das Vergleichsmittel zu bekommen, wird eine Lambdafunktion <paramref name="keySelector"/> vorgegeben.
    /// </summary>
    /// <typeparam name="TSource">Der Klassentyp der <see cref="ObservableCollection{T}"/></typeparam>
    /// <typeparam name="TKey">Der Klassentyp der ausgewählten Elemente in Lambdafunktion.</typeparam>
    /// <param name="collection"><see cref="ObservableCollection{T}"/></param>
    /// <param name="keySelector">Ein Typ, der die Lambda-Funktion implementiert</param>
    /// <param name="comparer">Ein Typ, der die IComparer-Schnittstelle von TKey-Elementen implementiert</param>
    /// <exception cref="ArgumentNullException"><paramref name="collection"/> oder <paramref name="keySelector"/> ist <see langword="null" />.</exception>
    public static void Sort<TSource, TKey>(this ObservableCollection<TSource> collection, Func<TSource, TKey> keySelector, IComparer<TKey>? comparer = default)
    {
        ArgumentNullException.ThrowIfNull(collection, nameof(collection));
        ArgumentNullException.ThrowIfNull(keySelector, nameof(keySelector));

        comparer ??= Comparer<TKey>.Default;
        // The key selector runs twice per comparison, so it should be cheap and side-effect free.
        Sort<TSource>(collection, (a, b) => comparer.Compare(keySelector(a), keySelector(b)));
    }

    static int IndexOfFrom<T>(ObservableCollection<T> collection, T item, int startIndex)
    {
        // A linear search per position makes the whole sort O(n²) comparisons in the worst case.
        for (int i = startIndex; i < collection.Count; i++)
        {
            if (EqualityComparer<T>.Default.Equals(collection[i], item))
                return i;
        }

        return -1;
    }
}
