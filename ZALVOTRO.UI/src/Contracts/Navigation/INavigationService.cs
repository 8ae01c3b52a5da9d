using ZALVOTRO.UI.Services.Navigation;

namespace ZALVOTRO.UI.Contracts.Navigation;

public interface INavigationService {

    /// <summary>
    /// Default Frame Key, das default Frame
    /// </summary>
    public const string RootFrameKey = "RootRegion";

    /// <summary>
    /// Shell Frame Key, z.B. für die Innere Navigation.
    /// </summary>
    public const string ShellFrameKey = "ShellRegion";

    /// <summary>
    /// Raised after a navigation, carrying the view model type, page type and parameter.
    /// </summary>
    event EventHandler<NavigatedEventArgs>? Navigated;

    void RegisterFrame(object frame);
    void UnregisterFrame();

    bool CanGoBack();

    bool GoBack();

    /// <summary>
    /// Returns false when navigation did not happen.
    /// </summary>
    bool NavigateTo(Type viewModelType, object? parameter = null, bool clearNavigation = false);

    /// <summary>
    /// Navigiert zu einem ViewModel vom Typ <typeparamref name="TViewModel"/>.
    /// </summary>
    /// <typeparam name="TViewModel">Ziel-ViewModel-Typ. Muss gegen <c>PageService</c> registriert sein.</typeparam>
    /// <param name="parameter">Optionaler Navigationsparameter.</param>
    /// <param name="clearNavigation">Wenn <c>true</c>, wird der Backstack gelöscht.</param>
    /// <returns><c>true</c> bei Erfolg, sonst <c>false</c>.</returns>
    bool NavigateTo<TViewModel>(object? parameter = null, bool clearNavigation = false)
        where TViewModel : class;

    void CleanNavigation();

    object? GetFrame();

    /// <summary>
    /// Leaves no page shown in the frame.
    /// </summary>
    void NavigateNowhere();
}
