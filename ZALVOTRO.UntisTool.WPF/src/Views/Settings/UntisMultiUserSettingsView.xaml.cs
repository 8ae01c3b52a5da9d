/*
 * Multi-user options page. Settings bind through DataContext, but the password travels through
 * _passwort because a PasswordBox cannot bind. It is filled on Loaded, tracked on each change, and
 * stored back only by UpdateSource.
 */
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UI.Windows.Contracts.Settings;
using ZALVOTRO.UntisTool.Models;

using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Views.Settings;

internal partial class UntisMultiUserSettingsView : UserControl, ISettingPage
{
    private string _passwort;

    public UntisSettings UntisSettings { get; } = App.GetService<ISetting<UntisSettings>>().Value;

    public UntisMultiUserSettingsView()
    {
        InitializeComponent();

        _passwort = UntisSettings.MultiUser.Password;

        Loaded += (s, e) => { pbPasswort.Password = _passwort; };
        pbPasswort.PasswordChanged += (s, e) => { _passwort = pbPasswort.Password; };

        DataContext = this;
    }

    /// <summary>
    /// Until this runs, edits in the password box do not reach UntisSettings.MultiUser.
    /// </summary>
    public void UpdateSource() => UntisSettings.MultiUser.Password = _passwort;
}
