using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ZALVOTRO.Collections;

/// <summary>
/// Bietet eine gefilterte und optional sortierte Sicht auf eine <see cref="IEnumerable{T}"/>-Quelle.
/// </summary>
/// <typeparam name="T">Der Typ der Elemente in der Sicht.</typeparam>
/// <remarks>
/// <para>
/// Die eigentliche Quelle wird nie verändert, lediglich die Darstellung.
/// </para>
/// <para>
/// Die Sicht ist schreibgeschützt: <see cref="Contains(T)"/> und <see cref="IndexOf(T)"/> entsprechen
/// <see cref="ICollection{T}.Contains"/> und <see cref="IList{T}.IndexOf"/>, alle schreibenden Operationen
/// lösen hingegen eine <see cref="NotSupportedException"/> aus.
/// </para>
/// <para>
/// Implementiert die Quelle <see cref="INotifyCollectionChanged"/>, wird die Sicht bei Änderungen der Quelle
/// aktualisiert; einzelne Hinzufügungen und Entfernungen werden inkrementell übernommen.
/// </para>
/// </remarks>
public sealed class FilteredCollectionView<T> : IList<T>, IReadOnlyList<T>, IList, INotifyCollectionChanged, INotifyPropertyChanged, IDisposable
{
    const string IndexerName = "Item[]";
    readonly IEnumerable<T> _source;
    Predicate<T>? _filter;
    IComparer<T>? _sortComparer;
    int _deferLevel;
    bool _refreshPending;
    bool _disposed;
    List<T> _items = [];

    /// <summary>
    /// Ruft einen Wert ab, der angibt, ob die Sicht das Element enthält.
    /// </summary>
    /// <param name="item">Ein Element.</param>
    public bool Contains(T item) => _items.Contains(item);

    /// <summary>
    /// Ruft den nullbasierten Index des Elements in der jetzigen Sicht ab.
    /// </summary>
    /// <param name="item">Ein Element.</param>
    public int IndexOf(T item) => _items.IndexOf(item);

    /// <inheritdoc/>
    public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

    /// <summary>
    /// Gibt ein Enumerationsobjekt zurück.
    /// </summary>
    public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

    /// <inheritdoc/>
    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    /// <inheritdoc/>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Ruft die zugrundeliegende Quelle ab.
    /// </summary>
    public IEnumerable<T> Source => _source;

    /// <summary>
    /// Ruft den auf jedes Element der Sicht anzuwendenden Filter ab, bzw. legt diesen fest.
    /// </summary>
    public Predicate<T>? Filter
    {
        get => _filter;
        set
        {
            _filter = value;
            Refresh();
        }
    }

    /// <summary>
    /// Ruft den zur Sortierung der Sicht anzuwendenden Vergleich ab, bzw. legt diesen fest.
    /// </summary>
    public IComparer<T>? SortComparer
    {
        get => _sortComparer;
        set
        {
            _sortComparer = value;
            Refresh();
        }
    }

    /// <summary>
    /// Ruft die Anzahl der Elemente in der jetztigen Sicht ab.
    /// </summary>
    /// <inheritdoc/>
    public int Count => _items.Count;

    /// <summary>
    /// Ruft das Element am angegebenen Index ab.
    /// </summary>
    /// <param name="index">Der nullbasierte Index des abzurufenden Elements.</param>
    /// <returns>Das Element am angegebenen Index.</returns>
    public T this[int index] => _items[index];

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="FilteredCollectionView{T}"/>-Klasse.
    /// </summary>
    /// <param name="source">Die einzusehende Quelle, nicht <see langword="null"/>.</param>
    /// <param name="filter">Der auf jedes Element der Sicht einzuhaltende Prüfalgorithmus.</param>
    /// <param name="sortComparer">Der zur Sortierung der zurückzugebenden Sicht der Quelle anzuwendende Vergleich.</param>
    /// <exception cref="ArgumentNullException"><paramref name="source"/> ist <see langword="null"/>.</exception>
    public FilteredCollectionView(IEnumerable<T> source, Predicate<T>? filter = default, IComparer<T>? sortComparer = default)
    {
        ArgumentNullException.ThrowIfNull(source, nameof(source));

        _source = source;
        _filter = filter;
        _sortComparer = sortComparer;

        // The cast to object lets the pattern test any source type; a source that raises
        // CollectionChanged is subscribed here and unsubscribed only in Dispose, so an undisposed
        // view stays reachable from its source.
        if (_source is INotifyCollectionChanged observableSource)
            observableSource.CollectionChanged += Source_CollectionChanged;

        // The initial Refresh raises Reset before any handler can be attached, so callers see the
        // first state only by reading the view afterwards.
        Refresh();
    }

    /// <summary>
    /// Legt die Sicht basierend auf dem jetzigen Stand der Quelle, dem <see cref="Filter"/> und dem
    /// <see cref="SortComparer"/> neu fest.
    /// </summary>
    /// <remarks>
    /// Nach dem Neufestlegen wird das Ereignis <see cref="INotifyCollectionChanged.CollectionChanged"/> mit
    /// <see cref="NotifyCollectionChangedAction.Reset"/> ausgelöst. Ist die Aktualisierung zurückgestellt,
    /// wird sie lediglich vorgemerkt.
    /// </remarks>
    public void Refresh()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);

        if (_deferLevel > 0)
        {
            // Während des Zurückstellens der Aktualisierung wird diese nur vorgemerkt.
            _refreshPending = true;
            return;
        }

        // Clearing the flag before rebuilding means a nested request made during the rebuild is
        // not swallowed by a stale pending mark.
        _refreshPending = false;

        // Filter anwenden.
        IEnumerable<T> filteredSource = _filter != default ? _source.Where(item => _filter(item)) : _source;

        // Sortierung anwenden.
        _items = _sortComparer == default ? filteredSource.ToList() : filteredSource.OrderBy(item => item, _sortComparer).ToList();

        // Every full rebuild is reported as Reset, even when only the filter or comparer changed;
        // listeners must re-read the whole view.
        OnCollectionReset();
    }

    /// <summary>
    /// Stellt die Aktualisierung der Sicht zurück, bis das zurückgegebene Objekt freigegeben wird.
    /// </summary>
    public IDisposable DeferRefresh()
    {
        // Nesting is counted, so a rebuild happens only when the outermost cookie is disposed,
        // e.g. two DeferRefresh calls need two disposals.
        _deferLevel++;

        return new DeferCookie(EndDefer);
    }

    void Source_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Die Aktualisierung je der Quelle wird im Zurückstellungsfalle lediglich gemerkt und in
        // EndDefer nachgeholt; im Normalfalle wird die Sicht je inkrementell aktualisiert.
        // Hingegen wird bei einer Veränderung, die nicht inkrementell aktualisiert werden kann, die
        // Sicht jeweils neu festgelegt.
        if (_deferLevel > 0)
        {
            // Any source change during deferral is collapsed into one full rebuild in EndDefer;
            // incremental adds and removes are not replayed.
            _refreshPending = true;
            return;
        }

        switch (e.Action)
        {
            // Only single-item adds whose item is a T are applied incrementally; batch adds,
            // moves, replaces and resets fall through to a full Refresh.
            case NotifyCollectionChangedAction.Add when e.NewItems is { Count: 1 } && e.NewItems[0] is T item:
                InsertItem(item, e.NewStartingIndex);
                break;

            case NotifyCollectionChangedAction.Remove when e.OldItems is { Count: 1 } && e.OldItems[0] is T item:
                // RemoveItem drops the first equal entry, so with duplicate items the removed
                // index may differ from the one the source removed.
                RemoveItem(item);
                break;

            default:
                Refresh();
                break;
        }
    }

    void InsertItem(T item, int sourceIndex)
    {
        // A filtered-out item is ignored silently, with no event, since the view never held it.
        if (_filter != default && !_filter(item))
            return;

        // Ohne Sortierung kommt das neue Element an die seiner Stelle in der Quelle entsprechende
        // Position (bei unbekannter Stelle hinten hinzu), sonst wird es anhand des
        // Sortierungsvergleichs platziert; ein gleichwertiges Element hinter bereits vorhandenen
        // gleichwertigen Elementen, wie es das Neufestlegen herstellen würde.
        int index = _sortComparer == default ? GetSourceOrderIndex(sourceIndex) : GetInsertIndex(item, _sortComparer);

        _items.Insert(index, item);

        OnPropertyChanged(nameof(Count));
        // Item[] is the conventional property name binding engines watch for indexer changes.
        OnPropertyChanged(IndexerName);
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
    }

    void RemoveItem(T item)
    {
        // An item absent from the view, for example one rejected by the filter, yields index -1
        // and is ignored.
        int index = _items.IndexOf(item);

        if (index < 0)
            return;

        _items.RemoveAt(index);

        OnPropertyChanged(nameof(Count));
        OnPropertyChanged(IndexerName);
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
    }

    int GetSourceOrderIndex(int sourceIndex)
    {
        if (sourceIndex < 0)
            return _items.Count;

        Predicate<T>? filter = _filter;
        IEnumerable<T> preceding = _source.Take(sourceIndex);

        return filter != default ? preceding.Count(x => filter(x)) : preceding.Count();
    }

    int GetInsertIndex(T item, IComparer<T> comparer)
    {
        int lo = 0;
        int hi = _items.Count;

        // Binäre Suche zur Stelle, hinter der kein Element größer als das einzufügende Element ist.
        while (lo < hi)
        {
            // Computing mid as lo + (hi - lo) / 2 avoids the int overflow lo + hi could produce on
            // very large lists.
            int mid = lo + (hi - lo) / 2;

            // Using <= 0 moves past equal elements, so an item is placed after its equals; e.g.
            // inserting 5 into [3,5,5,7] gives index 3, matching the stable OrderBy in Refresh.
            if (comparer.Compare(_items[mid], item) <= 0)
                lo = mid + 1;
            else
                hi = mid;
        }

        return lo;
    }

    void OnCollectionReset()
    {
        OnPropertyChanged(nameof(Count));
        OnPropertyChanged(IndexerName);
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    void EndDefer()
    {
        // The decrement runs on every cookie disposal; a pending rebuild is skipped when the view
        // is already disposed, because Refresh would throw then.
        if (--_deferLevel == 0 && _refreshPending && !_disposed)
            Refresh();
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        // Repeated Dispose calls are harmless; only the first one unsubscribes from the source.
        if (_disposed)
            return;

        _disposed = true;

        if (_source is INotifyCollectionChanged observableSource)
            observableSource.CollectionChanged -= Source_CollectionChanged;
    }

    // Die Sicht ist schreibgeschützt; Änderungen sind an der Quelle vorzunehmen.

    #region IList<T> explizit

    T IList<T>.this[int index]
    {
        get => _items[index];
        set => throw ReadOnlyException();
    }

    object? IList.this[int index]
    {
        get => _items[index];
        set => throw ReadOnlyException();
    }

    bool ICollection<T>.IsReadOnly => true;

    bool IList.IsReadOnly => true;

    /// <summary>
    /// IsFixedSize is false because the view's size follows the source, although callers themselves
    /// cannot add or remove.
    /// </summary>
    bool IList.IsFixedSize => false;

    bool ICollection.IsSynchronized => false;

    /// <summary>
    /// The SyncRoot belongs to the inner list, which Refresh replaces, so it does not stay the same
    /// object across rebuilds.
    /// </summary>
    object ICollection.SyncRoot => ((ICollection)_items).SyncRoot;

    void ICollection<T>.Add(T item) => throw ReadOnlyException();

    void ICollection<T>.Clear() => throw ReadOnlyException();

    bool ICollection<T>.Remove(T item) => throw ReadOnlyException();

    void IList<T>.Insert(int index, T item) => throw ReadOnlyException();

    void IList<T>.RemoveAt(int index) => throw ReadOnlyException();

    int IList.Add(object? value) => throw ReadOnlyException();

    void IList.Clear() => throw ReadOnlyException();

    /// <summary>
    /// Values that are not T, including null for non-nullable value types, are never reported as
    /// contained.
    /// </summary>
    bool IList.Contains(object? value) => value is T item && _items.Contains(item);

    int IList.IndexOf(object? value) => value is T item ? _items.IndexOf(item) : -1;

    void IList.Insert(int index, object? value) => throw ReadOnlyException();

    void IList.Remove(object? value) => throw ReadOnlyException();

    void IList.RemoveAt(int index) => throw ReadOnlyException();

    void ICollection.CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);

    IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

    static NotSupportedException ReadOnlyException() => new("Die Sicht ist schreibgeschützt. Änderungen bitte an der Quelle vornehmen.");

    #endregion

    sealed class DeferCookie(Action endDefer) : IDisposable
    {
        Action? _endDefer = endDefer;

        public void Dispose()
        {
            _endDefer?.Invoke();
            // Clearing the delegate makes a second Dispose of the same cookie a no-op, so one
            // cookie never lowers the defer level twice.
            _endDefer = default;
        }
    }
}
