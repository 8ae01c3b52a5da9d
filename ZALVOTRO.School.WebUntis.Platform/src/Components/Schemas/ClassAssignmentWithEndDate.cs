using System.Text.Json.Serialization;

namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// Zuordnung eines Schülers zu einer Klasse mit Beginn und (optionalem) Ende.
    /// </summary>
    public class ClassAssignmentWithEndDate
    {
        [JsonPropertyName("className")]
        public required string ClassName { get; set; }

        [JsonPropertyName("startDate")]
        public DateOnly? StartDate { get; set; }

        [JsonPropertyName("endDate")]
        public DateOnly? EndDate { get; set; }
    }
}
