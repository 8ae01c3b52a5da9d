/*
 * Groups subjects under a name. Only Name is serialized, while UntisKey and the Subjects
 * collection carry JsonIgnore.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;


namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class SubjectGroup : Contracts.Models.IUntisObjekt
    {
        public string Name { get; set; }
        [JsonIgnore]
        public string? UntisKey { get; set; }
        [JsonIgnore]
        public ICollection<Subject>? Subjects { get; set; }
    }
}
