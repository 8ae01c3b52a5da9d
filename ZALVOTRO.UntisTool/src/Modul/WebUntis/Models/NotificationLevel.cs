namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models;

/// <summary>
/// Beschreibt die Benachrichtigungsstufen
/// </summary>
public enum NotificationLevel
{
    /// <summary>
    /// Keine
    /// </summary>
    Keine,
    /// <summary>
    /// Informationen
    /// </summary>
    Information,
    /// <summary>
    /// Warnungen
    /// </summary>
    Warnung
}
