using System.Windows;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Views;

/// <summary>
///     Interaction logic for UntisVerplanteStundenWindow.xaml
/// </summary>
internal partial class UntisVerplanteStundenWindow : Window
{
    /// <summary>
    /// Creates the planned-hours window; it is not attached to PlanWindowCloser.
    /// </summary>
    public UntisVerplanteStundenWindow()
    {
        this.InitializeComponent();
    }
}
