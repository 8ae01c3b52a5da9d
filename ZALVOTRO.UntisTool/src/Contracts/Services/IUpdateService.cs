namespace ZALVOTRO.UntisTool.Contracts.Services;

/// <summary>
/// Entry points for checking for updates on demand or in the background.
/// </summary>
public interface IUpdateService
{
    /// <summary>Manueller Check nach Aktualisierungen.</summary>
    void CheckForUpdatesManual();

    /// <summary>Prüft im Hintergrund, ob ein Update bereit steht.</summary>
    void StartBackgroundCheck();
}
