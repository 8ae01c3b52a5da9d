/*
 * Holds one lesson as seen for a single student: the lesson ID plus the absent and excused period
 * totals.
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
    public class ClassRegExtStudentLessonAbsencesStudentLessonDto
    {
        [JsonPropertyName("lessonId")]
        public long LessonID { get; set; }

        /// <summary>
        /// Both totals are marked required, so code that builds this type by hand must set them,
        /// and System.Text.Json throws during deserialization if either JSON property is missing.
        /// </summary>
        [JsonPropertyName("absentPeriodsTotal")]
        public required ClassRegExtStudentLessonAbsencesPeriodsTotalDto AbsentPeriodsTotal
        {
            get; set;
        }

        [JsonPropertyName("excusedPeriodsTotal")]
        public required ClassRegExtStudentLessonAbsencesPeriodsTotalDto ExcusedPeriodsTotal
        {
            get; set;
        }
    }
}
