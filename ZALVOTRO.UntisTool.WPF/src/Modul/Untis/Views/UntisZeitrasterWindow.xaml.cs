using System.Windows;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Views;

/// <summary>
///     Interaction logic for UntisZeitrasterWindow.xaml
/// </summary>
internal partial class UntisZeitrasterWindow : Window
{
    /// <summary>
    /// Loads its XAML, then passes the initialized window to PlanWindowCloser.Attach.
    /// </summary>
    public UntisZeitrasterWindow()
    {
        this.InitializeComponent();
        PlanWindowCloser.Attach(this);
    }
}
