/*
 * Resolves the LBV settings from the App services before the constructor body runs, then sets
 * itself as data context so its XAML binds through LBVSettings.
 */
using System.Windows.Controls;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Modul.LBV.Models;

namespace ZALVOTRO.UntisTool.WPF.Modul.LBV.Views.Settings;

/// <summary>
///     Interaction logic for LBVSettingsTeilzeitView.xaml
/// </summary>
internal sealed partial class LBVSettingsTeilzeitView : UserControl
{
    public LBVSettingsTeilzeitView()
    {
        this.InitializeComponent();
        DataContext = this;
    }

    public LBVSettings LBVSettings { get; } = App.GetService<ISetting<LBVSettings>>().Value;
}
