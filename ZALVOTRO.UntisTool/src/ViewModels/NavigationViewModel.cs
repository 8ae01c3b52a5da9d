/*
 * Empty abstract base that adds nothing to ObservableObject.
 */
using ZALVOTRO.UI.Contracts.Navigation;

using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALVOTRO.UntisTool.ViewModels;

public abstract class NavigationViewModel : ObservableObject
{
    protected NavigationViewModel()
    {
    }
}
