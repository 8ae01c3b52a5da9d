/*
 * Describes one exam: its name, date, time range and supervisor, and the subjects, students,
 * groups and teachers involved. The four collections are created empty and have no setter, so
 * callers can change their contents but cannot replace them.
 */
using ZALVOTRO.Core;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class Exam
    {
        public override string ToString() => string.Join(", ", Subjects);
        public string Name { get; set; }
        public string? Description { get; set; }
        public DateOnly Date { get; set; }
        public Range<TimeOnly> Range { get; set; }
        public string SuperVisor { get; set; }

        public ICollection<Subject> Subjects { get; } = new List<Subject>();
        public ICollection<Student> Students { get; } = new List<Student>();
        public ICollection<StudentGroup> Groups { get; } = new List<StudentGroup>();
        public ICollection<Teacher> Teacher { get; } = new List<Teacher>();

    }
}
