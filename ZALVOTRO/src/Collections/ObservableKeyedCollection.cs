using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace ZALVOTRO.Collections;

/// <summary>
/// Eine <see cref="KeyedCollection{TKey, TItem}"/>, die <see cref="INotifyCollectionChanged"/> implementiert.
/// </summary>
/// <typeparam name="TKey">Der Schlüsseltypus.</typeparam>
/// <typeparam name="TItem">Der Elementtypus.</typeparam>
public abstract class ObservableKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>, INotifyCollectionChanged, ISupportsAddRange<TItem>
{
    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    /// <summary>
    /// Ersetzt das Element am Index <paramref name="index"/> durch <paramref name="item"/> und löst das Ersetzungsereignis aus.
    /// </summary>
    /// <param name="index">Der Index des Elements.</param>
    /// <param name="item">Das neue Element.</param>
    protected override void SetItem(int index, TItem item)
    {
        TItem oldItem = this[index];
        base.SetItem(index, item);
        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, oldItem, index));
    }

    /// <summary>
    /// Fügt das Element <paramref name="item"/> am Index <paramref name="index"/> ein und löst das Hinzufügungsereignis aus.
    /// </summary>
    /// <param name="index">Der Index des Elements.</param>
    /// <param name="item">Das einzufügende Element.</param>
    protected override void InsertItem(int index, TItem item)
    {
        base.InsertItem(index, item);
        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
    }

    /// <summary>
    /// Entfernt alle Elemente und löst das Zurücksetzungsereignis aus.
    /// </summary>
    protected override void ClearItems()
    {
        base.ClearItems();
        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Entfernt das Element am Index <paramref name="index"/> und löst das Entfernungsereignis aus.
    /// </summary>
    /// <param name="index">Der Index des Elements.</param>
    protected override void RemoveItem(int index)
    {
        // The item is read before removal because base.RemoveItem drops it; the Remove event
        // carries no index.
        TItem item = this[index];
        base.RemoveItem(index);
        // The Remove event omits the index, which some listeners require, so those listeners may
        // reject it.
        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
    }

    /// <summary>
    /// Fügt alle Elemente in <paramref name="items"/> hinzu.
    /// </summary>
    /// <param name="items">Die hinzuzufügenden Elemente.</param>
    public void AddRange(IEnumerable<TItem> items)
    {
        ArgumentNullException.ThrowIfNull(items, nameof(items));

        // Suppressing per-item events while adding avoids a flood of Add notifications; a single
        // Reset follows.
        _deferNotifyCollectionChanged = true;
        try
        {
            foreach (TItem item in items)
            {
                base.Add(item);
            }
        }
        finally
        {
            // The finally block re-enables notifications even if Add throws, e.g. on a duplicate
            // key; the Reset below is then skipped and the items added so far remain unreported.
            _deferNotifyCollectionChanged = false;
        }

        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Entfernt alle Elemente, die je <paramref name="match"/> entfernt werden sollen.
    /// </summary>
    /// <param name="match">Eine Funktion, die für ein zu entfernendes Element <see langword="true"/> zurückgibt.</param>
    public void RemoveAll(Func<TItem, bool> match)
    {
        ArgumentNullException.ThrowIfNull(match, nameof(match));

        // Matches are materialised first because removing while enumerating the collection itself
        // would throw.
        List<TItem> removeList = [.. this.Where(match)];
        if (removeList.Count == 0)
        {
            return;
        }

        _deferNotifyCollectionChanged = true;
        try
        {
            foreach (TItem item in removeList)
            {
                // Remove looks up by item equality, so each item is removed once even with
                // duplicates in removeList.
                this.Remove(item);
            }
        }
        finally
        {
            _deferNotifyCollectionChanged = false;
        }

        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Löst das Ereignis <see cref="INotifyCollectionChanged.CollectionChanged"/> aus.
    /// </summary>
    /// <remarks>
    /// Während <see cref="AddRange(IEnumerable{TItem})"/> und <see cref="RemoveAll(Func{TItem, bool})"/> werden
    /// einzelne Benachrichtigungen unterdrückt; anschließend wird einmalig zurückgesetzt.
    /// </remarks>
    /// <param name="e">CollectionChanged-Ereignisargument, um die Veränderungen zurückzugeben</param>
    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // While the flag is set, events are dropped, not queued; callers must raise a Reset
        // afterwards.
        if (_deferNotifyCollectionChanged) return;
        this.CollectionChanged?.Invoke(this, e);
    }

    // Unterdrückt einzelne Benachrichtigungen während AddRange und RemoveAll.
    private bool _deferNotifyCollectionChanged;
}
