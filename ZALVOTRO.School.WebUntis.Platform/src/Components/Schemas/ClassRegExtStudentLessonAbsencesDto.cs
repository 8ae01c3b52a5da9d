/*
 * Holds the response of the lesson absence query. It echoes the time span and whether only counted
 * absences were asked for. It also has a list of lessons with their period totals and a list of
 * students with per-lesson totals; both lists start empty.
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
    public class ClassRegExtStudentLessonAbsencesDto
    {
        [JsonPropertyName("start")]
        public DateTime Start { get; set; }

        [JsonPropertyName("end")]
        public DateTime End { get; set; }

        [JsonPropertyName("countingOnly")]
        public bool CountingOnly { get; set; }

        [JsonPropertyName("lessons")]
        public IEnumerable<
            ClassRegExtStudentLessonAbsencesLessonDto
        > Lessons { get; set; } = [];

        [JsonPropertyName("students")]
        public IEnumerable<
            ClassRegExtStudentLessonAbsencesStudentDto
        > Students { get; set; } = [];
    }
}
