using System.Windows.Controls;
using ZALVOTRO.UI.Contracts.Views;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Views;

/// <summary>
///     Interaction logic for UntisEinstellungenView.xaml
/// </summary>
internal partial class UntisEinstellungenView : UserControl, IView<UntisEinstellungenViewModel>
{
    /// <summary>
    /// Creates the view for the plan settings dialog, resolved through IView.
    /// </summary>
    public UntisEinstellungenView()
    {
        this.InitializeComponent();
    }
}
