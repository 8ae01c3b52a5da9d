/*
 * Supplies a data grid page with its items. OnNavigatedTo takes the navigation extra data as
 * ItemsSource when it is an IEnumerable and otherwise keeps the previous source. OnNavigatedFrom
 * disposes each item implementing IDisposable, which for mapping view models ends their model
 * subscriptions.
 */
using System.Collections;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.UI.Contracts.Navigation;

namespace ZALVOTRO.UntisTool.ViewModels;
public sealed partial class DataGridViewModel : ObservableObject, INavigationAware
{
    readonly ILogger<DataGridViewModel> _logger;
    public DataGridViewModel(ILogger<DataGridViewModel> logger)
    {
        this._logger = logger;
    }

    public void OnNavigatedFrom()
    {
        _logger.LogMethod(LogLevel.Debug);
        if (ItemsSource != null)
        {
            foreach (var item in ItemsSource)
            {
                if (item is IDisposable disp)
                {
                    disp.Dispose();
                }
            }
        }
    }

    public void OnNavigatedTo(object extraData)
    {
        _logger.LogMethod(LogLevel.Debug);
        if (extraData is IEnumerable ies)
        {
            ItemsSource = ies;
        }
    }

    [ObservableProperty]
    IEnumerable? _itemsSource;
}
