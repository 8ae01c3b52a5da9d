namespace ZALVOTRO.School.Untis.Importing;

/// <summary>
/// Throw is 0, so it is the default mode when none is set.
/// </summary>
public enum UntisImportErrorMode
{
    /// <summary>
    /// Der Import wird abgebrochen, wenn ein Fehler auftritt.
    /// </summary>
    Throw = 0,

    /// <summary>
    /// Alle Fehlermeldungen werden am Import-Service bis zum Abschluss des
    /// Importvorganges gesammelt und in einer Liste bereitgestellt. Der
    /// Import wendet die jeweilige Filter-Strategie an.
    /// </summary>
    Collect,
}

/// <summary>
/// Error is stronger than Warning, and the enum order follows that.
/// </summary>
public enum UntisImportSeverity
{
    Warning,
    Error,
}
