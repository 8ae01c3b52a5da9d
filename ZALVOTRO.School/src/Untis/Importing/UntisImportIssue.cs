using System.Globalization;

namespace ZALVOTRO.School.Untis.Importing;

/// <summary>
/// Ein beim Import aufgefallener Datensatz: wo er steht (Datei, Zeile), was er ist (Satzart,
/// Schlüssel) und was mit ihm nicht stimmt.
/// </summary>
public sealed class UntisImportIssue
{
    public UntisImportSeverity Severity { get; init; } = UntisImportSeverity.Error;

    /// <summary>
    /// Der Pfad der Datei, aus der der Datensatz stammt.
    /// </summary>
    public string? FileName { get; init; }

    /// <summary>
    /// Die Zeilennummer in der Datei (ab 1).
    /// </summary>
    public int? LineNumber { get; init; }

    /// <summary>
    /// Die Satzart, z. B. der Name der Elementklasse ("Lehrer") oder der Satzart der master.txt.
    /// </summary>
    public string? RecordType { get; init; }

    /// <summary>
    /// Der Schlüssel des betroffenen Elements, soweit bekannt.
    /// </summary>
    public string? Key { get; init; }

    public required string Message { get; init; }

    /// <summary>
    /// Die unveränderte Zeile aus der Datei.
    /// </summary>
    public string? RawLine { get; init; }

    /// <summary>
    /// Gibt z. B. "Fehler: GPU004.TXT, Zeile 3, Lehrer 'MÜL': Zu wenig Elemente…" zurück.
    /// </summary>
    public override string ToString()
    {
        string? location = string.IsNullOrEmpty(FileName) ? null
            : LineNumber is int line ? $"{Path.GetFileName(FileName)}, Zeile {line.ToString(CultureInfo.CurrentCulture)}"
            : Path.GetFileName(FileName);
        string? element = string.IsNullOrEmpty(Key) ? RecordType
            : string.IsNullOrEmpty(RecordType) ? $"'{Key}'" : $"{RecordType} '{Key}'";
        string where = string.Join(", ", new[] { location, element }.Where(part => !string.IsNullOrEmpty(part)));
        string severity = Severity == UntisImportSeverity.Error ? "Fehler" : "Hinweis";
        return where.Length > 0 ? $"{severity}: {where}: {Message}" : $"{severity}: {Message}";
    }
}
