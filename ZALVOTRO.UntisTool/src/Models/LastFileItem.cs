using System.Globalization;

namespace ZALVOTRO.UntisTool.Models;

/// <summary>
/// Repräsentiert einen Eintrag in der Liste der zuletzt verwendeten Dateien.
/// </summary>
public sealed record LastFileItem(string Path)
{
    /// <summary>
    /// Das Präfix, das auf einen Untis-Datenbankpfad verweist.
    /// </summary>
    public const string DatabasePrefix = "DB~";

    /// <summary>
    /// Prüft, ob der angegebene Pfad auf eine Untis-Datenbank verweist.
    /// </summary>
    /// <param name="path">Der zu prüfende Pfad.</param>
    /// <returns><see langword="true"/>, wenn der Pfad eine Datenbank ist; andernfalls <see langword="false"/>.</returns>
    public static bool IsDatabasePath(string path) => path?.StartsWith(DatabasePrefix, StringComparison.OrdinalIgnoreCase) ?? false;

    /// <summary>
    /// Gibt an, ob dieser Eintrag eine Untis-Datenbank ist.
    /// </summary>
    public bool IsDatabase => IsDatabasePath(Path);

    /// <summary>
    /// Der Anzeigename des Eintrags.
    /// </summary>
    public string Name => IsDatabase ? "Untis-Datenbank" : System.IO.Path.GetFileName(Path);

    /// <summary>
    /// Der Speicherort (Verzeichnis oder Serverinformationen).
    /// </summary>
    public string Location
    {
        get
        {
            if (!IsDatabase)
            {
                return System.IO.Path.GetDirectoryName(Path) ?? string.Empty;
            }
            // Beispielpfad: DB~School~2023-24
            var parts = Path.Split('~');
            List<string> info = new(2);
            if (parts.Length > 1 && !string.IsNullOrWhiteSpace(parts[1])) info.Add($"Schulnummer {parts[1]}");
            if (parts.Length > 2 && !string.IsNullOrWhiteSpace(parts[2])) info.Add($"Schuljahr {parts[2]}");
            return info.Count > 0 ? string.Join(", ", info) : "Untis MultiUser";
        }
    }

    /// <summary>
    /// Gibt an, ob die physische Datei existiert.
    /// </summary>
    public bool Exists => IsDatabase || File.Exists(Path);

    /// <summary>
    /// Zusatzinformationen wie Dateigröße oder Fehlerstatus.
    /// </summary>
    public string Info
    {
        get
        {
            if (!IsDatabase)
            {
                if (!Exists)
                {
                    return "nicht gefunden";
                }
                // Shows the last write date in the short date format of the current culture. File
                // size is not shown.
                return File.GetLastWriteTime(Path).ToString("d", CultureInfo.CurrentCulture);
            }
            return string.Empty;
        }
    }
}
