/*
 * Holds one student's entry in the absence-times response. It carries the student's numeric ID and
 * extern key, and three optional totals objects of the same stats type for all, excused and
 * unexcused absences. It also carries the list of single absence entries.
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
    public class ClassRegExtStudentAbsenceTimesDto
    {
        [JsonPropertyName("studentId")]
        public long StudentId { get; set; }

        [JsonPropertyName("studentExternKey")]
        public string? StudentExternKey { get; set; }

        [JsonPropertyName("totals")]
        public ClassRegExtStudentAbsenceTimesStatsDto? Totals { get; set; }

        [JsonPropertyName("excusedTotals")]
        public ClassRegExtStudentAbsenceTimesStatsDto? ExcusedTotals { get; set; }

        [JsonPropertyName("unexcusedTotals")]
        public ClassRegExtStudentAbsenceTimesStatsDto? UnexcusedTotals { get; set; }

        /// <summary>
        /// Starts as an empty collection, so an object built without this property can still be
        /// enumerated without a null check.
        /// </summary>
        [JsonPropertyName("absenceTimes")]
        public IEnumerable<ClassRegExtStudentAbsencePeriodTimeDto> AbsenceTimes { get; set; } = [];
    }
}
