/*
 * Holds one lesson of the lesson absence response: the lesson's ID, its subject's ID, and an
 * optional total of its periods given as a count and minutes.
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
    public class ClassRegExtStudentLessonAbsencesLessonDto
    {
        [JsonPropertyName("lessonId")]
        public long LessonId { get; set; }

        [JsonPropertyName("subjectId")]
        public long SubjectId { get; set; }

        [JsonPropertyName("periodsTotal")]
        public ClassRegExtStudentLessonAbsencesPeriodsTotalDto? PeriodsTotal { get; set; }
    }
}
