/*
 * Holds one student of the lesson absence response: the student's numeric ID and that student's
 * per-lesson entries with absent and excused totals. The list starts empty when it is not set.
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
    public class ClassRegExtStudentLessonAbsencesStudentDto
    {
        [JsonPropertyName("studentId")]
        public long StudentId { get; set; }

        [JsonPropertyName("lessons")]
        public IEnumerable<
            ClassRegExtStudentLessonAbsencesStudentLessonDto
        > Lessons { get; set; } = [];
    }
}
