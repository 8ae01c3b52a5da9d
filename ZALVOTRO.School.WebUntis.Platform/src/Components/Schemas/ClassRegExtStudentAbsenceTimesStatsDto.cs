/*
 * Holds one absence statistics block, used by a student's all, excused and unexcused totals. It
 * has an optional day breakdown plus hour and delay counts stored as 64-bit integers.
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
    public class ClassRegExtStudentAbsenceTimesStatsDto
    {
        [JsonPropertyName("days")]
        public ClassRegExtStudentAbsenceTimesStatsDaysDto? Days { get; set; }

        [JsonPropertyName("hours")]
        public long Hours { get; set; }

        [JsonPropertyName("delays")]
        public long Delays { get; set; }
    }
}
