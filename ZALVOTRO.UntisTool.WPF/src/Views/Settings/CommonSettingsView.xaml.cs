/*
 * Resolves the user, Untis and application settings objects from the app's services once at
 * construction. It exposes them as properties and uses itself as DataContext, so XAML bindings
 * edit those objects directly.
 */
using Microsoft.Extensions.Options;

using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Models;

using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Views.Settings;

internal partial class CommonSettingsView : UserControl
{
    public UserSettings UserSettings { get; } = App.GetService<ISetting<UserSettings>>().Value;

    public UntisSettings UntisSettings { get; } = App.GetService<ISetting<UntisSettings>>().Value;

    public AppSettings AppSettings { get; } = App.GetService<IOptions<AppSettings>>().Value;

    public CommonSettingsView()
    {
        InitializeComponent();
        DataContext = this;
    }
}
