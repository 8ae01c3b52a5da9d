using System.Windows;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Views;

/// <summary>
///     Interaction logic for UntisCustomWindow.xaml
/// </summary>
internal partial class UntisCustomWindow : Window
{
    /// <summary>
    /// Creates the list window and hooks it to PlanWindowCloser after its content loads.
    /// </summary>
    public UntisCustomWindow()
    {
        this.InitializeComponent();
        PlanWindowCloser.Attach(this);
    }
}
