namespace ZALVOTRO.Extensions.Storage;

/// <summary>
/// Bietet den vollständigen Speicherpfad der aktuell verwendeten Speicherdatei.
/// </summary>
public interface IStoragePathProvider
{
    /// <summary>
    /// Ruft den vollständigen Pfad zum Speichern der Datenspeicherdatei ab.
    /// </summary>
    string GetFilePath();
}
