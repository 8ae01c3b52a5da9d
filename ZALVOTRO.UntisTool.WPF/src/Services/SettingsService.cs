/*
 * Opens the options window, persists all settings when the window reports success, and adds or
 * removes the WebUntis options page according to bit 1 of the licence's module mask.
 * LicenceChanged only alters the page list when its presence does not match the licence.
 */
using ZALVOTRO.Configuration.Windows;

using Microsoft.Extensions.DependencyInjection;

using ZALVOTRO.UI.Windows.Configuration;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Crypt;

namespace ZALVOTRO.UntisTool.WPF.Services;

/// <summary>
/// Der SettingsService sorgt für das öffnen des Optionenfenster
/// </summary>
internal class SettingsService(ISettings settings) : ISettingsService
{
    private const int WebUntisModule = 1;

    private readonly ISettings _settings = settings;

    public async void OpenSettings(string optionPath)
    {
        // A null path becomes an empty string. ConfigureAwait(true) resumes on the calling UI
        // context, so Save runs there after the window closes.
        bool result = await OptionWindow.ExecuteAsync(optionPath ?? string.Empty).ConfigureAwait(true);

        if(result)
        {
            _settings.Save();
        }
    }

    public void LicenceChanged(Licence licence)
    {
        FrameNode? frameNode = OptionWindow.Pages.FindOrDefault("WebUntis") as FrameNode;
        // The page is added only when it is missing and the licence includes the module. For
        // example, Modules 3 gives 3 & 1 = 1, so the page is added. Modules 2 gives 0, so an
        // existing page is removed.
        if (null == frameNode && WebUntisModule == (licence.Modules & WebUntisModule))
        {
            OptionWindow.Pages.Add("WebUntis", "/Modul/WebUntis/Views/WebUntisSettingsPage.xaml");
        }
        else if (null != frameNode && (licence.Modules & WebUntisModule) is null or 0)
        {
            OptionWindow.Pages.Remove("WebUntis");
        }
    }
}
