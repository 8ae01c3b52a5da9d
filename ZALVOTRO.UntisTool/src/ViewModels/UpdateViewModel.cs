using System.Net.Http;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.UntisTool.Services.Update;

namespace ZALVOTRO.UntisTool.ViewModels;

/// <summary>Dialog mit Versionshinweis und Installation.</summary>
public sealed partial class UpdateViewModel
    : ObservableObject, IDisposable
{
  private readonly UpdateInfo _info;
  private readonly UpdateClient _client;
  private readonly IUpdateEnvironment _environment;
  private readonly IApplicationService _applicationService;
  private CancellationTokenSource? _downloadCancellation;

  /// <summary>Erzeugt das ViewModel für den Update-Dialog.</summary>
  public UpdateViewModel(
    UpdateInfo info,
    System.Version installedVersion,
    UpdateInstallMode installMode,
    UpdateClient client,
    IUpdateEnvironment environment,
    IApplicationService applicationService)
  {
    ArgumentNullException.ThrowIfNull(info);
    ArgumentNullException.ThrowIfNull(installedVersion);
    _info = info;
    _client = client ?? throw new System.ArgumentNullException(nameof(client));
    _environment = environment ?? throw new System.ArgumentNullException(nameof(environment));
    _applicationService = applicationService
                          ?? throw new System.ArgumentNullException(nameof(applicationService));
    InstalledVersion = installedVersion.ToString();
    NewVersion = info.Version.ToString();
    InstallMode = installMode;
  }

  /// <summary>Eigene Version.</summary>
  public string InstalledVersion { get; }

  /// <summary>Verfügbare Version.</summary>
  public string NewVersion { get; }

  /// <summary>Wie eine Installation an diesem Platz ablaeuft.</summary>
  public UpdateInstallMode InstallMode { get; }

  /// <summary>Kennzeichnet ein kritisches Update.</summary>
  public bool IsMandatory => _info.Mandatory;

  /// <summary>Kennzeichnet, ob ein Änderungsprotokoll hinterlegt ist.</summary>
  public bool HasChangelog => _info.ChangelogUrl is not null;

  /// <summary>Kennzeichnet, ob die Installation aus dem Dialog angestossen werden kann.</summary>
  public bool CanInstall
    => InstallMode is UpdateInstallMode.Direct
       or UpdateInstallMode.AdminCredentialsRequired;

  /// <summary>Kennzeichnet den Fall, in dem die Schul-IT zustaendig ist.</summary>
  public bool IsSchulItHinweis => !CanInstall;

  /// <summary>Hinweis zum Ablauf bei der ausgewaehlten Installation.</summary>
  public string Hinweis
    => InstallMode switch
    {
      UpdateInstallMode.Direct
        => "Das Programm wird für die Installation beendet und danach neu gestartet. "
           + "Bitte speichern Sie vorher Ihre Arbeit.",
      UpdateInstallMode.AdminCredentialsRequired
        => "Für die Installation sind Administratorrechte erforderlich. Windows fragt "
           + "nach der Anmeldung eines Administrators – wenden Sie sich gegebenenfalls "
           + "an Ihre Schul-IT.",
      UpdateInstallMode.TerminalServer
        => "Auf einem Terminalserver wird das Update von der Schul-IT installiert. "
           + "Bitte geben Sie ihr Bescheid.",
      UpdateInstallMode.DisabledByPolicy
        => "Updates werden von Ihrer Schul-IT verteilt. Bitte geben Sie ihr Bescheid.",
      _ => string.Empty
    };

  /// <summary>Kennzeichnet laufende Arbeit.</summary>
  [ObservableProperty]
  [NotifyCanExecuteChangedFor(nameof(InstallCommand))]
  public partial bool IsBusy { get; private set; }

  /// <summary>Gemeldeter Fortschritt in Prozent.</summary>
  [ObservableProperty]
  public partial double Progress { get; private set; }

  /// <summary>Aktuelle Meldung zum Ablauf.</summary>
  [ObservableProperty]
  public partial string? Status { get; private set; }

  /// <summary>Meldung bei einem Fehler.</summary>
  [ObservableProperty]
  [NotifyPropertyChangedFor(nameof(HasFehler))]
  public partial string? Fehler { get; private set; }

  /// <summary>Kennzeichnet den Fehlerfall zur Listenbindung.</summary>
  public bool HasFehler => !string.IsNullOrEmpty(Fehler);

  /// <summary>Voraussetzung für die Installations-Schaltfläche.</summary>
  private bool CanExecuteInstall() => CanInstall && !IsBusy;

  /// <summary>Laedt das Installationsprogramm und stoesst die Installation an.</summary>
  [RelayCommand(CanExecute = nameof(CanExecuteInstall))]
  private async Task InstallAsync()
  {
    // The previous error is cleared and progress reset before IsBusy turns true, so the dialog
    // never shows a stale failure while a new download runs.
    Fehler = null;
    Progress = 0;
    IsBusy = true;
    // Any earlier token source is released before a new one replaces it, so repeated installs
    // never leave an undisposed source behind. CancelDownload always targets the current one.
    _downloadCancellation?.Dispose();
    _downloadCancellation = new CancellationTokenSource();
    try
    {
      Status = "Das Update wird heruntergeladen …";
      IProgress<double> fortschritt
        = new System.Progress<double>(value => Progress = value * 100);
      // ConfigureAwait(true) keeps the continuation on the UI thread, because the following lines
      // set bound properties and may shut the application down.
      string download = await _client.DownloadAsync(
          _info, fortschritt, _downloadCancellation.Token)
        .ConfigureAwait(true);

      Status = "Die Installation wird gestartet …";
      // Abbruch der Windows-Berechtigungsabfrage: die Installation wird nicht erzwungen.
      if (!_environment.StartInstaller(download))
      {
        Fehler = "Die Installation wurde abgebrochen. Ohne Administratorrechte kann das "
                 + "Update nicht installiert werden – bitte wenden Sie sich an Ihre Schul-IT.";
        // The busy state is still reset by the finally block on this early return, so the install
        // button becomes usable again.
        return;
      }

      // Shutdown only runs once the installer has actually started, so the running program never
      // blocks the files the installer replaces.
      _applicationService.Shutdown(0);
    }
    catch (System.OperationCanceledException) when (_downloadCancellation.IsCancellationRequested)
    {
      // Vom Nutzer abgebrochen: kein Fehler.
    }
    catch (Exception ex) when (ex is HttpRequestException or IOException or InvalidDataException
                or UnauthorizedAccessException or TaskCanceledException)
    {
      // TaskCanceledException reaches this branch only when the user did not cancel, for example
      // through an HTTP timeout, so it is reported as a download failure.
      Fehler = "Das Update konnte nicht heruntergeladen werden: " + ex.Message;
    }
    finally
    {
      // Status and busy state are reset on every outcome: success before shutdown, user cancel,
      // handled error and an unhandled exception.
      Status = null;
      IsBusy = false;
    }
  }

  /// <summary>Öffnet das Änderungsprotokoll im Webbrowser.</summary>
  [RelayCommand]
  private void OpenChangelog()
  {
    // Without a changelog address the command does nothing; HasChangelog lets the view hide the
    // button in that case.
    if (_info.ChangelogUrl is not null)
    {
      _environment.OpenUrl(_info.ChangelogUrl);
    }
  }

  /// <summary>Öffnet die Download-Seite im Webbrowser.</summary>
  [RelayCommand]
  private void OpenDownload() => _environment.OpenUrl(_info.DownloadUrl);

  /// <summary>Bricht einen laufenden Download ab.</summary>
  public void CancelDownload() => _downloadCancellation?.Cancel();

  /// <inheritdoc />
  public void Dispose() => _downloadCancellation?.Dispose();
}
