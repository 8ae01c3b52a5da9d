using Microsoft.Extensions.DependencyInjection;

using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.WebUntis.Views
{
    public partial class WebUntisRuleEnginePage : Page
    {
        /// <summary>
        /// Opens the button's context menu on a normal click; a button without a context menu does
        /// nothing.
        /// </summary>
        private void AddEffectButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && null != button.ContextMenu)
            {
                // Opened by code, the menu takes its DataContext (the rule) only from a placement target.
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.IsOpen = true;
            }
        }

        public WebUntisRuleEnginePage()
        {
            InitializeComponent();
        }
    }
}
