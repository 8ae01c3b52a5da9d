/*
 * Exposes the application, user and Untis settings objects resolved from the app's services and
 * sets itself as DataContext, so XAML bindings edit them in place.
 */
using Microsoft.Extensions.Options;

using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Models;

using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Views.Settings;

internal partial class UntisSettingsView : UserControl
{
    public AppSettings AppSettings { get; } = App.GetService<IOptions<AppSettings>>().Value;

    public UserSettings UserSettings { get; } = App.GetService<ISetting<UserSettings>>().Value;

    public UntisSettings UntisSettings { get; } = App.GetService<ISetting<UntisSettings>>().Value;

    public UntisSettingsView()
    {
        InitializeComponent();
        DataContext = this;
    }
}
