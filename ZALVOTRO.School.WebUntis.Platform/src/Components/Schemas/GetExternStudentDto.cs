using System.Text.Json.Serialization;

namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// Schüler, wie ihn die Schülerabfrage liefert: die Stammdaten samt aller Klassenzuordnungen.
    /// </summary>
    public class GetExternStudentDto : ExternStudentDto
    {
        [JsonPropertyName("classAssignments")]
        public IEnumerable<ClassAssignmentWithEndDate> ClassAssignments { get; set; } = [];
    }
}
