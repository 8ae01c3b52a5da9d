using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.Support.Views;

/// <summary>
///     Interaction logic for SupportPage.xaml
/// </summary>
internal partial class SupportPage : Page
{
    /// <summary>
    /// Creates the support page and loads its XAML-defined content.
    /// </summary>
    public SupportPage()
    {
        this.InitializeComponent();
    }
}
