/*
 * Drives the static AutoUpdater library for both a manual update check and a background check at
 * application start. The constructor configures the library once: it turns error reports off,
 * hands over a detected proxy with the default network credentials, and subscribes the result
 * handler to CheckForUpdateEvent. Each Start call first sets _isManualCheck, and the handler reads
 * that flag to decide whether failures and "no update" outcomes become message boxes. Because
 * AutoUpdater is static, its settings and event subscription apply process-wide, and every
 * instance constructed adds another handler.
 */
using AutoUpdaterDotNET;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.UntisTool.Models;

using System.Net;
using System.Net.Http;

namespace ZALVOTRO.UntisTool.WPF.Services;

/// <summary>
/// Autoupdate-Komponente
/// </summary>
internal sealed class AutoUpdateService : IUpdateService
{
    /// <summary>
    /// The same update description location is passed to AutoUpdater.Start by both the manual and
    /// the background check.
    /// </summary>
    private const string UpdateUrl = "https://updates.example/wp-content/uploads/app_update.xml";

    private readonly UserSettings _userSettings;

    private readonly AppSettings _appSettings;

    private readonly IMessageBoxService _messageBoxService;

    private readonly ILogger<AutoUpdateService> _logger;

    /// <summary>
    /// True only between CheckForUpdatesManual and the end of a completed check. It lets the shared
    /// handler tell a user-triggered check apart from a silent startup check.
    /// </summary>
    private bool _isManualCheck;

    public AutoUpdateService(
        ISetting<UserSettings> userSettings,
        IOptions<AppSettings> appSettings,
        IMessageBoxService messageBoxService,
        ILogger<AutoUpdateService> logger
        )
    {
        ArgumentNullException.ThrowIfNull(userSettings);
        ArgumentNullException.ThrowIfNull(appSettings);
        // Value is read once here, so later checks use the settings objects obtained at
        // construction.
        _userSettings = userSettings.Value;
        _appSettings = appSettings.Value;
        _messageBoxService = messageBoxService ?? throw new ArgumentNullException(nameof(messageBoxService));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));

        ConfigureAutoUpdater();
    }

    /// <summary>
    /// Setzt die Optionen für den AutoUpdater
    /// </summary>
    private void ConfigureAutoUpdater()
    {
        // Starts silent, so background checks show no library error dialogs unless a manual check
        // switches reporting on.
        AutoUpdater.ReportErrors = false;

        try
        {
            using HttpClientHandler handler = new();
            // The proxy is only handed to AutoUpdater when the handler reports one. A failure
            // while probing is logged, and configuration continues without a proxy.
            if (handler.Proxy != null)
            {
                handler.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                AutoUpdater.Proxy = handler.Proxy;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Fehler beim Ermitteln des Proxies.");
        }

        AutoUpdater.CheckForUpdateEvent += AutoUpdater_CheckForUpdateEvent;
    }

    /// <summary>
    /// Eventhandler der bei jedem Update-Check angesprungen wird
    /// </summary>
    /// <param name="args">Argumente des Updates</param>
    private void AutoUpdater_CheckForUpdateEvent(UpdateInfoEventArgs args)
    {
        // A null argument means no result arrived. It is shown to the user only for a manual check
        // and is ignored silently in the background.
        if (args == null)
        {
            if (_isManualCheck)
            {
                _messageBoxService.Information("Es konnte keine Verbindung zum Update-Server hergestellt werden.", "Fehler");
            }
            return;
        }

        if (args.Error != null)
        {
            // Nothing in this class sets ReportErrors back to false after a manual check. From
            // then on, errors from background checks also pass this condition.
            if (_isManualCheck || AutoUpdater.ReportErrors)
            {
                _messageBoxService.Information("Update-Fehler: " + args.Error.Message, "Fehler");
            }
            return;
        }

        // When an update is available, the library's own form takes over. Otherwise only a manual
        // check tells the user that nothing newer exists.
        if (args.IsUpdateAvailable)
        {
            AutoUpdater.ShowUpdateForm(args);
        }
        else if (_isManualCheck)
        {
            _messageBoxService.Information("Es gibt kein Update. Bitte versuchen Sie es später noch einmal.", "Kein Update erhältlich");
        }

        // The flag is reset only here. The null and error branches return before this line, so the
        // flag keeps its value after those outcomes.
        _isManualCheck = false;
    }

    /// <summary>
    /// Führt die manuelle Updateprüfung aus
    /// </summary>
    public void CheckForUpdatesManual()
    {
        AutoUpdater.ReportErrors = true;
        _isManualCheck = true;
        AutoUpdater.Start(UpdateUrl);
    }

    /// <summary>
    /// Führt die automatische Updateprüfung beim Applikationsstart aus
    /// </summary>
    public void StartBackgroundCheck()
    {
        // Both the user's preference and the application configuration must allow it. Either one
        // can suppress the startup check.
        if (_userSettings.AutoUpdate && !_appSettings.DisableAutoUpdate)
        {
            _isManualCheck = false;
            AutoUpdater.Start(UpdateUrl);
        }
    }
}
