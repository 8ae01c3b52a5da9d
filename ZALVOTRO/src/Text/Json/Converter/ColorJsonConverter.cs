using System;
using System.Drawing;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZALVOTRO.Text.Json.Converter;

/// <summary>
/// Provides JSON serialization and deserialization support for <see cref="Color"/> values using the standard .NET string format.
/// </summary>
/// <remarks>This converter enables a <see cref="Color"/> to be read from and written to JSON as a string,  using
/// the same format as the .NET <see cref="ColorConverter"/>. If a JSON value cannot  be converted to a <see
/// cref="Color"/>, the deserialized value defaults to <see cref="Color.Empty"/>,  providing graceful error handling
/// without throwing exceptions.</remarks>
public sealed class ColorJsonConverter : JsonConverter<Color>
{
    private static readonly ColorConverter s_colorConverter = new();

    /// <summary>
    /// Accepts any text ColorConverter understands, e.g. "Red" or "#FF0000". Blank or unparsable
    /// text yields Color.Empty instead of an error, so bad settings load silently.
    /// </summary>
    public override Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var colorString = reader.GetString();
        if (string.IsNullOrWhiteSpace(colorString))
        {
            return Color.Empty;
        }

        try
        {
            // The ConvertFromString method returns an 'object'. 
            // We must check if it's a valid Color before returning, 
            // which gracefully handles invalid strings and null results.
            if (s_colorConverter.ConvertFromString(colorString) is Color convertedColor)
            {
                return convertedColor;
            }
        }
        catch (Exception ex) when (ex is FormatException or ArgumentException)
        {
            // Handle cases where the string format is completely invalid.
        }

        // Return a default color (Empty) if conversion failed.
        return Color.Empty;
    }

    /// <summary>
    /// Always writes #AARRGGBB, so names are lost. Color.Red is written as "#FFFF0000" and reads
    /// back as a plain ARGB colour that is not equal to Color.Red. Color.Empty writes "#00000000",
    /// which reads back as transparent black, not Color.Empty.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, Color value, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(writer);

        // Format the color as a hexadecimal string (#AARRGGBB)
        // We use the "X2" format to ensure two hex digits for each component.
        var colorString = $"#{value.A:X2}{value.R:X2}{value.G:X2}{value.B:X2}";
        writer.WriteStringValue(colorString);
    }
}
