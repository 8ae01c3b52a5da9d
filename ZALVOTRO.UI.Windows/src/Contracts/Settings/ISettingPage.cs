namespace ZALVOTRO.UI.Windows.Contracts.Settings;

/// <summary>
/// Defines a class that supports settings page content.
/// </summary>
public interface ISettingPage
{
    /// <summary>
    /// Initialisiert die Seiteninhalte mit der Datenquelle.
    /// </summary>
    void UpdateSource();
}
