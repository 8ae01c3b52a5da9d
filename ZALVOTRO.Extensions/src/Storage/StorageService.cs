using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Microsoft.Extensions.Logging;
using ZALVOTRO.Extensions.Logging;

namespace ZALVOTRO.Extensions.Storage;

/// <summary>
/// Dienst zur Verwaltung der Laufzeitdatenspeicherung.
/// </summary>
/// <param name="pathProvider">Der für diesen Speicherdienst zu verwendende Pfadanbieter.</param>
/// <param name="logger">Der Protokollverwalter.</param>
public sealed partial class StorageService(IStoragePathProvider pathProvider, ILogger<StorageService> logger)
{
    private IStoragePathProvider _pathProvider = pathProvider;
    private ILogger<StorageService> _logger = logger;

    /// <summary>
    /// Keys are case-insensitive, so "Theme" and "theme" name the same entry. A key sits in only
    /// one of the two dictionaries at a time, because GetOrCreate moves it across once it
    /// deserializes.
    /// </summary>
    private readonly Dictionary<string, object> _dataStore = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, JsonElement> _unprocessedData = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Ein Ereignis, das ausgelöst wird, wenn die Daten erfolgreich aus der Datei geladen wurden.
    /// </summary>
    public event EventHandler? Loaded;

    /// <summary>
    /// Der für diese Instanz verwendete Standard-JSON-Typ-Informationsauflöser.
    /// </summary>
    public DefaultJsonTypeInfoResolver? DefaultJsonTypeInfoResolver { get; set; }

    /// <summary>
    /// Der für diese Instanz verwendete JSON-Typ-Informationsauflöser.
    /// </summary>
    /// <remarks>
    /// MUSS entweder von einem <see cref="DefaultJsonTypeInfoResolver"/> abgeleitet sein oder direkt Metadaten für alle in der 
    /// Anwendung verwendeten Typen bereitstellen.
    /// <para>
    /// Wenn Sie mit der Source-Generierung arbeiten, verwenden Sie die Eigenschaft <see cref="JsonSerializerContext.Default"/>
    /// </para>
    /// </remarks>
    public IJsonTypeInfoResolver? TypeInfoResolver { get; set; }

    private JsonSerializerOptions? _options;

    /// <summary>
    /// Built once, on first use. Setting TypeInfoResolver or DefaultJsonTypeInfoResolver after the
    /// first Load, GetOrCreate or Save has no effect.
    /// </summary>
    private JsonSerializerOptions Options => _options ??= new JsonSerializerOptions
    {
        WriteIndented = true,
        PropertyNameCaseInsensitive = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        TypeInfoResolver = CreateTypeInfoResolver(),
        ReferenceHandler = ReferenceHandler.Preserve
    };

    /// <summary>
    /// Lädt die Daten mit Hilfe des <see cref="IStoragePathProvider"/>-Dienstes.
    /// </summary>
    [RequiresUnreferencedCode("Calls Load(string)")]
    public void Load()
    {
        Load(_pathProvider.GetFilePath());
    }

    /// <summary>
    /// Lädt die Daten aus der angegebenen Datei.
    /// </summary>
    /// <param name="filePath">Der Speicherort der JSON-Datei.</param>
    [RequiresUnreferencedCode("Calls JsonSerializer.Deserialize()")]
    public void Load(string filePath)
    {
        _logger.LogMethod(new { filePath });
        // Both stores are cleared before the file check. A missing file therefore leaves an empty
        // store, and Loaded is not raised.
        _dataStore.Clear();
        _unprocessedData.Clear();

        if (!File.Exists(filePath))
        {
            return;
        }

        try
        {
            var json = File.ReadAllText(filePath);
            // Any read or parse failure lands in the catch below with the stores still empty, so
            // the data already in memory is lost.
            var dict = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(json, Options);

            if (dict != null)
            {
                foreach (var kvp in dict)
                {
                    // Wir überspringen den Schema-Key $schema bei der Lazy-Verarbeitung,
                    // da er keine Anwendungsobjektdaten enthält (falls vorhanden)
                    if (!kvp.Key.StartsWith('$'))
                    {
                        // The '$' check drops metadata keys such as the "$id" that
                        // ReferenceHandler.Preserve writes into the file. If two keys differ only
                        // in case, the later one wins.
                        _unprocessedData[kvp.Key] = kvp.Value;
                    }
                }
            }

            // Ehe wir mit der Rückgabe beginnen, solange wir noch innerhalb der Methode sind, 
            // lösen wir das Ereignis erfolgreichen Ladens aus:
            Loaded?.Invoke(this, EventArgs.Empty);

            // A handler that throws from Loaded is logged as a load error and skips this log line,
            // but the data stays loaded.
            LogLoaded(_logger, filePath);
        }
        catch (Exception exception)
        {
            LogCriticalLoadError(_logger, exception);
        }
    }

    /// <summary>
    /// Ruft ein Objekt des angeforderten Typs ab oder erstellt eine neue Instanz.
    /// </summary>
    [RequiresUnreferencedCode("Calls JSonElement.Deserialize(JsonSerializerOptions)")]
    public T GetOrCreate<T>(string key) where T : new()
    {
        // 1. Prüfen, ob das reale Objekt bereits im Laufzeit-Dictionary existiert
        if (_dataStore.TryGetValue(key, out object? existingObj))
        {
            // Throws InvalidCastException if the key was first requested as a different type.
            return (T)existingObj;
        }

        // 2. Falls im Puffer noch nicht verarbeitetes JSON vorhanden ist, jetzt deserialisieren
        if (_unprocessedData.TryGetValue(key, out JsonElement jsonElement))
        {
            try
            {
                // A JSON null or a failed conversion leaves the element buffered and falls through
                // to a fresh default. Because _dataStore wins in Save, that default then
                // overwrites the stored value.
                var loadedObj = JsonSerializer.Deserialize<T>(jsonElement, Options);
                if (loadedObj is not null)
                {
                    // The instance is cached, so later calls return the same object and Save
                    // writes its mutations.
                    _dataStore[key] = loadedObj;
                    _unprocessedData.Remove(key);
                    return loadedObj;
                }
            }
            catch (Exception exception)
            {
                LogDeserializationError(_logger, key, exception);
            }
        }

        // 3. Falls nicht vorhanden oder deserialisierung fehlschlägt, frisches Standard-Objekt erstellen
        T newObj = new();
        _dataStore[key] = newObj;
        return newObj;
    }

    /// <summary>
    /// Entfernt das Datenobjekt für den angegebenen Schlüssel.
    /// </summary>
    public bool Remove(string key)
    {
        ArgumentNullException.ThrowIfNull(key);

        bool removedFromStore = _dataStore.Remove(key);
        // Both stores are cleared, so the key disappears from the next Save whether or not it was
        // ever requested.
        bool removedFromUnprocessed = _unprocessedData.Remove(key);

        if (removedFromStore || removedFromUnprocessed)
        {
            LogRemoved(_logger, key);
        }

        return removedFromStore || removedFromUnprocessed;
    }

    /// <summary>
    /// Speichert die Daten mit Hilfe des <see cref="IStoragePathProvider"/>-Dienstes.
    /// </summary>
    [RequiresUnreferencedCode("Calls Save(string)")]
    public void Save()
    {
        Save(_pathProvider.GetFilePath());
    }

    /// <summary>
    /// Speichert alle geladenen und registrierten Datenobjekte in der angegebenen JSON-Datei.
    /// </summary>
    [RequiresUnreferencedCode("Calls JsonSerializer.Serialize()")]
    public void Save(string filePath)
    {
        _logger.LogMethod(new { filePath });
        try
        {
            // Ein kombiniertes Dictionary erstellen:
            // Unverarbeitete Daten (bleiben unverändert erhalten)
            // Verarbeitete Daten (aus _dataStore)
            var combinedDict = new Dictionary<string, object>();

            // Unrequested entries are written back as their raw JSON, so they survive a round trip
            // unchanged.
            foreach (var kvp in _unprocessedData)
            {
                combinedDict[kvp.Key] = kvp.Value;
            }

            // This loop runs second, so a live object replaces any raw element under the same key.
            foreach (var kvp in _dataStore)
            {
                combinedDict[kvp.Key] = kvp.Value;
            }

            var directory = Path.GetDirectoryName(filePath);
            // A bare file name such as "data.json" gives an empty directory, which means the
            // current directory is used as is.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var json = JsonSerializer.Serialize(combinedDict, Options);
            // Encoding.UTF8 writes a byte order mark. Errors are logged, not thrown, so callers
            // cannot tell that a save failed.
            File.WriteAllText(filePath, json, Encoding.UTF8);

            LogSaved(_logger, filePath);
        }
        catch (Exception exception)
        {
            LogSaveError(_logger, exception);
        }
    }

    private IJsonTypeInfoResolver? CreateTypeInfoResolver()
    {
        var userResolver = TypeInfoResolver ?? DefaultJsonTypeInfoResolver;
        // The result is null when neither property is set, so the serializer falls back to its
        // default reflection resolver. StorageJsonContext comes first and answers for its own
        // dictionary and JsonElement types; the user resolver covers everything else.
        return userResolver is null ? null : JsonTypeInfoResolver.Combine(StorageJsonContext.Default, userResolver);
    }

    [LoggerMessage(
        EventId = 1,
        Level = LogLevel.Error,
        Message = "Kritischer Fehler beim Laden der Datei.")]
    static partial void LogCriticalLoadError(ILogger logger, Exception exception);

    [LoggerMessage(
        EventId = 2,
        Level = LogLevel.Error,
        Message = "Fehler beim Deserialisieren von '{key}'.")]
    static partial void LogDeserializationError(ILogger logger, string key, Exception exception);

    [LoggerMessage(
        EventId = 3,
        Level = LogLevel.Error,
        Message = "Fehler beim Speichern.")]
    static partial void LogSaveError(ILogger logger, Exception exception);

    [LoggerMessage(
        EventId = 4,
        Level = LogLevel.Debug,
        Message = "Daten aus \"{filePath}\" geladen.")]
    static partial void LogLoaded(ILogger logger, string filePath);

    [LoggerMessage(
        EventId = 5,
        Level = LogLevel.Debug,
        Message = "Daten in \"{filePath}\" gespeichert.")]
    static partial void LogSaved(ILogger logger, string filePath);

    [LoggerMessage(EventId = 6, Level = LogLevel.Debug, Message = "Objekt \"{key}\" entfernt.")]
    static partial void LogRemoved(ILogger logger, string key);
}
