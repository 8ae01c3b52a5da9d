/*
 * Wraps an ObservableCollection of ResultItem behind ICollection and re-raises its change events
 * with this collection as sender. Each change also raises PropertyChanged for Count. With NoDupes,
 * a HashSet mirrors the list so duplicates can be rejected. Every add and remove keeps the set and
 * the list in step.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;

namespace ZALVOTRO.UntisTool.Models;

public sealed class ResultCollection : ObservableObject, INotifyCollectionChanged, ICollection<ResultItem>
{
    public ResultCollectionOptions Options { get; }

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public ResultCollection(ResultCollectionOptions options = ResultCollectionOptions.None)
    {
        Options = options;

        // The lookup set exists only with NoDupes, so every later use of it has to check for null.
        if (options.HasFlag(ResultCollectionOptions.NoDupes))
            _lookupSet = [];

        // Intern an die ObservableCollection binden
        _innerList.CollectionChanged += OnInnerCollectionChanged;
    }

    /// <summary>
    /// Verarbeitet Änderungen aus der Inner Collection.
    /// Leitet das Event logisch weiter an uns.
    /// </summary>
    private void OnInnerCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Forwards the inner list's event with this as sender. Bindings that observe Count also
        // get a notification for every change.
        CollectionChanged?.Invoke(this, e);
        OnPropertyChanged(nameof(Count));
    }

    #region ICollection<ResultItem>

    public int Count => _innerList.Count;
    public bool IsReadOnly => false;

    #endregion


    #region Add
    private readonly HashSet<ResultItem>? _lookupSet;
    private readonly ObservableCollection<ResultItem> _innerList = [];

    public void Add(ResultItem item)
    {
        if (Options.HasFlag(ResultCollectionOptions.NoDupes))
        {
            ArgumentNullException.ThrowIfNull(item);

            // With NoDupes, a null item throws and an item the set already holds is dropped
            // silently, with no event. Duplicates are decided by ResultItem's equality.
            if (_lookupSet is not null && !_lookupSet.Add(item))
                return;
        }

        _innerList.Add(item);
    }

    public void Add(ResultType type, string message) => Add(new ResultItem(type, message));

    /// <summary>
    /// Formats with the current culture: "{0} Fehler" with argument 3 becomes "3 Fehler".
    /// </summary>
    public void Add(ResultType type, string message, params object[] args) => Add(type, string.Format(CultureInfo.CurrentCulture, message, args));

    public void AddError(string message, params object[] args) => Add(ResultType.Error, message, args);

    public void AddInfo(string message, params object[] args) => Add(ResultType.Info, message, args);

    public void AddWarning(string message, params object[] args) => Add(ResultType.Warning, message, args);

    #endregion

    #region Remove
    public bool Remove(ResultItem item)
    {
        _lookupSet?.Remove(item);
        return _innerList.Remove(item);
    }

    public void Clear()
    {
        _lookupSet?.Clear();
        _innerList.Clear();
    }
    #endregion

    #region Contains
    public bool Contains(ResultItem item)
    {
        // Uses the hash set when NoDupes is set and otherwise searches the list linearly.
        return _lookupSet?.Contains(item) ?? _innerList.Contains(item);
    }

    public void CopyTo(ResultItem[] array, int arrayIndex)
    {
        _innerList.CopyTo(array, arrayIndex);
    }

    public IEnumerator<ResultItem> GetEnumerator()
    {
        return _innerList.GetEnumerator();
    }


    IEnumerator IEnumerable.GetEnumerator()
    {
        return _innerList.GetEnumerator();
    }
    #endregion

    public override string ToString()
    {
        // One item per line, in insertion order.
        return string.Join(Environment.NewLine, _innerList);
    }
}
