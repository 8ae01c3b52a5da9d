using System.Text.Json.Serialization;

namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// Eine Seite der Schülerabfrage.
    /// </summary>
    public class GetStudentsResponse
    {
        /// <summary>
        /// Null when the JSON has no students property, so callers must check.
        /// </summary>
        [JsonPropertyName("students")]
        public IEnumerable<GetExternStudentDto>? Students { get; set; }
    }
}
