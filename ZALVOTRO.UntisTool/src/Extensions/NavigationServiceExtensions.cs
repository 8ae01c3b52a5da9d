/*
 * Copies the query into a new ObservableCollection, so it is enumerated once when the call is
 * made. It then navigates to DataGridViewModel with that snapshot as the parameter and returns the
 * navigation service's bool result.
 */
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UntisTool.ViewModels;
using System.Collections.ObjectModel;

namespace ZALVOTRO.UntisTool.Extensions;

internal static class NavigationServiceExtensions
{
    public static bool NavigateToDataGrid<T>(
            this INavigationService navigationService,
            string frameKey,
            IEnumerable<T> query)
        {
            return navigationService.NavigateTo<DataGridViewModel>(new ObservableCollection<T>(query));
        }
}
