/*
 * The top-level result of GetStudentAbsenceTimesAsync: per-student absence entries under the JSON
 * field students, left empty when the field is not set.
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
    public sealed class ClassRegExtStudentsAbsenceTimesRespDto
    {
        [JsonPropertyName("students")]
        public IEnumerable<ClassRegExtStudentAbsenceTimesDto> Students { get; set; } = [];
    }
}
