/*
 * Mail options page. Most fields bind directly to the MailSettings object, but the password and
 * mail mode are kept locally. A PasswordBox password cannot be data-bound, so _passwort is filled
 * from the settings, copied into pbPassword on Loaded, and kept current by PasswordChanged.
 * UpdateSource writes the password and MailMode back into MailSettings, and only then do the two
 * edits reach the settings object.
 */
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UI.Windows.Contracts.Settings;
using ZALVOTRO.UntisTool.Models;

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Views.Settings;

internal sealed partial class MailSettingsView : UserControl, ISettingPage, INotifyPropertyChanged
{
    private string _passwort;

    private MailMode _mailMode;

    /// <summary>
    /// PropertyChanged is raised only when the value actually differs, so setting the same mode
    /// again does not refresh bindings.
    /// </summary>
    public MailMode MailMode
    {
        get => _mailMode;
        set
        {
            if (_mailMode != value)
            {
                _mailMode = value;
                PropertyChanged?.Invoke(this, new(nameof(MailMode)));
            }
        }
    }

    /// <summary>
    /// The keys are MailConnectMode values cast to int, and the values are the labels shown in the
    /// selection list.
    /// </summary>
    public Dictionary<int, string> SSLModeSource { get; } = new()
    {
        { (int)MailConnectMode.Auto, "Auto" },
        { (int)MailConnectMode.None, "kein" },
        { (int)MailConnectMode.SSL, "SSL" },
        { (int)MailConnectMode.TLS, "TLS" },
        { (int)MailConnectMode.STARTTLS, "STARTTLS" }
    };

    public MailSettings MailSettings { get; } = App.GetService<ISetting<MailSettings>>().Value;

    public MailSettingsView()
    {
        InitializeComponent();
        MailMode = MailSettings.MailMode;
        _passwort = MailSettings.SMTP.Password;
        Loaded += OnLoaded;

        pbPassword.PasswordChanged += (s, e) => { _passwort = pbPassword.Password; };

        DataContext = this;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public void UpdateSource()
    {
        MailSettings.SMTP.Password = _passwort;
        MailSettings.MailMode = MailMode;
    }

    private void OnLoaded(object s, RoutedEventArgs e)
    {
        // Assigning the password raises PasswordChanged, which writes the same value back into
        // _passwort.
        pbPassword.Password = _passwort;
    }
}
