/*
 * Holds the day part of an absence statistics block: a day count and a remainingHours figure, both
 * plain integers taken from the JSON.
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
    public class ClassRegExtStudentAbsenceTimesStatsDaysDto
    {
        [JsonPropertyName("count")]
        public int Count { get; set; }

        [JsonPropertyName("remainingHours")]
        public int RemainingHours { get; set; }
    }
}
