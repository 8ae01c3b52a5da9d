/*
 * Callbacks a view model receives when it is navigated away from or navigated to with extra data.
 */
namespace ZALVOTRO.UI.Contracts.Navigation;
public interface INavigationAware {
    void OnNavigatedFrom();

    void OnNavigatedTo(object extraData);
}
