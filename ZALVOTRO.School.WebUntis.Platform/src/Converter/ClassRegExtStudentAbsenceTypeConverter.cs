/*
 * Maps the absence type enum to and from the JSON strings DELAY and ABSENCE for System.Text.Json.
 * Read takes the current token as a string and switches on it. Write switches on the enum value
 * and writes the matching string. Matching is exact and case-sensitive, so "delay" is rejected,
 * and any other string or enum value throws NotImplementedException.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using ZALVOTRO.School.WebUntis.Platform.Components.Schemas;

namespace ZALVOTRO.School.WebUntis.Platform.Converter
{
    internal class ClassRegExtStudentAbsenceTypeConverter : JsonConverter<ClassRegExtStudentAbsenceType>
    {
        public override ClassRegExtStudentAbsenceType Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // A JSON null token yields a null string, which becomes an InvalidOperationException
            // instead of a default enum value. A number token makes GetString itself throw.
            string myStr = reader.GetString()
                ?? throw new InvalidOperationException("GetString() liefert <NULL>!");

            return myStr switch
            {
                "DELAY" => ClassRegExtStudentAbsenceType.Delay,
                "ABSENCE" => ClassRegExtStudentAbsenceType.Absence,

                _ => throw new NotImplementedException()
            };
        }

        public override void Write(
            Utf8JsonWriter writer,
            ClassRegExtStudentAbsenceType value,
            JsonSerializerOptions options)
        {
            ArgumentNullException.ThrowIfNull(writer);

            switch (value)
            {
                case ClassRegExtStudentAbsenceType.Delay:
                    writer.WriteStringValue("DELAY");
                    return;

                case ClassRegExtStudentAbsenceType.Absence:
                    writer.WriteStringValue("ABSENCE");
                    return;

                default:
                    throw new NotImplementedException();
            }
        }


    }
}
