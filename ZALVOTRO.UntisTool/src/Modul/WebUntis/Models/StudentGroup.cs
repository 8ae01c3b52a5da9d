/*
 * Holds students under a name and type fixed by the constructor. UntisKey simply returns Name,
 * while Id and Alias can change later.
 */
using System;
using System.Collections.Generic;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class StudentGroup
    {
        public Guid Id { get; set; }
        public string UntisKey => Name;
        public string? Alias { get; set; }
        public string Name { get; }
        public GroupType Type { get; }
        private ICollection<Student> _students { get; set; } = new List<Student>();
        /// <summary>
        /// Returns the same collection the methods below modify, not a copy. Student does not
        /// override Equals, so Remove and Contains match by reference, and AddStudent accepts
        /// duplicates.
        /// </summary>
        public ICollection<Student> Students { get => _students; }
        public StudentGroup(Guid id, string name, GroupType type)
        {
            Id = id;
            Name = name;
            Type = type;
        }
        public void AddStudent(Student student) =>
            _students.Add(student);
        public void RemoveStudent(Student student) =>
            _students.Remove(student);
        public bool ContainsStudent(Student student) =>
            _students.Contains(student);
    }
}
