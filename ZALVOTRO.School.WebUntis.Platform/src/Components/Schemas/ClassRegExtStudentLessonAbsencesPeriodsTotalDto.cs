/*
 * Holds a period total as an int count and int minutes. Lesson entries use it for their periods,
 * and per-student lesson entries use it for absent and excused totals.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1724:TypeNamesShouldNotMatchNamespaces",
        Justification = "Camel Case Sensitive."
    )]
    public class ClassRegExtStudentLessonAbsencesPeriodsTotalDto
    {
        [JsonPropertyName("count")]
        public int Count { get; set; }

        [JsonPropertyName("minutes")]
        public int Minutes { get; set; }
    }
}
