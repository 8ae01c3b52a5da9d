/*
 * A subject identified by its Untis key. Only Name is written to JSON, and ToString shows Name.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;


namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class Subject : Contracts.Models.IUntisObjekt
    {
        public override string ToString() => Name;
        public string Name { get; set; }
        [JsonIgnore]
        public string? SubjectGroupKey { get; set; }
        /// <summary>
        /// Gibt an, wie viele Unterrichtsstunden pro Woche im Fach unterrichtet werden.
        /// </summary>
        [JsonIgnore]
        public int? LessonsTeached { get; set; }
        [JsonIgnore]
        public string? UntisKey { get; set; }
        [JsonIgnore]
        public IEnumerable<Student>? Students { get; set; }
        /// <summary>
        /// Both keyed constructors use the key as the display name too, and the second also records
        /// weekly lessons and the group key. The parameterless constructor leaves Name and UntisKey
        /// null.
        /// </summary>
        public Subject(string key) { UntisKey = key; Name = key; }
        public Subject(string key, int lessonsteached, string subjectGroupKey) { UntisKey = key; Name = key; LessonsTeached = lessonsteached; SubjectGroupKey = subjectGroupKey; }
        public Subject() { }
    }
}
