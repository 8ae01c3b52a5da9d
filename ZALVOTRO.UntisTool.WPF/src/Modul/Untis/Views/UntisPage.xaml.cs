using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Views;

/// <summary>
/// Interaction logic for UntisPage.xaml
/// </summary>
internal partial class UntisPage : Page
{
    /// <summary>
    /// Creates the page and loads its XAML-defined content; there is no other setup.
    /// </summary>
    public UntisPage()
    {
        this.InitializeComponent();
    }
}
