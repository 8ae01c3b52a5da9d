/*
 * Stores a string in JSON in encrypted form: Write passes the value through Secure.EncryptString
 * and writes the result, and Read hands any JSON string to Secure.DecryptString.
 * SupportedOSPlatform marks the class as Windows-only for the platform analyzer.
 */
using System;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Text.Json.Serialization;
using ZALVOTRO.Crypt;

namespace ZALVOTRO.Text.Json.Converter;

/// <summary>
/// Converts a <see cref="string"/> into an encrypted (protected) string and vice versa.
/// </summary>
[SupportedOSPlatform("windows")]
public class CryptStringJsonConverter : JsonConverter<string?>
{
#pragma warning disable S2365 // Properties should not make collection or array copies
    /// <summary>
    /// A JSON null makes GetString return null, which yields null without calling DecryptString.
    /// </summary>
    public override string? Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options) =>
#pragma warning restore S2365 // Properties should not make collection or array copies
        reader.GetString() switch
        {
            { } source => Secure.DecryptString(source),
            _ => null,
        };

    public override void Write(
        Utf8JsonWriter writer,
        string? value,
        JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(writer);

#pragma warning disable S2365 // Properties should not make collection or array copies
        writer.WriteStringValue(Secure.EncryptString(value));
#pragma warning restore S2365 // Properties should not make collection or array copies
    }
}
