/*
 * Backs the support page: each [RelayCommand] method becomes a generated command that opens a file
 * or folder dialog through the dialog service. Only when the user picks a path is that path handed
 * to SupportService for an export, an import or the support archive. Dialogs and message boxes are
 * awaited with ConfigureAwait(true), so the follow-up call runs on the captured UI context. Two
 * commands depend on the loaded Stundenplan (its active state or a set Periode), and the
 * remote-support command is enabled and shown according to flags read from AppSettings.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.UntisTool.Modul.Support.Services;
using ZALVOTRO.UntisTool.Modul.Untis.Models;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.ViewModels;
using System.IO;
using System.Threading.Tasks;

namespace ZALVOTRO.UntisTool.Modul.Support.ViewModels;

/// <summary>
/// Bietet dem Benutzer die Möglichkeit amtliche Fächer und GPU-Sachen zu importieren oder exportieren. Weiter kann hier eine Supportdatei für den Entwickler des UntisTools erstellt werden.
/// </summary>
/// <param name="supportService">Dient als Verbindung zu den Aktionen des Benutzers.</param>
/// <param name="fileDialogService">Ermöglicht das Speichern und Öffnen von Dateien und deren Speicherort.</param>
/// <param name="messageBoxService">Dient zur Anzeige von Meldungen an den Benutzer.</param>
/// <param name="updateService">Dient zur Prüfung auf Updates.</param>
/// <param name="stundenplan">Der Untisstundenplan, welcher zur Laufzeit (Kontext des Programms) geladen ist.</param>
/// <param name="untisSettings">Dient zum Zugriff auf Benutzerbelange.</param>
/// <param name="appSettings">Enthält Programminterne Daten.</param>
/// <param name="logger">Dient zur Protokollnachverfolgung.</param>
public sealed partial class SupportViewModel(SupportService supportService, IFileDialogService fileDialogService, IMessageBoxService messageBoxService, IUpdateService updateService, Stundenplan stundenplan, ISetting<UntisSettings> untisSettings, IOptions<AppSettings> appSettings, ILogger<SupportViewModel> logger) : ModulViewModel(logger)
{
    private readonly SupportService _supportService = supportService;
    private readonly IFileDialogService _fileDialogService = fileDialogService;
    private readonly IMessageBoxService _messageBoxService = messageBoxService;
    private readonly IUpdateService _updateService = updateService;
    private readonly Stundenplan _stundenplan = stundenplan;
    private readonly ISetting<UntisSettings> _untisSettings = untisSettings;
    private readonly IOptions<AppSettings> _appSettings = appSettings;

    /// <summary>
    /// Ruft den Inhalt bzw. ein Titel-Text (hier statisch) ab.
    /// </summary>
    public static string Content => "Hier erhalten Sie Unterstützung zu verschiedenen Themen rund um die Nutzung des UntisTool. Sie können hier z.B. die amtlichen Fächer zu Untis exportieren, die GPU-Daten importieren oder exportieren, die Supportdaten für den Support erstellen oder direkt TeamViewer starten.";

    #region Commands...

    /// <summary>
    /// Generated as CheckForUpdateCommand, which only delegates to the update service's manual
    /// check.
    /// </summary>
    [RelayCommand]
    private void CheckForUpdate() => _updateService.CheckForUpdatesManual();

    [RelayCommand]
    private void ChangeLog() => _supportService.ChangeLogExecute();

    /// <summary>
    /// The command parameter is a file code that must be non-null and one of the three codes in the
    /// switch; any other value throws before a dialog opens.
    /// </summary>
    [RelayCommand]
    private async Task ExportGPU(string parameter)
    {
        Logger.LogMethod(new { parameter });

        ArgumentException.ThrowIfNullOrEmpty(parameter);

        // Maps the code to a title; for example "GPU018" gives "Ferien", so the dialog suggests
        // "GPU018.TXT" with the caption "Export DIF-Datei Ferien".
        string dateiTitel = parameter switch
        {
            "GPU012" => "Absenzgründe",
            "GPU018" => "Ferien",
            "GPU021" => "Anrechnungsgründe",
            _ => throw new System.InvalidOperationException($"Kann GPU \"{parameter}\" nicht importieren!"),
        };

        PickFileOptions options = new(parameter + ".TXT", "Export DIF-Datei " + dateiTitel, Filter: "Export DIF-Datei (*.TXT)|*.TXT|Alle Dateien (*.*)|*.*", ".TXT");

        string? fileName = await _fileDialogService.PickSaveFileAsync(options).ConfigureAwait(true);

        // A cancelled dialog returns null, and then nothing is exported.
        if (fileName is not null)
            _supportService.ExportNRWGPU(parameter, fileName);
    }

    [RelayCommand]
    private async Task ExportSchildFaecher()
    {
        Logger.LogMethod();

        // The folder browser starts in the directory of the configured program path after
        // environment variables are expanded; for example a setting of
        // "%ProgramFiles%\App\prog.exe" opens at the expanded "...\App" folder.
        BrowseFolderOptions options = new(Path.GetDirectoryName(System.Environment.ExpandEnvironmentVariables(_untisSettings.Value.Program)), "Untis Programm Verzeichnis");

        string? pfad = await _fileDialogService.BrowseFolderAsync(options).ConfigureAwait(true);

        // Only UnauthorizedAccessException is caught and shown as a warning. The success message
        // appears only after the export call has returned, and any other exception leaves the
        // method.
        if (pfad is not null)
            try
            {
                _supportService.ExportSchildFächer(pfad);
                await _messageBoxService.InformationAsync("Export erfolgreich!", "Export amtliche Fächer zu Untis").ConfigureAwait(true);
            }
            catch (System.UnauthorizedAccessException uae)
            {
                await _messageBoxService.WarningAsync(uae.Message, "Export amtliche Fächer zu Untis").ConfigureAwait(true);
            }
    }

    /// <summary>
    /// Executable only while the timetable is active; the generated command reads this property as
    /// its CanExecute.
    /// </summary>
    private bool ExportDistanzRaeumeCanExecute => _stundenplan.IsActive;

    [RelayCommand(CanExecute = nameof(ExportDistanzRaeumeCanExecute))]
    public async Task ExportDistanzRaeume()
    {
        Logger.LogMethod();

        // Unlike the other save dialogs, this one suggests the fixed name "GPU005.TXT" and starts
        // in the user's Documents folder.
        PickFileOptions options = new("GPU005.TXT", "Export DIF-Datei Distanz-Räume", "Textdateien (*.txt)|*.txt|Alle Dateien (*.*)|*.*", ".TXT", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));

        string? fileName = await _fileDialogService.PickSaveFileAsync(options).ConfigureAwait(true);

        if (fileName is not null)
            _supportService.ExportDistanzräume(fileName);
    }

    /// <summary>
    /// Import counterpart of ExportGPU: only "GPU014" is accepted, and the chosen file is read into
    /// the loaded Stundenplan through the static SupportService.ImportGPU.
    /// </summary>
    [RelayCommand(CanExecute = nameof(ImportGPUCanExecute))]
    private async Task ImportGPU(string parameter)
    {
        Logger.LogMethod();

        if (string.IsNullOrEmpty(parameter))
            throw new System.ArgumentException($"\"{nameof(parameter)}\" kann nicht NULL oder leer sein.", nameof(parameter));

        string dateiTitel;
        switch (parameter)
        {
            case "GPU014":
                dateiTitel = "Vertretungen";
                break;
            default:
                throw new System.InvalidOperationException($"Kann GPU \"{parameter}\" nicht importieren!");
        }

        PickFileOptions options = new(parameter + ".TXT", "Import DIF-Datei " + dateiTitel, Filter: "Import DIF-Datei (*.TXT)|*.TXT|Alle Dateien (*.*)|*.*", ".TXT");

        // Uses an open dialog for one existing file instead of a save dialog.
        string? fileName = await _fileDialogService.PickSingleFileAsync(options).ConfigureAwait(true);

        if (fileName is not null)
            SupportService.ImportGPU(_stundenplan, parameter, fileName);
    }

    /// <summary>
    /// Requires a parameter and a set Periode on the timetable, so the import stays disabled until
    /// a period is present.
    /// </summary>
    private bool ImportGPUCanExecute(string parameter) => parameter is not null && _stundenplan.Periode != null;

    [RelayCommand]
    private async Task SupportDaten()
    {
        Logger.LogMethod();

        PickFileOptions options = new("PUT_SupportDaten.zip", "Supportdatei speichern unter...", "Zip Archiv (*.zip)|*.zip|Alle Dateien (*.*)|*.*", ".zip", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));

        string? fileName = await _fileDialogService.PickSaveFileAsync(options).ConfigureAwait(true);

        // Passes the loaded timetable's file name together with the chosen zip target.
        if (fileName is not null)
            _supportService.SupportDatenExecute(_stundenplan.FileName, fileName);
    }

    /// <summary>
    /// The generator drops the Async suffix from the method name when it names the command
    /// property.
    /// </summary>
    [RelayCommand(CanExecute = nameof(TeamViewerCanExecute))]
    private async Task TeamViewerAsync()
    {
        // A false result from the static launcher leads to a warning that lists the expected path
        // and the download address held by SupportService.
        if (!SupportService.TeamViewer())
            await _messageBoxService.WarningAsync($"TeamViewer QuickSupport wurde nicht gefunden:{System.Environment.NewLine}{SupportService.TeamViewerPath}{System.Environment.NewLine}{System.Environment.NewLine}Die Datei kann unter {SupportService.TeamViewerDownloadUrl} heruntergeladen werden.", "Fernwartung").ConfigureAwait(true);
    }

    /// <summary>
    /// Enabled and Visible are separate settings, so the button can be shown but disabled.
    /// </summary>
    private bool TeamViewerCanExecute() => _appSettings.Value.TeamViewer.Enabled;

    public bool TeamViewerVisible => _appSettings.Value.TeamViewer.Visible;

    #endregion Commands...
}
