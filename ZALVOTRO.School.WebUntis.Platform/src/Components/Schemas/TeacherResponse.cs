using System.Text.Json.Serialization;

namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// Eine Seite der Lehrerabfrage.
    /// </summary>
    public class TeacherResponse
    {
        [JsonPropertyName("teachers")]
        public IEnumerable<GetExternTeacherDto>? Teachers { get; set; }
    }
}
