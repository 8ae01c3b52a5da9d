/*
 * Maps the Gender enum to and from lower-case JSON strings for System.Text.Json. female and male
 * map to the members of the same name, and inter maps to Gender.Diverse in both directions.
 * Matching is case-sensitive, so "Female" is rejected. Any other string or enum value throws
 * NotImplementedException.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using ZALVOTRO.Contact;

namespace ZALVOTRO.School.WebUntis.Platform.Converter
{
    public class GenderConverter : JsonConverter<Gender>
    {
        public override Gender Read(
       ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // A JSON null token gives a null string, which is rejected here rather than turned
            // into a default Gender.
            string myStr = reader.GetString()
                ?? throw new InvalidOperationException("GetString() liefert <NULL>!");
            return myStr switch
            {
                "female" => Gender.Female,
                "male" => Gender.Male,
                "inter" => Gender.Diverse,
                _ => throw new NotImplementedException()
            };
        }

        public override void Write(
            Utf8JsonWriter writer,
            Gender value,
            JsonSerializerOptions options)
        {
            ArgumentNullException.ThrowIfNull(writer);
            switch (value)
            {
                case Gender.Female:
                    writer.WriteStringValue("female");
                    break;

                case Gender.Male:
                    writer.WriteStringValue("male");
                    break;
                case Gender.Diverse:
                    writer.WriteStringValue("inter");
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

    }
}
