namespace ZALVOTRO.Collections;

/// <summary>
/// Bietet Methoden an, die <see cref="IKeyed{TKey}"/> erweitern.
/// </summary>
public static class IKeyedExtender
{
    /// <summary>
    /// EqualityComparer default avoids boxing value-type keys and respects IEquatable
    /// implementations.
    /// </summary>
    static bool KeysEqual<TKey>(TKey x, TKey y) => EqualityComparer<TKey>.Default.Equals(x, y);

    /// <summary>
    /// Stellt fest, ob es sich bei <paramref name="first"/> um <paramref name="second"/> handelt.
    /// </summary>
    /// <typeparam name="TKey">Der Typ des Schlüssels.</typeparam>
    /// <param name="first">Instanz, die den Schlüssel beinhaltet, nach dem gesucht wird.</param>
    /// <param name="second">Instanz, die untersucht wird.</param>
    /// <returns>Wenn <paramref name="first"/> um <paramref name="second"/> handelt, <see langword="true"/>.</returns>
    public static bool Match<TKey>(this IKeyed<TKey>? first, IKeyed<TKey>? second)
    {
        // Beide NuLL bzw. eins der Beiden NuLL.
        if (first is null) return second is null;

        // Die jetztigen Schlüssel vergleichen.
        return second is not null && object.Equals(first.Key, second.Key);
    }

    /// <summary>
    /// Stellt fest, ob <paramref name="first"/> einen gleichen Schlüssel wie ein Element in <paramref name="second"/> haben.
    /// </summary>
    /// <typeparam name="TKey">Der Typ des Schlüssels.</typeparam>
    /// <param name="first">Instanz, die den Schlüssel/die Schlüssel beinhaltet, nach dem/denen gesucht wird.</param>
    /// <param name="second">Liste, die untersucht wird.</param>
    /// <returns>
    /// Wenn <paramref name="first"/> und der Schlüssel des Elements von <paramref name="second"/> gleich sind,
    /// <see langword="true"/>.
    /// </returns>
    public static bool Match<TKey>(this IKeyed<TKey>? first, IEnumerable<IKeyed<TKey>>? second)
    {
        if (first is null) return second is null;
        if (second is null) return false;

        if (second.TryGetNonEnumeratedCount(out int secondCount))
        {
            // A single key matches a sequence only when that sequence holds exactly one element
            // with the same key.
            if (secondCount != 1) return false;

            if (second is IReadOnlyList<IKeyed<TKey>> secondList)
            {
                return KeysEqual(first.Key, secondList[0].Key);
            }
        }

        using IEnumerator<IKeyed<TKey>> secondEnumerator = second.GetEnumerator();
        if (!secondEnumerator.MoveNext()) return false;
        // The null-forgiving operator assumes no element is null; a null element throws
        // NullReferenceException.
        if (!KeysEqual(first.Key, secondEnumerator.Current!.Key)) return false;

        // A second element means the sequence is longer than one, so it is not a match.
        return !secondEnumerator.MoveNext();
    }

    /// <summary>
    /// Stellt fest, ob <paramref name="first"/> einen gleichen Schlüssel wie <paramref name="second"/> haben.
    /// </summary>
    /// <typeparam name="TKey">Der Typ des Schlüssels.</typeparam>
    /// <param name="first">Liste, die untersucht wird.</param>
    /// <param name="second">Instanz, die den Schlüssel beinhaltet, nach dem gesucht wird.</param>
    /// <returns>
    /// Wenn das Element von <paramref name="first"/> und der Schlüssel von <paramref name="second"/> gleich sind,
    /// <see langword="true"/>.
    /// </returns>
    public static bool Match<TKey>(this IEnumerable<IKeyed<TKey>>? first, IKeyed<TKey>? second) =>
        second.Match(first);

    /// <summary>
    /// Stellt fest, ob die Schlüssel der Elemente von <paramref name="first"/> und die von Elementen
    /// von <paramref name="second"/> in der gleichen Stelle gleich sind.
    /// </summary>
    /// <typeparam name="TKey">Der Typ des Schlüssels.</typeparam>
    /// <param name="first">Liste, die untersucht wird.</param>
    /// <param name="second">Liste, die untersucht wird.</param>
    /// <returns>
    /// Wenn die Elemente der beiden Listen, die in der gleichen Stelle sind, gleich sind,
    /// <see langword="true"/>.
    /// </returns>
    public static bool Match<TKey>(this IEnumerable<IKeyed<TKey>>? first, IEnumerable<IKeyed<TKey>>? second)
    {
        // Reference equality also covers both being null.
        if (ReferenceEquals(first, second)) return true;
        if (first is null) return second is null;
        if (second is null) return false;

        if (first.TryGetNonEnumeratedCount(out int firstCount)
            && second.TryGetNonEnumeratedCount(out int secondCount))
        {
            if (firstCount != secondCount) return false;
            // Two empty counted sequences are equal without enumerating.
            if (firstCount == 0) return true;
        }

        // Lists are compared by index to avoid allocating enumerators; the count check repeats
        // only for lists whose counts were not available earlier.
        if (first is IReadOnlyList<IKeyed<TKey>> firstList && second is IReadOnlyList<IKeyed<TKey>> secondList)
        {
            if (firstList.Count != secondList.Count) return false;

            for (int i = 0; i < firstList.Count; i++)
            {
                if (!KeysEqual(firstList[i].Key, secondList[i].Key)) return false;
            }

            return true;
        }

        using IEnumerator<IKeyed<TKey>> firstEnumerator = first.GetEnumerator();
        using IEnumerator<IKeyed<TKey>> secondEnumerator = second.GetEnumerator();

        while (firstEnumerator.MoveNext())
        {
            if (!secondEnumerator.MoveNext()) return false;
            if (!KeysEqual(firstEnumerator.Current!.Key, secondEnumerator.Current!.Key)) return false;
        }

        // A remaining element in second means second is longer than first.
        return !secondEnumerator.MoveNext();
    }

    /// <summary>
    /// Stellt fest, ob die Schlüssel der Elemente von <paramref name="first"/> und die von Elementen
    /// von <paramref name="second"/> jede für sich vorhanden sind, in unbegrenzter Ordnung.
    /// </summary>
    /// <typeparam name="TKey">Der Typ des Schlüssels.</typeparam>
    /// <param name="first">Liste, die untersucht wird.</param>
    /// <param name="second">Liste, die untersucht wird.</param>
    /// <returns>
    /// Wenn die Elemente der beiden Listen, die in beliebiger Stelle sind, gleich sind,
    /// <see langword="true"/>.
    /// </returns>
    public static bool MatchUnordered<TKey>(this IEnumerable<IKeyed<TKey>>? first, IEnumerable<IKeyed<TKey>>? second)
    {
        if (ReferenceEquals(first, second)) return true;
        // Unlike Match, two null sequences that are not the same reference count as not matching;
        // null equals null only by reference.
        if (first is null || second is null) return false;

        if (first.TryGetNonEnumeratedCount(out int firstCount)
            && second.TryGetNonEnumeratedCount(out int secondCount))
        {
            if (firstCount != secondCount) return false;
            if (firstCount == 0) return true;

            if (first is IReadOnlyList<IKeyed<TKey>> firstList
                && second is IReadOnlyList<IKeyed<TKey>> secondList
                && firstCount <= 32)
            {
                // Bitmaske der bereits zugeordneten Indizes von second.
                uint usedSecond = 0;

                for (int i = 0; i < firstCount; i++)
                {
                    bool found = false;

                    for (int j = 0; j < secondCount; j++)
                    {
                        if (((usedSecond >> j) & 1) != 0) continue;
                        if (KeysEqual(firstList[i].Key, secondList[j].Key))
                        {
                            // Marking an index used pairs each key once, so duplicates must occur
                            // equally often on both sides, e.g. [a,a,b] does not match [a,b,b].
                            usedSecond |= (uint)1u << j;
                            found = true;
                            break;
                        }
                    }

                    if (!found) return false;
                }

                return true;
            }
        }

        // The counting path compares keys as multisets, so repeated keys must occur equally often
        // on both sides; null keys are counted separately.
        var firstKeys = new Dictionary<TKey, int>(EqualityComparer<TKey>.Default);
        int firstNulls = 0;
        int fc = 0;
        foreach (IKeyed<TKey> item in first)
        {
            TKey key = item!.Key;
            if (key is null) firstNulls++;
            else
            {
                firstKeys.TryGetValue(key, out int n);
                firstKeys[key] = n + 1;
            }
            fc++;
        }

        int sc = 0;
        foreach (IKeyed<TKey> item in second)
        {
            // Every key of second must consume one remaining occurrence in first; combined with
            // equal counts, this means the key multisets are equal.
            TKey key = item!.Key;
            if (key is null)
            {
                if (firstNulls-- == 0) return false;
            }
            else
            {
                if (!firstKeys.TryGetValue(key, out int n) || n == 0) return false;
                firstKeys[key] = n - 1;
            }
            sc++;
        }

        // 要素数も一致すれば、完全一致とみなす。
        return fc == sc;
    }
}
