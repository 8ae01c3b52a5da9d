/*
 * An observable collection that can batch changes: AddRange and Assign run their adds inside
 * silent mode, where change notifications are swallowed and only recorded. Silent mode is counted,
 * so nested EnterSilentMode calls need matching disposals. When the last one ends, a single Reset
 * notification is raised if anything changed.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace ZALVOTRO.Collections;
#region ObservableList /////////////////////////////////////////////

public class ObservableList<T> : ObservableCollection<T>, ISupportsAddRange<T>
{
    #region Add ////////////////////////////////////////////////////////

    /// <inheritdoc/>
    public void AddRange(IEnumerable<T> items)
    {
        ArgumentNullException.ThrowIfNull(items);

        // Without silent mode each Add would raise its own event; listeners get one Reset
        // afterwards instead.
        using (EnterSilentMode())
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }

    /// <inheritdoc/>
    public void Assign(IEnumerable<T> items)
    {
        ArgumentNullException.ThrowIfNull(items);
        // Assigning the list to itself would clear the very items it is about to read.
        if (ReferenceEquals(this, items)) return;

        using (EnterSilentMode())
        {
            Clear();
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }

    #endregion
    #region SilentMode /////////////////////////////////////////////////

    /// <summary>
    /// If true, then no events are fired when list is changed
    /// </summary>
    protected bool NotificationsSuspended { get; set; }
    private bool _wasChangedWhileSuspended;
    private int _suspendCount;

    /// <summary>
    /// Suspends notifications until returned object is disposed
    /// </summary>
    /// <returns>An <see cref="IDisposable"/> that must be disposed to continue notification.</returns>
    public IDisposable EnterSilentMode()
    {
        _suspendCount++;
        NotificationsSuspended = true;
        return new SilentModeCookie(this);
    }

    /// <inheritdoc/>
    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // Only CollectionChanged is held back here; property change notifications from the base
        // class still go out.
        if (NotificationsSuspended)
        {
            _wasChangedWhileSuspended = true;
            return;
        }
        base.OnCollectionChanged(e);
    }

    private void EndSilentMode()
    {
        ArgumentOutOfRangeException.ThrowIfNegative(_suspendCount);
        _suspendCount--;
        // Only the outermost end resumes notifications.
        if (_suspendCount == 0)
        {
            NotificationsSuspended = false;
            if (_wasChangedWhileSuspended)
            {
                _wasChangedWhileSuspended = false;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }

    /// <summary>
    /// Each Dispose call decrements the count, so each returned cookie must be disposed exactly
    /// once.
    /// </summary>
    private readonly struct SilentModeCookie : IDisposable
    {
        private readonly ObservableList<T> _owner;

        public SilentModeCookie(ObservableList<T> owner) => _owner = owner;
        public void Dispose() => _owner.EndSilentMode();
    }

    #endregion
}
#endregion
