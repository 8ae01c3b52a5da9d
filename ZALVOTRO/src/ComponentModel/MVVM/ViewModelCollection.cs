using System.Collections.Specialized;
using ZALVOTRO.Collections;

namespace ZALVOTRO.ComponentModel.MVVM;

/// <summary>
/// Liste von ViewModels binden an eine Modell-Sammlung. Konvertierung Modell -> ViewModel für Aktualisierung erforderlich!
/// Von der Sammlung code lediglich Lesender Zugriff, manipuliert wird in der Modell-Sammlung.
/// </summary>
/// <typeparam name="TModel"></typeparam>
/// <typeparam name="TViewModel"></typeparam>
public class ViewModelCollection<TModel, TViewModel>
    : ObservableList<TViewModel>, IDisposable
    where TViewModel : IViewModel<TModel>
{
    private bool _disposedValue;
    private readonly object _lockObject = new();  // Objekt zum Sperren
    private readonly Func<TModel, TViewModel> _createViewModel; // Produktion von ViewModels
    /// <summary>
    /// One view model per model, keyed by model equality. A model listed twice in the source shares
    /// a single view model, which then appears twice in the list.
    /// </summary>
    private readonly Dictionary<TModel, TViewModel> _viewModelLookup = [];
    private IEnumerable<TModel> _models;
    private Predicate<TModel> _filter;

    /// <param name="models">Sammlung von Modellen, CollectionChanged dynamisch aktualisiert</param>
    /// <param name="createViewModel">Umwandlungsfunktion, "defaultet" auf Activator.CreateInstance</param>
    /// <param name="filter">Intial filter</param>
    /// <exception cref="ArgumentNullException">Modell-Sammlung darf nicht <c>null</c> sein</exception>
    public ViewModelCollection(IEnumerable<TModel> models
                             , Func<TModel, TViewModel>? createViewModel = null
                             , Predicate<TModel>? filter = null)
    {
        // Überprüfung, ob die Herkunft der Werte nicht null ist
        _models = models ?? throw new ArgumentNullException(nameof(models));
        // A null filter lets every model through.
        _filter = filter;

        // Überprüfung, ob eine Werteübersetzung gegeben ist
        createViewModel ??= model => (TViewModel)Activator.CreateInstance(typeof(TViewModel), model)!;
        // The default factory needs a public TViewModel constructor that takes one TModel.
        // Otherwise Activator throws as soon as a view model is first created, which may already
        // happen during the Refresh below.
        _createViewModel = createViewModel;

        // Falls Sammlung Änderungen von außen unterstützt
        if (_models is INotifyCollectionChanged incc)
            incc.CollectionChanged += ModelChanged;

        // Herstellung der Liste aus Modell-Sammlung
        Refresh();
    }

    /// <summary>
    /// Filter 
    /// </summary>
    public Predicate<TModel> Filter
    {
        get => _filter;
        set
        {
            // Delegates are compared by equality, so assigning an equal delegate does not rebuild
            // the list.
            if (_filter != value)
            {
                _filter = value;
                Refresh();
            }
        }
    }

    /// <summary>
    /// Modell-Sammlung
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public IEnumerable<TModel> Models
    {
        get => _models;
        set
        {
            // With the same instance the subscription is kept and no rebuild happens.
            if (ReferenceEquals(_models, value))
                return;

            // Auf globaler Modellsammlung deregistrieren, falls zutreffend
            if (_models is INotifyCollectionChanged oldIncc)
                oldIncc.CollectionChanged -= ModelChanged;

            _models = value ?? throw new ArgumentNullException(nameof(value));

            // Auf globaler Modellsammlung registrieren, falls zutreffend
            if (_models is INotifyCollectionChanged newIncc)
                newIncc.CollectionChanged += ModelChanged;

            // Herstellung der Liste aus neuer Modell-Sammlung
            Refresh();
        }
    }

    /// <summary>
    /// Externe aktualisierung aller ViewModels
    /// </summary>
    public void Refresh()
    {
        lock (_lockObject)  // Lock
        {
            // The new list is built completely before Assign, so the bound list changes in a
            // single step.
            List<TViewModel> tmp = [];
            foreach (var model in _models)
            {
                if (_filter is null || _filter(model))
                    tmp.Add(GetOrCreateViewModel(model));
            }

            // Lookup entries are dropped for models that left the source or fail the filter. If
            // such a model comes back, it gets a new view model instance.
            var toRemove = _viewModelLookup.Keys
                    .Except(tmp.Select(vm => vm.Model))
                    .ToList();

            foreach (var model in toRemove)
                _viewModelLookup.Remove(model);

            Assign(tmp);// neue (abhohlte) bzw aktualisierten ViewModels
        }
    }

    /// <summary>
    /// Synchronisierung von Modell-Sammlung und ViewModel
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    private void ModelChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        ArgumentNullException.ThrowIfNull(sender);
        ArgumentNullException.ThrowIfNull(e);

        // Events from any collection other than the current Models are ignored.
        if (sender == Models)
            switch (e.Action)
            {
                // New view models are appended at the end. The event's starting index is not used,
                // so list order can differ from model order.
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems is not null)
                    {
                        List<TViewModel> tmp = new(e.NewItems.Count);
                        foreach (TModel model in e.NewItems)
                            if (_filter is null || _filter(model))
                                tmp.Add(GetOrCreateViewModel(model));

                        if (tmp.Count > 0)
                            AddRange(tmp);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems is not null)
                    {
                        // Removal runs in silent mode, so OnCollectionChanged does not write this
                        // list change back to the model collection.
                        using (EnterSilentMode())
                        {
                            // Models that have no view model, for example because they were
                            // filtered out, are skipped.
                            foreach (TModel model in e.OldItems)
                                if (_viewModelLookup.TryGetValue(model, out TViewModel? value))
                                {
                                    Remove(value);
                                    _viewModelLookup.Remove(model);
                                }
                        }
                    }
                    break;
                // Replace, Move and Reset rebuild the whole list from the source.
                default:
                    Refresh();
                    break;
            }
    }

    /// <summary>
    /// ViewModels aktualisieren
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        ArgumentNullException.ThrowIfNull(e);

        // Ggf Änderungen aus ViewModel in Modell übernehmen
        base.OnCollectionChanged(e);

        // Keine Übernahme, falls Benachrichtigungen unterdrückt oder Modell-Sammlung nicht beschreibbar
        if (NotificationsSuspended
        || _models is not ICollection<TModel> collection || collection.IsReadOnly)
            return;

        switch (e.Action)
        {
            // View models added to this list are registered in the lookup, so later model events
            // find the same instance.
            case NotifyCollectionChangedAction.Add:
                if (e.NewItems is not null)
                {
                    List<TModel> newModels = new(e.NewItems.Count);
                    foreach (TViewModel viewModel in e.NewItems)
                    {
                        newModels.Add(viewModel.Model);
                        // Übernahme des ViewModels
                        _viewModelLookup[viewModel.Model] = viewModel;
                    }
                    collection.AddRange(newModels!);
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                if (e.OldItems is not null)
                {
                    foreach (TViewModel viewModel in e.OldItems)
                    {
                        collection.Remove(viewModel.Model!);
                        _viewModelLookup.Remove(viewModel.Model);
                    }
                }
                break;
            // Replaced models are removed and the new ones are appended with Add, not put at the
            // old position.
            case NotifyCollectionChangedAction.Replace:
                if (e.OldItems is not null && e.NewItems is not null)
                {
                    foreach (TViewModel oldViewModel in e.OldItems)
                        collection.Remove(oldViewModel.Model!);
                    foreach (TViewModel viewModel in e.NewItems)
                        collection.Add(viewModel.Model!);
                }
                break;
            // Reordering or resetting the view list never changes the model collection.
            case NotifyCollectionChangedAction.Move:
            case NotifyCollectionChangedAction.Reset:
                // Nichts unternehmen
                break;
        }
    }

    /// <summary>
    /// Dafür sorgen, dass das ViewModel eindeutig ist
    /// </summary>
    private TViewModel GetOrCreateViewModel(TModel model)
    {
        // A view model is created only on a lookup miss, so it is reused as long as its model
        // stays in the lookup.
        if (!_viewModelLookup.TryGetValue(model, out var viewModel))
        {
            viewModel = _createViewModel(model);
            _viewModelLookup[model] = viewModel;
        }

        return viewModel;
    }

    #region IDisposable
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            // Only this path unhooks the event. Without Dispose, the source collection keeps this
            // list alive through the handler.
            if (disposing)
            {
                // Deregistrierung der Synchronisation
                if (_models is INotifyCollectionChanged incc)
                    incc.CollectionChanged -= ModelChanged;
                // Festverwaltung und Ausgangswerte löschen
                _viewModelLookup.Clear();
            }
            _disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
