using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZALVOTRO.Text.Json.Converter;

/// <summary>
/// Converter für System.Text.Encoding, um sicherzustellen, dass nur gültige Encodings übergeben werden.
/// </summary>
public class EncodingConverter : JsonConverter<Encoding>
{
    /// <summary>
    /// A missing or empty name falls back to UTF-8. Unknown names become a JsonException so the
    /// serializer treats them as bad data. Code pages beyond the built-in encodings resolve only
    /// after a provider is registered with Encoding.RegisterProvider.
    /// </summary>
    public override Encoding Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        var encodingName = reader.GetString();

        // Standardwert, falls null oder leer
        if (string.IsNullOrEmpty(encodingName))
        {
            return Encoding.UTF8;
        }

        try
        {
            return Encoding.GetEncoding(encodingName);
        }
        catch (ArgumentException ex)
        {
            throw new JsonException($"Das Encoding '{encodingName}' ist ungültig.", ex);
        }
    }

    /// <summary>
    /// WebName is the form GetEncoding accepts on read, e.g. Encoding.UTF8 is written as "utf-8".
    /// </summary>
    public override void Write(
        Utf8JsonWriter writer,
        Encoding encoding,
        JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(writer);
        ArgumentNullException.ThrowIfNull(encoding);

        // .WebName gibt z.B. "utf-8", "windows-1252" zurück, was zuverlässig in GetEncoding geht
        writer.WriteStringValue(encoding.WebName);
    }
}
