using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;

using System.Runtime.Versioning;
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.WebUntis.Views
{
    /// <summary>
    /// Interaktionslogik für die Einstellungen-Seite der WebUntis-Plattform
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal sealed partial class WebUntisSettingsPage : UserControl
    {
        /// <summary>
        /// Die Verbindungsdaten, an die die Seite bindet.
        /// </summary>
        public WebUntisSettings WebUntisSettings { get; } = App.GetService<ISetting<WebUntisSettings>>().Value;

        public WebUntisSettingsPage()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
