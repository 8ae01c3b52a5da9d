/*
 * Event data that carries only the page type involved, stored in a readonly field set at
 * construction.
 */
namespace ZALVOTRO.UI.Services.Navigation;

public class NavigationServiceEventArgs : EventArgs {
    private readonly Type sourcePageType;

    public NavigationServiceEventArgs(Type sourcePageType) {
        this.sourcePageType = sourcePageType;
    }

    public Type SourcePageType => sourcePageType;
}
