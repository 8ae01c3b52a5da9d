/*
 * Holds one absence entry read from JSON: its start and end time, a minute count, an optional
 * subject name and status, and an absence type. It is the element type of the per-student
 * AbsenceTimes list.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1724:TypeNamesShouldNotMatchNamespaces",
        Justification = "Camel Case Sensitive."
    )]
    public class ClassRegExtStudentAbsencePeriodTimeDto
    {
        [JsonPropertyName("start")]
        public DateTime Start { get; set; }

        [JsonPropertyName("end")]
        public DateTime End { get; set; }

        [JsonPropertyName("minutes")]
        public int Minutes { get; set; }

        [JsonPropertyName("subjectName")]
        public string? SubjectName { get; set; }

        [JsonPropertyName("status")]
        public string? Status { get; set; }

        /// <summary>
        /// Because of this converter attribute, the enum is read and written as a member-name
        /// string rather than as a number.
        /// </summary>
        [JsonPropertyName("type")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public ClassRegExtStudentAbsenceType Type { get; set; }
    }
}
