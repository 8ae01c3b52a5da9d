using System.Windows;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Views;

/// <summary>
///     Interaction logic for UntisDataWindow.xaml
/// </summary>
internal partial class UntisDataWindow : Window
{
    /// <summary>
    /// Creates the list window and hooks it to PlanWindowCloser after its content loads.
    /// </summary>
    public UntisDataWindow()
    {
        this.InitializeComponent();
        PlanWindowCloser.Attach(this);
    }
}
