/*
 * Resolves the SchILD settings from the App services in a property initializer, before the
 * constructor body runs, then sets itself as data context so its XAML binds through
 * SchildSettings.
 */
using System.Windows.Controls;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Modul.SchILD.Models;

namespace ZALVOTRO.UntisTool.WPF.Modul.SchILD.Views; 

/// <summary>
/// Interaction logic for SchildKurs42SettingsView.xaml
/// </summary>
internal sealed partial class SchildKurs42SettingsPage : UserControl
{
    public SchildSettings SchildSettings { get; } = App.GetService<ISetting<SchildSettings>>().Value;

    public SchildKurs42SettingsPage()
    {
        this.InitializeComponent();
        DataContext = this;
    }
}
