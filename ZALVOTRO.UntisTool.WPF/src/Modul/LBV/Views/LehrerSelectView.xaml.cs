/*
 * Loads its XAML and is marked by IView<LehrerSelectViewModel> as the view for that view model
 * type; it has no logic of its own.
 */
using System.Windows.Controls;
using ZALVOTRO.UI.Contracts.Views;
using ZALVOTRO.UntisTool.Modul.LBV.ViewModels;

namespace ZALVOTRO.UntisTool.WPF.Modul.LBV.Views;

/// <summary>
///     Interaction logic for LehrerSelectView.xaml
/// </summary>
internal partial class LehrerSelectView : UserControl, IView<LehrerSelectViewModel>
{
    public LehrerSelectView()
    {
        this.InitializeComponent();
    }
}
