/*
 * Coordinates a set of MappingBereich entries. For each one it resolves a list view model from the
 * service provider, loads or unloads it, and records its item and Hinweis counts. Activate loads
 * every list, selects the first Bereich if none is set and computes all counts, while Deactivate
 * unloads them. Changing SelectedBereich swaps ListViewModel, which moves the PropertyChanged
 * subscriptions to the new list and to its IHasHinweise rows. That way the selected Bereich's
 * Hinweis count follows edits as they happen. Dispose removes those subscriptions.
 */
namespace ZALVOTRO.UntisTool.ViewModels;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CommunityToolkit.Mvvm.ComponentModel;

using Microsoft.Extensions.DependencyInjection;

using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.UntisTool.Models;

public sealed partial class MappingBereichSelection(IServiceProvider serviceProvider, IReadOnlyList<MappingBereich> bereiche) : ObservableObject, IDisposable
{
    private readonly IServiceProvider serviceProvider = serviceProvider;
    /// <summary>
    /// Holds the Bereiche that have been navigated to and not yet navigated from. Unload walks this
    /// set, so every entry added here later receives OnNavigatedFrom.
    /// </summary>
    private readonly HashSet<MappingBereich> _loadedBereiche = [];
    /// <summary>
    /// Keeps the rows currently subscribed to OnItemPropertyChanged so that the handlers can be
    /// removed when the items change.
    /// </summary>
    private readonly List<INotifyPropertyChanged> _observedItems = [];

    public IReadOnlyList<MappingBereich> Bereiche { get; } = bereiche;

    public bool IsActive => _loadedBereiche.Count > 0;

    [ObservableProperty]
    public partial MappingBereich? SelectedBereich { get; set; }

    [ObservableProperty]
    public partial CustomDataGridViewModel? ListViewModel { get; private set; }

    [ObservableProperty]
    public partial IReadOnlyDictionary<MappingBereich, int> HinweisCounts { get; private set; } = new Dictionary<MappingBereich, int>();

    [ObservableProperty]
    public partial IReadOnlyDictionary<MappingBereich, int> ItemCounts { get; private set; } = new Dictionary<MappingBereich, int>();

    public void Activate()
    {
        Load();

        // Throws if Bereiche is empty. Setting SelectedBereich runs OnSelectedBereichChanged,
        // which attaches ListViewModel before the counts are computed.
        SelectedBereich ??= Bereiche[0];
        UpdateHinweisCounts();
    }

    public void Deactivate() => Unload();

    public void Reload()
    {
        // Does nothing while no Bereich is loaded, for example before Activate or after
        // Deactivate.
        if (!IsActive)
        {
            return;
        }

        Load();
        UpdateHinweisCounts();
    }

    /// <summary>
    /// The counts and handlers below only see the displayed rows if this call returns the same
    /// instance every time, which depends on how each ListViewModelType is registered.
    /// </summary>
    private CustomDataGridViewModel GetListViewModel(MappingBereich bereich) => (CustomDataGridViewModel)serviceProvider.GetRequiredService(bereich.ListViewModelType);

    private void Load()
    {
        // Unloading first means the old rows of every loaded list are disposed before each list
        // builds new ones.
        Unload();

        foreach (var bereich in Bereiche)
        {
            GetListViewModel(bereich).OnNavigatedTo(null);
            _loadedBereiche.Add(bereich);
        }
    }

    private void Unload()
    {
        foreach (var bereich in _loadedBereiche)
        {
            GetListViewModel(bereich).OnNavigatedFrom();
        }

        _loadedBereiche.Clear();
    }

    public void UpdateHinweisCounts()
    {
        if (SelectedBereich is null)
        {
            return;
        }

        var dict = new Dictionary<MappingBereich, int>();
        var itemCounts = new Dictionary<MappingBereich, int>();
        foreach (var bereich in Bereiche)
        {
            var vm = GetListViewModel(bereich);
            // A loaded list is counted from its current rows. For any other list, CountHinweise
            // builds and disposes a throwaway set, and its item count is recorded as 0.
            if (_loadedBereiche.Contains(bereich) && vm.ItemsSource is IEnumerable items)
            {
                dict[bereich] = vm.GetHinweisCount(items);
                itemCounts[bereich] = items.Cast<object>().Count();
            }
            else
            {
                dict[bereich] = vm.CountHinweise();
                itemCounts[bereich] = 0;
            }
        }

        // New dictionary instances are assigned so that the generated setters see a changed value
        // and raise notifications.
        HinweisCounts = dict;
        ItemCounts = itemCounts;
    }

    private void UpdateSelectedHinweisCount()
    {
        if (SelectedBereich is null || ListViewModel == null)
        {
            return;
        }

        var count = ListViewModel.GetHinweisCount(ListViewModel.ItemsSource);
        // The assignment is skipped when the count is unchanged, so no notification is raised.
        // Otherwise the dictionary is copied with the new entry, because mutating the existing
        // instance would raise no notification.
        if (HinweisCounts.TryGetValue(SelectedBereich, out var current) && current == count)
        {
            return;
        }

        HinweisCounts = new Dictionary<MappingBereich, int>(HinweisCounts)
        {
            [SelectedBereich] = count,
        };
    }

    private void OnListViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(CustomDataGridViewModel.ItemsSource))
        {
            ObserveItems(ListViewModel?.ItemsSource);
            UpdateSelectedHinweisCount();
        }
    }

    private void ObserveItems(IEnumerable? items)
    {
        foreach (var item in _observedItems)
        {
            item.PropertyChanged -= OnItemPropertyChanged;
        }

        _observedItems.Clear();

        if (items is not null)
        {
            // Only rows that both raise PropertyChanged and implement IHasHinweise are observed,
            // since only those affect the count.
            _observedItems.AddRange(items.OfType<INotifyPropertyChanged>().Where(i => i is IHasHinweise));
            foreach (var item in _observedItems)
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }
        }
    }

    private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // A null or empty property name means any property may have changed, so it is treated as a
        // Hinweise change.
        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(IHasHinweise.Hinweise))
        {
            UpdateSelectedHinweisCount();
        }
    }

    /// <summary>
    /// Dispose only detaches the handlers. It does not unload the lists, so their rows stay in
    /// place until Deactivate is called.
    /// </summary>
    public void Dispose()
    {
        ObserveItems(null);

        if (ListViewModel is not null)
        {
            ListViewModel.PropertyChanged -= OnListViewModelPropertyChanged;
        }
    }

    partial void OnSelectedBereichChanged(MappingBereich? value)
    {
        if (value is null)
        {
            ListViewModel = null;
            return;
        }

        var vm = GetListViewModel(value);
        // Add returns true for a Bereich that is not yet loaded. A Bereich that is already loaded
        // is rebuilt only if its ItemsSource is null, so switching back to it keeps its existing
        // rows.
        if (_loadedBereiche.Add(value) || vm.ItemsSource is null)
        {
            vm.OnNavigatedTo(null);
        }

        ListViewModel = vm;
    }

    /// <summary>
    /// The new list may already hold rows. So after moving the subscription, the rows are observed
    /// again and the count is refreshed.
    /// </summary>
    partial void OnListViewModelChanged(CustomDataGridViewModel? oldValue, CustomDataGridViewModel? newValue)
    {
        if (oldValue is not null)
        {
            oldValue.PropertyChanged -= OnListViewModelPropertyChanged;
        }

        if (newValue is not null)
        {
            newValue.PropertyChanged += OnListViewModelPropertyChanged;
        }

        ObserveItems(newValue?.ItemsSource);
        UpdateSelectedHinweisCount();
    }
}
