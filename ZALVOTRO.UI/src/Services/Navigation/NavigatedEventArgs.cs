/*
 * Immutable event data sent after navigation, holding the target view-model type, the resolved
 * page type and the optional parameter.
 */
namespace ZALVOTRO.UI.Services.Navigation;

public sealed class NavigatedEventArgs : EventArgs {
    public Type ViewModelType { get; }
    public object? Parameter { get; }
    public Type SourcePageType { get; }

    public NavigatedEventArgs(Type viewModelType, Type sourcePageType, object? parameter) {
        ViewModelType = viewModelType;
        Parameter = parameter;
        SourcePageType = sourcePageType;
    }
}
