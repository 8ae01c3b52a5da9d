using System.Net.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Services.Update;

/// <summary>
/// Sucht nach Updates (beim Start im Hintergrund oder auf Wunsch) und zeigt ein neueres Update im
/// Update-Dialog an, der es als MSI herunterlädt und installiert.
/// </summary>
public sealed partial class MsiUpdateService : IUpdateService
{
    private readonly UpdateClient _client;
    private readonly IUpdateEnvironment _environment;
    private readonly IViewDialogService _viewDialogService;
    private readonly IApplicationService _applicationService;
    private readonly IMessageBoxService _messageBoxService;
    private readonly ISetting<UserSettings> _userSettings;
    private readonly IOptions<AppSettings> _appSettings;
    private readonly ILogger<MsiUpdateService> _logger;

    /// <summary>
    /// Erzeugt den Dienst.
    /// </summary>
    public MsiUpdateService(UpdateClient client,
        IUpdateEnvironment environment,
        IViewDialogService viewDialogService,
        IApplicationService applicationService,
        IMessageBoxService messageBoxService,
        ISetting<UserSettings> userSettings,
        IOptions<AppSettings> appSettings,
        ILogger<MsiUpdateService> logger)
    {
        _client = client;
        _environment = environment;
        _viewDialogService = viewDialogService;
        _applicationService = applicationService;
        _messageBoxService = messageBoxService;
        _userSettings = userSettings;
        _appSettings = appSettings;
        _logger = logger;
    }

    /// <summary>
    /// Wie eine Installation an diesem Platz abläuft.
    /// </summary>
    public UpdateInstallMode InstallMode
        => _environment.IsUpdateDisabledByPolicy ? UpdateInstallMode.DisabledByPolicy
         : _environment.IsTerminalServer ? UpdateInstallMode.TerminalServer
         : _environment.IsAdministrator ? UpdateInstallMode.Direct
         : UpdateInstallMode.AdminCredentialsRequired;

    /// <inheritdoc />
    public void CheckForUpdatesManual() => _ = CheckAsync(manual: true);

    /// <inheritdoc />
    public void StartBackgroundCheck()
    {
        // Abgeschaltet durch die Anwendungseinstellung oder den Benutzer.
        if (_appSettings.Value.DisableAutoUpdate || _userSettings.Value?.AutoUpdate == false)
            return;

        _ = CheckAsync(manual: false);
    }

    /// <summary>
    /// Prüft auf ein neueres Update und zeigt es an. Bei der manuellen Prüfung erfährt der
    /// Benutzer auch, dass kein Update vorliegt oder die Prüfung scheiterte; im Hintergrund wird
    /// ein Fehler nur protokolliert.
    /// </summary>
    private async Task CheckAsync(bool manual)
    {
        try
        {
            UpdateInfo info = await _client.GetUpdateInfoAsync().ConfigureAwait(true);
            Version installed = _environment.InstalledVersion;
            if (info.Version <= installed)
            {
                if (manual)
                    await _messageBoxService.InformationAsync("Es gibt kein Update. Bitte versuchen Sie es später noch einmal.", "Kein Update erhältlich").ConfigureAwait(true);
                return;
            }

            using UpdateViewModel viewModel = new(info, installed, InstallMode, _client, _environment, _applicationService);
            await _viewDialogService.ShowDialogAsync(viewModel, title: "Update verfügbar").ConfigureAwait(true);
        }
        catch (Exception ex) when (ex is HttpRequestException or FormatException or TaskCanceledException or IOException)
        {
            LogCheckFailed(_logger, ex);
            if (manual)
            {
                string message = ex is HttpRequestException
                    ? "Es konnte keine Verbindung zum Update-Server hergestellt werden."
                    : "Update-Fehler: " + ex.Message;
                await _messageBoxService.InformationAsync(message, "Fehler").ConfigureAwait(true);
            }
        }
    }

    [LoggerMessage(Level = LogLevel.Warning, Message = "Die Suche nach Updates ist fehlgeschlagen.")]
    static partial void LogCheckFailed(ILogger logger, Exception exception);
}
