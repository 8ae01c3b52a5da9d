/*
 * Reads and writes nullable DateOnly values as JSON strings in the invariant culture, so the text
 * does not depend on the machine's regional settings.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZALVOTRO.Text.Json.Converter;

/// <summary>
/// Provides a custom JSON converter for serializing and deserializing <see cref="DateOnly?"/> values.
/// </summary>
public class JsonDateOnlyConverter : JsonConverter<DateOnly?>
{
    public override DateOnly? Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        var dateString = reader.GetString();

        // An empty string or a JSON null maps to null; any other text that does not parse throws a
        // JsonException below.
        if (string.IsNullOrEmpty(dateString))
        {
            return null;
        }

        if (DateOnly.TryParse(dateString, CultureInfo.InvariantCulture, out var date))
        {
            return date;
        }

        throw new JsonException($"Ungültiges Datum: \"{dateString}\" ist ungültig.");
    }

    public override void Write(
        Utf8JsonWriter writer,
        DateOnly? dateOnly,
        JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(writer);
        ArgumentNullException.ThrowIfNull(dateOnly);

        // The invariant short date pattern is MM/dd/yyyy, which TryParse with the invariant
        // culture reads back. A null value throws instead of writing a JSON null.
        writer.WriteStringValue(dateOnly.Value.ToString(CultureInfo.InvariantCulture));
    }
}
