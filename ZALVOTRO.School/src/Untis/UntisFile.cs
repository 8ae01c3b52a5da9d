using System;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Repräsentiert eine Untis-Datendatei (.untis bzw. .txt) im Legacy- oder JSON-Format.
/// Enthält nur lesende Zugriffe auf die Header-Metadaten (Version, Schulbezeichnung).
/// </summary>
public partial class UntisFile
{
    /// <summary>
    /// Stays null only if construction throws; every parse path returns an instance, so the getters
    /// fall back to null or empty values from missing fields.
    /// </summary>
    private readonly PrivateData? _privateData;

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="UntisFile"/>-Klasse.
    /// Erkennt automatisch das Format (JSON-basiert für .untis/{, oder Legacy-Textformat für "AA" Datensatzstruktur).
    /// </summary>
    public UntisFile(string fileName)
    {
        ArgumentNullException.ThrowIfNull(fileName);

        if (!File.Exists(fileName))
        {
            throw new FileNotFoundException("Die Untis-Datei wurde nicht gefunden!", fileName);
        }

        // Auto-detect format: Content starting with '{' OR extension '.untis' -> JSON
        bool isJson = IsJsonBasedUntisFile(fileName);

        // An unreadable legacy header yields an empty PrivateData; a legacy file whose first AA01
        // record lacks "gp-Untis" at offset 5 throws instead.
        _privateData = isJson ? ParseJsonFormat(fileName) : ParseLegacyFormat(fileName);
    }

    /// <summary>
    /// Gibt die Haupt-Version des Untis-Programms anhand der gespeicherten Versionsnummer zurück.
    /// </summary>
    public int? MainVersion
    {
        get
        {
            string? version = _privateData?.Untis_Version;

            if (string.IsNullOrEmpty(version) || version.Length < 4)
            {
                return null;
            }

            // Only the first four characters count, so "20241234" gives 2024; a non-numeric prefix
            // such as "v.20" gives null.
            return int.TryParse(version.AsSpan(0, 4), out int mainVersion) ? mainVersion : null;
        }
    }

    /// <summary>
    /// Ruft die erste Schulbezeichnungszeile aus den Basisdatei-Metadaten ab.
    /// </summary>
    public string Schulbezeichnung1 => _privateData?.School_Description_1 ?? string.Empty;

    /// <summary>
    /// Ruft die zweite Schulbezeichnungszeile aus den Basisdatei-Metadaten ab.
    /// </summary>
    public string Schulbezeichnung2 => _privateData?.School_Description_2 ?? string.Empty;

    private static bool IsJsonBasedUntisFile(string fileName)
    {
        // File extension indicates JSON format (new Untis versions)
        if (Path.GetExtension(fileName).Equals(".untis", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        // Content check: JSON-based .txt files start with '{'
        using StreamReader reader = new StreamReader(fileName, Encoding.Latin1);
        // Peek checks only the very first character, so leading whitespace or a byte order mark
        // sends a JSON .txt file to the legacy parser.
        return reader.Peek() == '{';
    }

    private static PrivateData ParseJsonFormat(string fileName)
    {
        // Read only the document header (until the top-level JSON object closes).
        // This avoids loading the entire data file (which can be very large for pre-computed Schedules).
        StringBuilder jsonBuilder = new StringBuilder();

        // Latin1 decodes every byte, so reading never fails on encoding; non-ASCII names in UTF-8
        // files come back as mojibake.
        using (StreamReader reader = new StreamReader(fileName, Encoding.Latin1))
        {
            string? line;

            while ((line = reader.ReadLine()) != null)
            {
                // Lines are joined without separators, which JSON tolerates because whitespace
                // between tokens is optional.
                jsonBuilder.Append(line);

                // A closing brace in column 0 (after trim) marks the end of the top-level object
                if (line.TrimEnd() == "}")
                {
                    // Stops at the first line that is just "}", so a nested object closed at line
                    // start ends the header early and the JSON fails to parse.
                    break;
                }
            }

            // An empty file, or one with no lines at all, gives an empty header instead of a parse
            // error.
            if (jsonBuilder.Length == 0)
            {
                return new PrivateData();
            }

            try
            {
                return JsonSerializer.Deserialize(jsonBuilder.ToString(), UntisFileJsonContext.Default.PrivateData) ?? new PrivateData();
            }
            catch (JsonException)
            {
                // Corrupt or non-JSON file — return empty header
                return new PrivateData();
            }
        }
    }

    private static PrivateData ParseLegacyFormat(string fileName)
    {
        PrivateData privateData = new PrivateData();

        using StreamReader reader = new StreamReader(fileName, System.Text.Encoding.Default);
        string? line;

        while ((line = reader.ReadLine()) != null)
        {
            // Records must start with "AA"; the header is assumed to be a leading block of such
            // lines.
            if (line.Length < 2 || !line.StartsWith("AA", StringComparison.Ordinal))
            {
                if (line.Length > 0 && !line.StartsWith("AA", StringComparison.Ordinal))
                {
                    // The first non-empty line without "AA" ends the header, so later AA records
                    // are never read; blank lines are skipped.
                    break;
                }

                continue;
            }

            // Record type is the two digits after "AA", e.g. "AA04..." is table 4; lines of four
            // or fewer characters are ignored.
            if (line.Length > 4 && int.TryParse(line.AsSpan(2, 2), out int table))
            {
                switch (table)
                {
                    case 1:
                        if (line.Length >= 13)
                        {
                            if (!line.AsSpan(5, 8).SequenceEqual("gp-Untis".AsSpan()))
                            {
                                throw new InvalidOperationException("Datei ist keine gültige Untis-Datei! Header 'gp-Untis' fehlt.");
                            }

                            if (line.Length >= 21)
                            {
                                // Version sits at fixed columns 17-20, e.g. "2024" in a line at
                                // least 21 characters long.
                                privateData.Untis_Version = line.Substring(17, 4);
                            }
                        }

                        break;

                    case 4:
                        privateData.School_Description_1 = ExtractCsvString(line);
                        break;

                    case 5:
                        privateData.School_Description_2 = ExtractCsvString(line);
                        break;
                }
            }
        }

        return privateData;
    }

    private static string ExtractCsvString(string line)
    {
        // Drops the four-character "AAnn" prefix and strips quotes at both ends only; commas or
        // inner quotes are kept.
        return line.Length > 4 ? line.Substring(4).Trim('"') : string.Empty;
    }

    // -- JSON-Metadaten Klasse --
    private sealed class PrivateData
    {
        [JsonPropertyName("Licence Key")]
        public string? Licence_Key { get; set; }

        [JsonPropertyName("School Description 1")]
        public string? School_Description_1 { get; set; }

        [JsonPropertyName("School Description 2")]
        public string? School_Description_2 { get; set; }

        [JsonPropertyName("Untis Version")]
        public string? Untis_Version { get; set; }
    }

    // -- JSON-Deserialisierungskontext --
    [JsonSerializable(typeof(PrivateData))]
    private sealed partial class UntisFileJsonContext : JsonSerializerContext
    {
    }
}
