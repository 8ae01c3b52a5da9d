/*
 * Code-behind for a WPF page that only loads its XAML-defined content in the constructor.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.WebUntis.Views
{
    internal partial class WebUntisPage : Page
    {
        public WebUntisPage()
        {
            InitializeComponent();
        }
    }
}
