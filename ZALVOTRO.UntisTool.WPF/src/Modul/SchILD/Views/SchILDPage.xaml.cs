using System.Windows.Controls;
using ZALVOTRO.UI.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.SchILD.Views; 

/// <summary>
/// Interaction logic for SchILDPage.xaml
/// </summary>
internal sealed partial class SchILDPage : Page
{
    /// <summary>
    /// Creates the page and loads its XAML-defined content.
    /// </summary>
    public SchILDPage()
    {
        this.InitializeComponent();
    }
}
