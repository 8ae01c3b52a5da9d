/*
 * Exposes both the user settings and the LBV settings, each resolved from the App services by a
 * property initializer, and sets itself as data context so its XAML can bind to either.
 */
using System.Windows.Controls;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Models;

namespace ZALVOTRO.UntisTool.WPF.Modul.LBV.Views.Settings;

/// <summary>
///     Interaction logic for LBVSettingsView.xaml
/// </summary>
internal sealed partial class LBVSettingsView : UserControl
{
    public LBVSettingsView()
    {
        this.InitializeComponent();
        DataContext = this;
    }

    public UserSettings UserSettings { get; } = App.GetService<ISetting<UserSettings>>().Value;


    public LBVSettings LBVSettings { get; } = App.GetService<ISetting<LBVSettings>>().Value;
}
