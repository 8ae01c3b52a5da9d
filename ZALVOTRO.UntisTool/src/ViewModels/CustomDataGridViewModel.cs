/*
 * Base for list view models that feed a data grid. Subclasses build a new item collection in
 * GetItemSource, and this class loads it into ItemsSource on navigation and again on each
 * PlanPeriodeChangedMessage. When the view is navigated away from, rows that implement IDisposable
 * are disposed. Rows that implement IHasHinweise are counted for Hinweise.
 */
namespace ZALVOTRO.UntisTool.ViewModels;

using System;
using System.Collections;
using System.Linq;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Extensions.Logging;

using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UntisTool.Messages;

public abstract partial class CustomDataGridViewModel : ObservableObject, INavigationAware, IRecipient<PlanPeriodeChangedMessage>
{
    protected abstract IEnumerable GetItemSource();

    protected ILogger Logger { get; }

    protected CustomDataGridViewModel(ILogger logger)
    {
        Logger = logger;
        // The weak messenger lets a period change rebuild ItemsSource without keeping this
        // instance alive.
        WeakReferenceMessenger.Default.Register<PlanPeriodeChangedMessage>(this);
    }

    public virtual void OnNavigatedFrom()
    {
        Logger.LogMethod();

        if (ItemsSource is not null)
        {
            foreach (var item in ItemsSource)
            {
                (item as IDisposable)?.Dispose();
            }
        }
    }

    public virtual void OnNavigatedTo(object? extraData)
    {
        Logger.LogMethod();

        // Items passed in by the caller are used first. A null or non-enumerable extraData falls
        // back to a newly built source.
        ItemsSource = extraData as IEnumerable ?? GetItemSource();
    }

    public void Receive(PlanPeriodeChangedMessage message) => ItemsSource = GetItemSource();

    [ObservableProperty]
    public partial IEnumerable? ItemsSource { get; set; }

    public int CountHinweise()
    {
        // Counts from a separate set of rows built only for this purpose, so the displayed
        // ItemsSource is left untouched. The finally block disposes that set even if counting
        // throws.
        var materialized = GetItemSource().Cast<object>().ToList();
        try
        {
            return GetHinweisCount(materialized);
        }
        finally
        {
            foreach (var disposable in materialized.OfType<IDisposable>())
            {
                disposable.Dispose();
            }
        }
    }

    public virtual int GetHinweisCount(IEnumerable? items) => CountRowsWithHinweise(items);

    /// <summary>
    /// Items that do not implement IHasHinweise are ignored. A null source gives 0.
    /// </summary>
    public static int CountRowsWithHinweise(IEnumerable? items) => items?.OfType<IHasHinweise>().Count(i => i.Hinweise.HasAny) ?? 0;
}
