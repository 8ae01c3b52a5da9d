using System.Collections;

namespace ZALVOTRO.Collections;

/// <summary>
/// Bietet Methoden zur Manipulation von <see cref="ICollection{T}"/>
/// </summary>
public static class ICollectionExtensions
{
    /// <summary>
    /// 指定された要素を <see cref="ICollection{T}"/> に追加する。
    /// </summary>
    /// <param name="collection">コレクション。</param>
    /// <param name="items">追加する要素。</param>
    /// <exception cref="ArgumentNullException"><paramref name="collection"/> か <paramref name="items"/> は <see langword="null"/> 。</exception>
    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
        ArgumentNullException.ThrowIfNull(collection, nameof(collection));
        ArgumentNullException.ThrowIfNull(items, nameof(items));

        // Specific bulk operations are checked before the generic loop; the order matters because
        // a List<T> could also implement other interfaces.
        if (collection is List<T> list)
        {
            // List<T> は AddRange を持つ。
            list.AddRange(items);
            return;
        }

        // UnionWith silently skips duplicates, so the number added may be less than the number of
        // items.
        if (collection is HashSet<T> hashSet)
        {
            // HashSet<T> は UnionWith で一括追加する。
            hashSet.UnionWith(items);
            return;
        }

        // ISupportsAddRange implementations may raise a single notification instead of one per
        // item.
        if (collection is ISupportsAddRange<T> supportsAddRange)
        {
            // 独自の一括追加に対応している場合は、そちらを使う。
            supportsAddRange.AddRange(items);
            return;
        }

        // 不明なやつは、素直に Add する。
        foreach (T item in items)
        {
            collection.Add(item);
        }
    }

    /// <summary>
    /// 指定された要素が null ではない場合は指定されたコレクションに指定された要素を追加する。
    /// </summary>
    /// <param name="collection">コレクション。</param>
    /// <param name="item">値。</param>
    /// <exception cref="ArgumentNullException"><paramref name="collection"/> は <see langword="null"/> 。</exception>
    public static void AddIfNotNull<T>(this ICollection<T> collection, T item)
    {
        ArgumentNullException.ThrowIfNull(collection, nameof(collection));

        // For value types, item is never null, so the item is always added.
        if (item != null) collection.Add(item);
    }

    /// <summary>
    /// 指定されたコレクションの内容を指定された要素で置き換える。
    /// </summary>
    /// <param name="collection">リスト。</param>
    /// <param name="items">新設する項目。</param>
    /// <exception cref="ArgumentNullException"><paramref name="collection"/> か <paramref name="items"/> は  <see langword="null"/> 。</exception>
    public static void Assign<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
        ArgumentNullException.ThrowIfNull(collection, nameof(collection));
        ArgumentNullException.ThrowIfNull(items, nameof(items));

        // Without this check, Clear would empty the collection before it is read as the items
        // source.
        if (ReferenceEquals(collection, items))
        {
            return; // same object, no copy needed.
        }

        collection.Clear();
        collection.AddRange(items);
    }
}
