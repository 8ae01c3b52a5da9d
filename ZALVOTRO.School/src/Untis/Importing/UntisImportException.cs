namespace ZALVOTRO.School.Untis.Importing;

/// <summary>
/// Bricht den Import im Modus <see cref="UntisImportErrorMode.Throw"/> beim ersten fehlerhaften
/// Datensatz ab.
/// </summary>
public sealed class UntisImportException(UntisImportIssue issue, Exception? innerException = null)
    : Exception(issue?.ToString(), innerException)
{
    /// <summary>
    /// Der Datensatz, an dem der Import abgebrochen wurde.
    /// </summary>
    public UntisImportIssue Issue { get; } = issue ?? throw new ArgumentNullException(nameof(issue));
}
