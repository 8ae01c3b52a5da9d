/*
 * Holds one shared JSON tree built from all providers and maps named settings to and from it. Load
 * merges each provider's tree in source order, with later values winning. GetSettingValue
 * deserializes a named subtree, or the whole tree for an empty name, into the requested type. Save
 * serializes every setting that has been read back into the tree and writes the tree to the last
 * writable provider.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using ZALVOTRO.Collections.Generic;
using ZALVOTRO.Text.Json;
using ZALVOTRO.Text.Json.Converter;

namespace ZALVOTRO.Extensions.Settings;

public class Settings : ISettings
{
    private JsonNode? _node;
    [MaybeNull]
    private static Settings _settings;
    private JsonSerializerOptions _loadJsonSerializerOptions;
    private JsonSerializerOptions _jsonSerializerOptions;
    private readonly JsonMergeOptions _jsonMergeOptions = new() { ArrayOptions = JsonMergeArrayOptions.Replace };

    internal NamedClassCollection<ISetting> SettingList = [];

    public Settings()
    {
    }

    public static Settings Default => _settings ??= new();

    public IJsonTypeInfoResolver? TypeInfoResolver { get; set; }

    /// <summary>
    /// Created on first use and cached, so a TypeInfoResolver set afterwards is ignored.
    /// </summary>
    private JsonSerializerOptions LoadOptions => _loadJsonSerializerOptions ??= CreateLoadOptions();

    private JsonSerializerOptions SaveOptions => _jsonSerializerOptions ??= CreateOptions();

    private JsonSerializerOptions CreateLoadOptions()
    {
        // Only reading adds JsonDateOnlyConverter; saving uses the plain options.
        var options = CreateOptions();
        options.Converters.Add(new JsonDateOnlyConverter());
        return options;
    }

    [UnconditionalSuppressMessage("Trimming", "IL2026", Justification = "Reflection nur ohne expliziten TypeInfoResolver (wie bisher).")]
    [UnconditionalSuppressMessage("AOT", "IL3050", Justification = "Reflection nur ohne expliziten TypeInfoResolver (wie bisher).")]
    private JsonSerializerOptions CreateOptions()
    {
        return new JsonSerializerOptions
        {
            TypeInfoResolver = TypeInfoResolver ?? new DefaultJsonTypeInfoResolver()
        };
    }

    internal SettingBuilder SettingBuilder { get; set; }

    public void Save()
    {
        // Picks the last writable provider; when there is none, or no builder exists yet, Save
        // does nothing.
        var provider = SettingBuilder?.Sources
            .LastOrDefault(provider => !provider.IsReadOnly);

        if (provider is null)
            return;

        _node ??= new JsonObject();

        foreach (var setting in SettingList)
        {
            // Settings that were never read leave the values loaded into the tree untouched.
            if (!setting.Loaded)
                continue;

            var source = setting.Value;
            var settingNode = source is null ? null : JsonSerializer.SerializeToNode(source, SaveOptions.GetTypeInfo(source.GetType()));

            if (settingNode is null)
                continue;

            // An empty name maps the setting to the root, so it is merged into the whole tree
            // instead of being stored under a key.
            if (string.IsNullOrEmpty(setting.Name))
                _node = _node.Merge(settingNode, _jsonMergeOptions);
            else
                _node[setting.Name] = settingNode;
        }

        // The whole tree is written, including values that came from read-only sources such as the
        // command line.
        provider.Save(_node);
    }

    public void Load()
    {
        if (SettingBuilder is null)
            return;

        // Reset first, so a reload reflects only what the providers return now.
        _node = null;

        foreach (var provider in SettingBuilder.Sources)
        {
            var providerNode = provider.Load();

            if (providerNode is not null)
            {
                // Example: a file with {"Db":{"Port":1}} followed by --Setting:Db:Port=2 leaves
                // Port at 2.
                _node = _node is null ? providerNode : _node.Merge(providerNode, _jsonMergeOptions);
            }
        }
    }

    internal T GetSettingValue<T>(string name)
    {
        ArgumentNullException.ThrowIfNull(name);

        // With no tree or no matching section, T's parameterless constructor supplies the value,
        // and a JSON null is handled the same way.
        if (_node is null)
            return Activator.CreateInstance<T>();

        var node = string.IsNullOrEmpty(name) ? _node : _node[name];

        if (node is null)
            return Activator.CreateInstance<T>();

        try
        {
            var result = JsonSerializer.Deserialize<T>(node, (JsonTypeInfo<T>)LoadOptions.GetTypeInfo(typeof(T)));
            result ??= Activator.CreateInstance<T>();
            return result;
        }
        catch (JsonException ex)
        {
            throw new InvalidOperationException(
                $"Fehler beim Deserialisieren des Settings '{name}' zu Typ '{typeof(T).Name}'. " +
                $"Stellen Sie sicher, dass die JSON-Struktur mit dem Typ übereinstimmt.", ex);
        }
    }
}
