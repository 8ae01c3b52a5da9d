/*
 * Converts Range<T> to and from a JSON object with Start and End properties, each value handled by
 * the serializer for T with the same options. Read walks the object one property at a time and
 * collects both bounds before building the range, so the two properties may come in either order.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using ZALVOTRO.Core;

namespace ZALVOTRO.Text.Json.Converter;

/// <summary>
/// Provides a JSON converter for <see cref="Range{T}"/> that reads and writes it as an object
/// with the properties "Start" and "End".
/// </summary>
/// <remarks>Property names are matched case-insensitively on reading; unknown properties are skipped.
/// On writing, the property naming policy of the serializer options is applied.</remarks>
public sealed class RangeJsonConverter<T> : JsonConverter<Range<T>>
    where T : struct, IComparable<T>
{
    private const string StartName = "Start";
    private const string EndName = "End";

    public override Range<T> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException("Ein Range-Objekt muss mit einem StartObject beginnen.");
        }

        // Nullable so that a bound which never appeared can be told apart from a value read as
        // default, such as 0.
        T? start = null;
        T? end = null;

        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // Both bounds must be present; a repeated property keeps its last value.
                if (start == null || end == null)
                {
                    throw new JsonException($"Ein Range-Objekt benötigt die Eigenschaften '{StartName}' und '{EndName}'.");
                }

                try
                {
                    // An ArgumentException from the Range<T> constructor, such as for bounds it
                    // rejects, is rewrapped so callers see a JsonException.
                    return new(start.Value, end.Value);
                }
                catch (ArgumentException ex)
                {
                    // Wirf nur die JsonException weiter, um die Deserialisierungspipeline nicht zu stören.
                    throw new JsonException(ex.Message, ex);
                }
            }

            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException("Ungültiges JSON-Format für Range.");
            }

            var propertyName = reader.GetString()!;
            // Moves from the property name to its value token.
            if (!reader.Read())
            {
                throw new JsonException("Unerwartetes Ende der JSON-Daten.");
            }

            if (string.Equals(propertyName, StartName, StringComparison.OrdinalIgnoreCase))
            {
                // Deserialize leaves the reader on the last token of the value, so the next Read
                // lands on the following property name or on EndObject.
                start = JsonSerializer.Deserialize<T>(ref reader, options);
            }
            else if (string.Equals(propertyName, EndName, StringComparison.OrdinalIgnoreCase))
            {
                end = JsonSerializer.Deserialize<T>(ref reader, options);
            }
            else
            {
                // Skip also passes over nested objects or arrays that belong to unknown
                // properties.
                reader.Skip();
            }
        }

        // Reached only if the tokens run out before EndObject.
        throw new JsonException("Unerwartetes Ende der JSON-Daten.");
    }

    public override void Write(Utf8JsonWriter writer, Range<T> value, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(writer);
        ArgumentNullException.ThrowIfNull(options);

        writer.WriteStartObject();

        // With a camelCase policy this writes "start" and "end", which Read still matches because
        // it compares names ignoring case.
        writer.WritePropertyName(options.PropertyNamingPolicy?.ConvertName(StartName) ?? StartName);
        JsonSerializer.Serialize(writer, value.Start, options);

        writer.WritePropertyName(options.PropertyNamingPolicy?.ConvertName(EndName) ?? EndName);
        JsonSerializer.Serialize(writer, value.End, options);

        writer.WriteEndObject();
    }
}
