using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using ZALVOTRO.Collections;

namespace ZALVOTRO.Text.Json.Converter;

/// <summary>
/// Handles cross-references between entities by writing the key of an entity
/// and resolving the entity from its key on reading.
/// </summary>
public sealed class KeyedReferenceJsonConverter<T>(Func<string, T?> resolver) : JsonConverter<T?>
    where T : IKeyed<string>
{
    /// <summary>
    /// A blank key reads as default. Any other key goes to the resolver, and its result is passed
    /// on unchecked, including null for an unknown key.
    /// </summary>
    public override T? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var key = reader.GetString();

        if (string.IsNullOrWhiteSpace(key))
        {
            return default;
        }

        return resolver(key)!;
    }

    /// <summary>
    /// Only the key is written. The entity itself must be stored elsewhere so the resolver can find
    /// it again on read.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, T? value, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(writer);
        ArgumentNullException.ThrowIfNull(value);

        writer.WriteStringValue(value.Key);
    }
}
