/*
 * Keeps items in a List ordered by a comparer so lookups can use binary search. Add inserts at the
 * search position, while AddRange and the enumerable constructor append and then sort the whole
 * list. IndexOf, Contains and Remove find items by comparer order rather than Equals, so items
 * that compare as zero count as the same item.
 */
namespace ZALVOTRO.Collections.Generic;

public class SortedCollection<T> : ICollection<T>, IReadOnlyList<T>, ISupportsAddRange<T>
{
    #region _innerList

    private readonly List<T> _innerList;
    private readonly IComparer<T> _comparer;

    #endregion

    #region ISupportsAddRange<T>

    /// <inheritdoc/>
    public void AddRange(IEnumerable<T> items)
    {
        _innerList.AddRange(items);
        // Re-sorting after the append restores order; List.Sort is not stable, so items that
        // compare equal may change places.
        _innerList.Sort(_comparer);
    }

    #endregion
    #region constructors ///////////////////////////////////////////////
    /// <summary>
    /// Initializes a new instance of the <see cref="SortedCollection{T}"/>.
    /// </summary>
    public SortedCollection(IComparer<T> comparer)
    {
        _comparer = comparer;
        _innerList = [];
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SortedCollection{T}"/>.
    /// </summary>
    public SortedCollection() : this(Comparer<T>.Default)
    { }

    /// <summary>
    /// A null comparer falls back to the default comparer; the items are copied into a new list and
    /// then sorted.
    /// </summary>
    public SortedCollection(IEnumerable<T> collection, IComparer<T>? comparer = null)
    {
        _comparer = comparer ?? Comparer<T>.Default;
        _innerList = [.. collection];
        _innerList.Sort(_comparer);
    }

    #endregion
    #region methods ////////////////////////////////////////////////////

    #region ICollection<> logic ////////////////////////////////////////
    /// <inheritdoc/>
    public void Add(T item)
    {
        // When not found, BinarySearch returns the complement of the insertion point: inserting 5
        // into [1,3,7] gives ~2, so the item goes to index 2.
        var index = _innerList.BinarySearch(item, _comparer);
        if (index < 0)
            index = ~index;
        _innerList.Insert(index, item);
    }
    /// <inheritdoc/>
    public bool Contains(T item)
        => _innerList.BinarySearch(item, _comparer) >= 0;
    public int IndexOf(T item)
    {
        var index = _innerList.BinarySearch(item, _comparer);
        if (index < 0)
            return -1;
        // BinarySearch may land on any of several equal entries, so this steps back to the first:
        // in [2,4,4,4] a hit at index 2 moves to index 1.
        while (index > 0 && _comparer.Compare(_innerList[index - 1], item) == 0)
            index--;
        return index;
    }
    /// <inheritdoc/>
    public bool Remove(T item)
    {
        var index = IndexOf(item);
        if (index >= 0)
        {
            _innerList.RemoveAt(index);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Removing by position cannot break the order, so no search is needed.
    /// </summary>
    public void RemoveAt(int index)
        => _innerList.RemoveAt(index);
    /// <inheritdoc/>
    public void CopyTo(T[] array)
        => _innerList.CopyTo(array);
    /// <inheritdoc/>
    public void CopyTo(T[] array, int arrayIndex)
        => _innerList.CopyTo(array, arrayIndex);
    /// <inheritdoc/>
    public void Clear()
        => _innerList.Clear();
    #endregion
    #region IEnumerable<> implementation ///////////////////////////////
    public T this[int index]
        => _innerList[index];
    /// <inheritdoc/>
    public IEnumerator<T> GetEnumerator()
        => _innerList.GetEnumerator();
    /// <inheritdoc/>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        => _innerList.GetEnumerator();
    #endregion
    #endregion
    #region propertys //////////////////////////////////////////////////
    /// <inheritdoc/>
    public int Count => _innerList.Count;
    /// <inheritdoc/>
    public bool IsReadOnly => false;
    #endregion
}
