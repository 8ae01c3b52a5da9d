using System.Windows;

namespace ZALVOTRO.UntisTool.WPF.Modul.LBV.Views;

/// <summary>
///     Interaction logic for BerichtsWindow.xaml
/// </summary>
internal partial class BerichtsWindow : Window
{
    /// <summary>
    /// Creates the report window and loads its XAML-defined content.
    /// </summary>
    public BerichtsWindow()
    {
        this.InitializeComponent();
    }
}
