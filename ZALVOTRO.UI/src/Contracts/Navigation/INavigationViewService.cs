/*
 * Contract for binding a navigation container, detaching its events, and selecting or navigating
 * by view-model type.
 */
namespace ZALVOTRO.UI.Contracts.Navigation;

public interface INavigationViewService {
    void Initialize(object navigationContainer);
    void UnregisterEvents();
    object? GetSelectedItem(Type viewModelType);
    bool NavigateTo(Type viewModelType);
}
