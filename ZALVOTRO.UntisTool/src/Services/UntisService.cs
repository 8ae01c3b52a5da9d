using System.ComponentModel;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Services;

/// <summary>
/// Öffnet eine Untis-Datei (oder eine Untis-MultiUser-Datenbank): Untis exportiert die Daten in
/// das temporäre Verzeichnis, von dort werden sie in den <see cref="Stundenplan"/> eingelesen.
/// </summary>
public sealed partial class UntisService
{
    private readonly StundenplanImportService _importService;
    private readonly LastFileService _lastFileService;
    private readonly ISetting<UntisSettings> _untisSettings;
    private readonly ISetting<UserSettings> _userSettings;
    private readonly IOptions<AppSettings> _appSettings;
    private readonly ILogger<UntisService> _logger;
    private string? _pendingFileName;

    /// <summary>
    /// Erzeugt den Dienst.
    /// </summary>
    public UntisService(StundenplanImportService importService,
        LastFileService lastFileService,
        ISetting<UntisSettings> untisSettings,
        ISetting<UserSettings> userSettings,
        IOptions<AppSettings> appSettings,
        ILogger<UntisService> logger)
    {
        _importService = importService;
        _lastFileService = lastFileService;
        _untisSettings = untisSettings;
        _userSettings = userSettings;
        _appSettings = appSettings;
        _logger = logger;
    }

    /// <summary>
    /// Lässt Untis die Datei <paramref name="path"/> exportieren und liest den Export ein. Ein
    /// Import mit Fehlern bleibt offen, bis <see cref="CompleteImportAsync"/> ihn auflöst.
    /// </summary>
    /// <exception cref="WarningException">Untis fehlt, ist nicht startbar, hat nichts exportiert oder der Benutzer hat abgebrochen.</exception>
    public async Task ImportUntisFileAsync(string path, IProgress<ProgressData> progress, CancellationToken cancellationToken)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(path);
        _pendingFileName = null;

        progress?.Report(new ProgressData(Message: "Untis wird gestartet …", Caption: "Untis-Datei öffnen", IsIndeterminate: true));
        UntisProgram program = new(GetProgramPath());
        string tempDir = PrepareTempDir();

        LogExport(_logger, path, program.ProgramPath);
        try
        {
            await program.ExportAsync(tempDir, path, GetParameters(path), cancellationToken).ConfigureAwait(false);
        }
        catch (UntisExportException ex)
        {
            throw new WarningException(ex.Message);
        }
        catch (Win32Exception ex)
        {
            throw new WarningException($"Untis konnte nicht gestartet werden: \"{program.ProgramPath}\"", ex);
        }
        catch (OperationCanceledException ex)
        {
            // Abbrechen im Fortschrittsdialog: der bisherige Plan bleibt, das Programm läuft weiter.
            throw new WarningException("Das Öffnen der Untis-Datei wurde abgebrochen.", ex);
        }

        progress?.Report(new ProgressData(Message: "Die Daten werden eingelesen …", Caption: "Untis-Datei öffnen", IsIndeterminate: true));
        _importService.Import(tempDir, UntisProgram.MasterFileName);

        _pendingFileName = path;
        _lastFileService.AddLastFile(path);
    }

    /// <summary>
    /// Löst einen offenen Import auf: bei Importfehlern entscheidet der Benutzer im Dialog, ob der
    /// Plan trotzdem aktiviert oder verworfen wird.
    /// </summary>
    /// <returns><see langword="true"/>, wenn danach ein Stundenplan aktiv ist.</returns>
    public Task<bool> CompleteImportAsync() => _importService.ResolvePendingImportAsync(_pendingFileName);

    /// <summary>
    /// Bildet den Pfad der Untis-MultiUser-Datenbank aus den Einstellungen: <c>DB~Schulnummer~Schuljahr</c>.
    /// </summary>
    public string BuildLogInFileName()
    {
        UntisSettings.MultiUserSettings multiUser = _untisSettings.Value!.MultiUser;
        return $"{LastFileItem.DatabasePrefix}{multiUser.Schulnummer}~{multiUser.Schuljahr}";
    }

    /// <summary>
    /// Für eine Datenbank werden die Anmeldedaten mitgegeben.
    /// </summary>
    private IEnumerable<(string Key, string Value)>? GetParameters(string path)
    {
        if (!LastFileItem.IsDatabasePath(path))
            return null;

        UntisSettings.MultiUserSettings multiUser = _untisSettings.Value!.MultiUser;
        return [("user", multiUser.Benutzer), ("pw", multiUser.Password)];
    }

    /// <summary>
    /// Das eingetragene Untis-Programm; fehlt es, wird (wenn erlaubt) in den Programmverzeichnissen
    /// gesucht und der Fund in die Einstellungen übernommen.
    /// </summary>
    private string GetProgramPath()
    {
        UntisSettings settings = _untisSettings.Value!;
        string program = Environment.ExpandEnvironmentVariables(settings.Program);
        if (File.Exists(program))
            return program;

        if (_userSettings.Value!.UntisAutoSuche && !_appSettings.Value.DisableUntisAutoSuche
            && FindProgram() is { } found)
        {
            settings.Program = found;
            return found;
        }

        throw new WarningException($"Untis-Programm nicht gefunden! Bitte in den Optionen eintragen.\n\nAktuell eingetragen: \"{settings.Program}\"");
    }

    /// <summary>
    /// Sucht Untis.exe in den Unterordnern von "Untis" der Programmverzeichnisse; die höchste
    /// Version (Ordnername) gewinnt.
    /// </summary>
    private static string? FindProgram() =>
        new[] { Environment.SpecialFolder.ProgramFilesX86, Environment.SpecialFolder.ProgramFiles }
            .Select(folder => Path.Combine(Environment.GetFolderPath(folder), "Untis"))
            .Where(Directory.Exists)
            .SelectMany(Directory.EnumerateDirectories)
            .OrderByDescending(Path.GetFileName, StringComparer.OrdinalIgnoreCase)
            .Select(directory => Path.Combine(directory, "Untis.exe"))
            .FirstOrDefault(File.Exists);

    /// <summary>
    /// Legt das Exportverzeichnis an und leert es vorher, wenn so eingestellt.
    /// </summary>
    private string PrepareTempDir()
    {
        AppSettings appSettings = _appSettings.Value;
        string tempDir = Path.GetFullPath(Environment.ExpandEnvironmentVariables(appSettings.TempDir));
        if (appSettings.ClearTempBeforeImport && Directory.Exists(tempDir))
            Directory.Delete(tempDir, recursive: true);

        Directory.CreateDirectory(tempDir);
        return tempDir;
    }

    [LoggerMessage(Level = LogLevel.Information, Message = "Untis-Export von \"{path}\" mit \"{program}\".")]
    static partial void LogExport(ILogger logger, string path, string program);
}
