using System.Diagnostics;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Options;
using ZALVOTRO.Collections;
using ZALVOTRO.Crypt;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Services;

/// <summary>Liefert den Pfad der Benutzerdaten; 
/// <c>%ENV%</c> wird aufgelöst.</summary>
public class AppStoragePathProvider : IStoragePathProvider
{
  private readonly IOptions<AppSettings> _settings;

  /// <summary>Erzeugt den Provider.</summary>
  public AppStoragePathProvider(IOptions<AppSettings> settings)
  {
    _settings = settings;
  }

  /// <inheritdoc />
  public string GetFilePath()
    => Environment.ExpandEnvironmentVariables(_settings.Value.UserDataFile);
}

/// <summary>Protokolliert unerwartete Abstürze.</summary>
public static class CrashLog
{
  /// <summary>Pfad der Protokolldatei im Benutzerprofil.</summary>
  public static string FilePath { get; } = Path.Combine(
    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
    "ZALVOTRO", "ZALVOTRO_Untis_Tool", "crash.txt");

  /// <summary>Schreibt Zeit, Ursprung, Programmpfad, Version und Ausnahme;
  /// Fehler beim Schreiben werden bewusst verschluckt.</summary>
  public static void Write(Exception exception, string source)
  {
    try
    {
      // The folder under LocalApplicationData may not exist yet on first use; CreateDirectory does
      // nothing when it already exists.
      Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
      // The invariant culture keeps the timestamp and version format the same on every machine,
      // for example "2024-03-05 14:07:09 [source] path (10.0.0)".
      string text = string.Create(System.Globalization.CultureInfo.InvariantCulture,
        $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{source}] {Environment.ProcessPath}"
        + $" ({Environment.Version}){Environment.NewLine}{exception}{Environment.NewLine}"
        + $"{Environment.NewLine}");
      // Each crash is appended as its own block followed by a blank line, so earlier reports are
      // kept in the file.
      File.AppendAllText(FilePath, text);
    }
    catch
    {
      // Die Fehlererfassung darf den Abfangpfad nicht selbst stören.
    }
  }
}

/// <summary>Öffnet die Hilfe.</summary>
public sealed class HelpService
{
  /// <summary>Öffnet die Hilfedatei.</summary>
  public static Task HelpAsync()
  {
    return Task.Run(() =>
    {
      // UseShellExecute lets the system's registered PDF viewer open the file; Task.Run keeps the
      // process start off the calling thread.
      Process.Start(new ProcessStartInfo { UseShellExecute = true,
        FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZALVOTRO_Untis_Tool.pdf") });
    });
  }
}

/// <summary>Verwaltet die zuletzt geöffneten Dateien.</summary>
public sealed class LastFileService
{
  private readonly UserSettings _userSettings;
  private readonly object _lock;

  /// <summary>Erzeugt den Service.</summary>
  public LastFileService(ISetting<UserSettings> userSettings)
  {
    _userSettings = userSettings.Value;
    _lock = new object();
  }

  /// <summary>Gibt die zuletzt geöffneten Dateien.</summary>
  public IReadOnlyList<string> GetLastFiles()
  {
    lock (_lock)
    {
      // A copy is returned under the lock so callers can enumerate it while other threads add or
      // remove entries.
      return [.. _userSettings.LastFileUsed];
    }
  }

  /// <summary>Trägt eine Datei in die Liste ein.</summary>
  internal void AddLastFile(string fileName)
  {
    lock (_lock)
    {
      // The file moves to the front, any older entry with the same name is dropped, and the list
      // is capped at 10 entries, so a reopened file never appears twice.
      _userSettings.LastFileUsed.Assign([.. new[] { fileName } // First item
          .Concat(_userSettings.LastFileUsed.Where(x => x != fileName)) // other items without the first item
          .Take(10)]);
    }

    // The message is sent outside the lock so that receivers reading GetLastFiles cannot deadlock
    // against this call.
    WeakReferenceMessenger.Default.Send(new LastFilesChangedMessage());
  }

  /// <summary>Entfernt eine Datei aus der Liste.</summary>
  public void RemoveLastFile(string fileName)
  {
    lock (_lock)
    {
      // The message is sent only when an entry was actually removed.
      if (_userSettings.LastFileUsed.Remove(fileName))
      {
        WeakReferenceMessenger.Default.Send(new LastFilesChangedMessage());
      }
    }
  }
}

/// <summary>Verwaltet die Lizenz.</summary>
public sealed class LicenceService
{
  /// <summary>Erzeugt den Dienst aus Einstellungen, den Optionen des Einstellungsmanagers und dem Dialog.</summary>
  public LicenceService(ISetting<UserSettings> userSettings, 
    ISettings settings, 
    ILicenceDialogService licenceDialogService, 
    IMessageBoxService messageBoxService)
  {
    _userSettings = userSettings;
    _configuration = settings;
    _licenceDialogService = licenceDialogService;
    _messageBoxService = messageBoxService;
  }

  /// <summary>
  /// The check combines product name, the "365" value and today's local date, so a stored licence
  /// can become invalid from one day to the next.
  /// </summary>
  private static bool IsValidLicence(Licence? licence) => licence is not null
                                                         && licence.IsValid("ZALVOTRO Untis Tool", "365", DateOnly.FromDateTime(DateTime.Now));

  /// <summary>Ändert den Lizenzeintrag.</summary>
  public async Task ChangeLicenceAsync()
  {
    Licence current = _userSettings.Value.Licence ?? new Licence();

    // The dialog edits a clone, so a cancelled or invalid entry never alters the stored licence.
    Licence tempLicence = current.Clone();
    if (await _licenceDialogService.ExecuteAsync(tempLicence)) // Try user input
    {
      if (IsValidLicence(tempLicence))
        CommitLicence(tempLicence);
      else
        await _messageBoxService.WarningAsync("Die eingegebene Lizenz ist nicht gültig!");
    }
  }

  /// <summary>Fordert nötigenfalls die Lizenz an.</summary>
  public async Task<bool> LogInAsync(int maxAttempts = 3)
  {
    // Valid License: Send Chenged Message
    if (IsValidLicence(_userSettings.Value.Licence))
    {
      WeakReferenceMessenger.Default.Send(new LicenceChangedMessage(_userSettings.Value.Licence));
      return true;
    }

    // Invalid License: run licence dialog
    Licence tempLicence = _userSettings.Value.Licence?.Clone() ?? new Licence();
    // Only invalid entries use up an attempt; aborting the dialog returns false at once. With
    // maxAttempts at 0 or below the dialog is never shown.
    while (maxAttempts > 0)
    {
      if (!await _licenceDialogService.ExecuteAsync(tempLicence)) // Aborted Dialog
        return false;

      if (IsValidLicence(tempLicence))
      {
        CommitLicence(tempLicence);
        return true;
      }

      maxAttempts--;
    }

    return false;
  }

  private void CommitLicence(Licence validLicence)
  {
    // The licence is stored, saved and only then announced, so receivers of the message see a
    // licence that is already persisted.
    _userSettings.Value.Licence = validLicence;
    _configuration.Save();
    WeakReferenceMessenger.Default.Send(new LicenceChangedMessage(validLicence));
  }

  private readonly ISetting<UserSettings> _userSettings;
  private readonly ISettings _configuration;

  private readonly ILicenceDialogService _licenceDialogService;
  private readonly IMessageBoxService _messageBoxService;
}
