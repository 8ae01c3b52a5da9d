/*
 * Converts Gender to and from JSON strings. Read accepts a digit code or a letter in either case.
 * Write always emits the digit code, so "M" read in comes back out as "3".
 */
using ZALVOTRO.Contact;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace ZALVOTRO.School.SchILD.Converter;

public class GenderJsonConverter : JsonConverter<Gender>
{
    public override Gender Read(
        ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options
    )
    {
        // A JSON null makes GetString return null, which is turned into this exception. A token
        // that is not a string makes GetString throw on its own.
        string value = reader.GetString() ?? 
            throw new InvalidOperationException("GetString() liefert <NULL>!");
        // Matching is exact and case-sensitive per listed value. Any other string, including an
        // empty one or one with extra spaces such as " M", ends in NotImplementedException.
        return value switch {
            "3" or "M" or "m" => Gender.Male,
            "4" or "W" or "w" => Gender.Female,
            "5" or "D" or "d" => Gender.Diverse,
            "6" or "X" or "x" => Gender.notSpecified,
            _ => throw new NotImplementedException()
        };
    }

    public override void Write(
        Utf8JsonWriter writer, Gender value, JsonSerializerOptions options
    )
    {
        ArgumentNullException.ThrowIfNull(writer);
        switch (value) {
            case Gender.Male: writer.WriteStringValue("3"); break;
            case Gender.Female: writer.WriteStringValue("4"); break;
            case Gender.Diverse: writer.WriteStringValue("5"); break;
            case Gender.notSpecified: writer.WriteStringValue("6"); break;
            // Values outside the four named members, such as an integer cast to Gender, throw
            // here.
            default: throw new NotImplementedException();
        }
    }
}
