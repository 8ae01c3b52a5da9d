/*
 * Loads its XAML and is marked by IView<JahrQuartalViewModel> as the view for that view model
 * type; it has no logic of its own.
 */
using System.Windows.Controls;
using ZALVOTRO.UI.Contracts.Views;
using ZALVOTRO.UntisTool.Modul.SchILD.ViewModels;

namespace ZALVOTRO.UntisTool.WPF.Modul.SchILD.Views;

/// <summary>
///     Interaction logic for JahrQuartalPage.xaml
/// </summary>
internal partial class SelectJahrQuartalView : UserControl, IView<JahrQuartalViewModel>
{
    public SelectJahrQuartalView()
    {
        this.InitializeComponent();
    }
}
