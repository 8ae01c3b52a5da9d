/*
 * Resolves the SchILD settings from the App services before the constructor body runs, then sets
 * itself as data context so its XAML binds through SchildSettings.
 */
using System.Windows.Controls;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Modul.SchILD.Models;

namespace ZALVOTRO.UntisTool.WPF.Modul.SchILD.Views;

/// <summary>
/// Interaction logic for SchildSettingsView.xaml
/// </summary>
internal partial class SchildSettingsView : UserControl
{
    public SchildSettings SchildSettings { get; } = App.GetService<ISetting<SchildSettings>>().Value;

    public SchildSettingsView()
    {
        InitializeComponent();
        DataContext = this;
    }
}
