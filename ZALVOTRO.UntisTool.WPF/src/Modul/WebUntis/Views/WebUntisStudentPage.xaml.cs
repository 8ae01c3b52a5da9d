/*
 * Code-behind for the WebUntis student page, which only loads its XAML-defined content when
 * constructed.
 */
using Microsoft.Extensions.DependencyInjection;

using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.WebUntis.Views
{
    public partial class WebUntisStudentPage : Page
    {
        public WebUntisStudentPage()
        {
            InitializeComponent();
        }
    }
}
