namespace ZALVOTRO.UntisTool.Contracts.Services;

/// <summary>
/// Fasst alle OS-/Prozess-Aufrufe zusammen, die der UpdateService braucht.
/// </summary>
public interface IUpdateEnvironment
{
    Version InstalledVersion { get; }
    bool IsAdministrator { get; }
    bool IsTerminalServer { get; }
    bool IsUpdateDisabledByPolicy { get; }

    /// <summary>Startet den Installer.</summary>
    bool StartInstaller(string msiPath);
    void OpenUrl(Uri url);
}
