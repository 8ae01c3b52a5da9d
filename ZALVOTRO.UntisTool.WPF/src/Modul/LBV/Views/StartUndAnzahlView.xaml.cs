/*
 * Loads its XAML and is marked by IView<StartUndAnzahlViewModel> as the view for that view model
 * type; it has no logic of its own.
 */
using System.Windows.Controls;
using ZALVOTRO.UI.Contracts.Views;
using ZALVOTRO.UntisTool.Modul.LBV.ViewModels;

namespace ZALVOTRO.UntisTool.WPF.Modul.LBV.Views;

/// <summary>
///     Interaction logic for StartUndAnzahlView.xaml
/// </summary>
internal partial class StartUndAnzahlView : UserControl, IView<StartUndAnzahlViewModel>
{
    public StartUndAnzahlView()
    {
        this.InitializeComponent();
    }
}
