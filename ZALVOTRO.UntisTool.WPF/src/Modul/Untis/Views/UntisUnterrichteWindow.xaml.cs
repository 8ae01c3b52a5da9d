using System.Windows;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Views;

/// <summary>
///     Interaction logic for UntisUnterrichteWindow.xaml
/// </summary>
internal partial class UntisUnterrichteWindow : Window
{
    /// <summary>
    /// Loads its XAML, then passes the initialized window to PlanWindowCloser.Attach; it holds no
    /// other logic.
    /// </summary>
    public UntisUnterrichteWindow()
    {
        this.InitializeComponent();
        PlanWindowCloser.Attach(this);
    }
}
