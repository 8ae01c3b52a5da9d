/*
 * Reads and writes one JSON settings file. Load returns null for a missing optional file, throws
 * FileNotFoundException for a missing required one, and wraps parse errors in
 * InvalidOperationException. Save overwrites the whole file with indented JSON.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ZALVOTRO.Extensions.Settings;

internal class JsonFileProvider : ISettingProvider
{
    private readonly JsonNodeOptions _jsonNodeOptions;
    private readonly JsonDocumentOptions _jsonDocumentOptions;
    private readonly JsonWriterOptions _jsonWriterOptions;

    public JsonFileProvider(string path, bool optional, bool readOnly)
    {
        // Objects parsed from the file compare property names case-insensitively, so lookups by
        // setting name ignore case.
        _jsonNodeOptions = new JsonNodeOptions()
        {
            PropertyNameCaseInsensitive = true
        };
        // The file may contain comments and trailing commas; comments are skipped on reading and
        // are not written back by Save.
        _jsonDocumentOptions = new JsonDocumentOptions
        {
            CommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };
        _jsonWriterOptions = new JsonWriterOptions { Indented = true };


        Path = path;
        Optional = optional;
        IsReadOnly = readOnly;
    }

    public string Path { get; }

    public bool Optional { get; }

    public bool IsReadOnly { get; }

    public void Save(JsonNode node)
    {
        ArgumentNullException.ThrowIfNull(node);

        // Settings.Save never picks a read-only provider, but a direct call still throws here.
        if (IsReadOnly)
            throw new InvalidOperationException($"Der Provider für '{Path}' ist schreibgeschützt.");

        var directory = System.IO.Path.GetDirectoryName(Path);
        // A path with no directory part is written relative to the current directory.
        if (!string.IsNullOrEmpty(directory))
            Directory.CreateDirectory(directory);

        using var stream = new FileStream(Path, FileMode.Create, FileAccess.Write);
        using var writer = new Utf8JsonWriter(stream, _jsonWriterOptions);

        node.WriteTo(writer);
    }

    public JsonNode? Load()
    {
        if (!File.Exists(Path))
        {
            if (Optional)
                return null;
            else
                throw new FileNotFoundException($"Benötigte Konfigurationsdatei '{Path}' wurde nicht gefunden.", Path);
        }

        try
        {
            using var stream = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read);
            return JsonNode.Parse(stream, _jsonNodeOptions, _jsonDocumentOptions);
        }
        catch (JsonException ex)
        {
            throw new InvalidOperationException($"Fehler beim Parsen der Konfigurationsdatei '{Path}': {ex.Message}", ex);
        }
    }
}
