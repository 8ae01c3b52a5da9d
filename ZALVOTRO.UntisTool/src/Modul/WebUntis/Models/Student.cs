/*
 * Describes a student from Untis data. Of its properties, only Id and Ignored are written to JSON;
 * all others carry JsonIgnore.
 */
using ZALVOTRO.Contact;
using ZALVOTRO.School;
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class Student : IUntisObjekt
    {
        public required long Id { get; init; }
        [JsonIgnore]
        public bool Aktiv { get; set; } = false;
        [JsonIgnore]
        public string? UntisKey { get; set; }
        [JsonIgnore]
        public bool? isInUntis { get; set; } = null;
        [JsonIgnore]
        public string? ExternKey { get; set; }
        [JsonIgnore]
        public ICollection<ClassAssignment> ClassAssignments { get; } = new List<ClassAssignment>();
        [JsonIgnore]
        public string FirstName { get; set; }
        [JsonIgnore]
        public string LastName { get; set; }
        /// <summary>
        /// Takes the first class assignment, so it throws InvalidOperationException when the
        /// student has none. With several assignments, only the first one's name is returned.
        /// </summary>
        [JsonIgnore]
        public string ClassName => ClassAssignments.First().ClassName;
        [JsonIgnore]
        public string? NationalId { get; set; }
        [JsonIgnore]
        public DateOnly? BirthDate { get; set; }
        [JsonIgnore]
        public Gender? Gender { get; set; }
        [JsonIgnore]
        public ICollection<Subject> Subjects { get; } = new List<Subject>();
        /// <summary>
        /// The attestation and age rule conditions read their nullable flags from here.
        /// </summary>
        [JsonIgnore]
        public StudentAttributes Properties { get; set; }
        [JsonIgnore]
        public Teacher? LegalGuardian { get; set; }
        [JsonIgnore]
        public ITeacher? SuperVisor { get; set; }
        [JsonIgnore]
        public string? ClassLevel { get; set; }
        /// <summary>
        /// Unlike ClassAssignments and Subjects, this collection has a setter, so it can be
        /// replaced wholesale.
        /// </summary>
        [JsonIgnore]
        public ICollection<TimeTableDay> TimeTable { get; set; } = new List<TimeTableDay>();
        public bool Ignored { get; set; }

    }
}
