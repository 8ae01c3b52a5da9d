namespace ZALVOTRO.UI.Contracts.Services;

/// <summary>
/// Abstraktion für die Interaktion mit der Zwischenablage.
/// Implementierungen sollen plattformspezifische Klipboard-APIs (z. B. WinUI) verwenden.
/// </summary>
public interface IClipboardService {
    /// <summary>
    /// Setzt den angegebenen Text in die Zwischenablage.
    /// </summary>
    /// <param name="text">Der zu setzende Text.</param>
    void SetText(string text);
}
