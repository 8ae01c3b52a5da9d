using System.Windows;

namespace ZALVOTRO.UntisTool.WPF.Modul.LBV.Views;

/// <summary>
///     Interaction logic for NachweisView.xaml
/// </summary>
internal partial class NachweisView : Window
{
    /// <summary>
    /// Creates the window and loads its XAML-defined content.
    /// </summary>
    public NachweisView()
    {
        this.InitializeComponent();
    }
}
