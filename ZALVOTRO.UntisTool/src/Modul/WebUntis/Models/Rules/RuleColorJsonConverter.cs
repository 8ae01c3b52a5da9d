/*
 * Converts System.Drawing.Color to and from JSON. Write always emits an object with numeric A, R,
 * G and B properties. Read also accepts a hex string or null, choosing ParseHex or ReadObject from
 * the current token, and any other token throws.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules
{
    public sealed class RuleColorJsonConverter : JsonConverter<Color>
    {
        public override Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.String:
                    return ParseHex(reader.GetString());
                case JsonTokenType.StartObject:
                    return ReadObject(ref reader);
                case JsonTokenType.Null:
                    // Write never emits null, so a Color.Empty value is written as an object with
                    // all four channels at 0.
                    return Color.Empty;
                default:
                    throw new JsonException($"Unerwartetes Token '{reader.TokenType}' für eine Farbe.");
            }
        }

        public override void Write(Utf8JsonWriter writer, Color value, JsonSerializerOptions options)
        {
            ArgumentNullException.ThrowIfNull(writer);

            writer.WriteStartObject();
            writer.WriteNumber("A", value.A);
            writer.WriteNumber("R", value.R);
            writer.WriteNumber("G", value.G);
            writer.WriteNumber("B", value.B);
            writer.WriteEndObject();
        }

        private static Color ReadObject(ref Utf8JsonReader reader)
        {
            // Alpha defaults to 255 and the other channels to 0, so a missing channel reads as
            // opaque: {"R":255} gives opaque red.
            int a = 255, r = 0, g = 0, b = 0;

            while (reader.Read())
            {
                // The loop returns only at the object's closing brace; running out of input first
                // falls through to the throw below.
                if (reader.TokenType == JsonTokenType.EndObject)
                {
                    return Color.FromArgb(a, r, g, b);
                }

                if (reader.TokenType != JsonTokenType.PropertyName)
                {
                    throw new JsonException("Eigenschaftsname erwartet.");
                }

                var property = reader.GetString();
                if (!reader.Read())
                {
                    throw new JsonException("Unerwartetes Ende der Farbangabe.");
                }

                if (reader.TokenType == JsonTokenType.Number)
                {
                    // Names match case-sensitively, so "r" lands in the default branch and is
                    // skipped. A repeated name keeps its last value.
                    switch (property)
                    {
                        case nameof(Color.A):
                            a = ReadByte(ref reader);
                            break;
                        case nameof(Color.R):
                            r = ReadByte(ref reader);
                            break;
                        case nameof(Color.G):
                            g = ReadByte(ref reader);
                            break;
                        case nameof(Color.B):
                            b = ReadByte(ref reader);
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
                else
                {
                    // Unbekannte oder nicht-numerische Werte werden ignoriert
                    reader.Skip();
                }
            }

            throw new JsonException("Unerwartetes Ende der Farbangabe.");
        }

        private static int ReadByte(ref Utf8JsonReader reader)
        {
            // Fractions such as 12.5, and integers beyond the int range, fail TryGetInt32 and
            // throw rather than being rounded.
            if (!reader.TryGetInt32(out var value))
            {
                throw new JsonException("Farbwert muss eine Ganzzahl sein.");
            }

            // In-range integers are clamped to a byte: 300 becomes 255 and -5 becomes 0.
            return Math.Clamp(value, 0, 255);
        }

        private static Color ParseHex(string? text)
        {
            // Surrounding whitespace and any leading '#' characters are removed. Null becomes an
            // empty string, which fails the parse below and throws.
            var hex = text?.Trim().TrimStart('#') ?? string.Empty;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
            {
                throw new JsonException($"Ungültige Farbangabe '{text}'.");
            }

            // Six digits are RRGGBB and get full alpha ORed in, so "1E90FF" becomes 0xFF1E90FF.
            // Eight digits are AARRGGBB and are taken as they are. The unchecked cast lets values
            // above int.MaxValue wrap into the signed ARGB int. Any other length, such as "FFF",
            // throws.
            return hex.Length switch
            {
                6 => Color.FromArgb(unchecked((int)(0xFF000000 | value))),
                8 => Color.FromArgb(unchecked((int)value)),
                _ => throw new JsonException($"Ungültige Farbangabe '{text}'."),
            };
        }
    }
}
