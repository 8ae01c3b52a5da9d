/*
 * Bundles the students, groups, rules, exams, subjects and subject groups used for one evaluation.
 * Each list is init-only and defaults to an empty array, so a list that is never set reads as
 * empty rather than null.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class SchoolEvaluationContext
    {
        public IReadOnlyList<Student> Students { get; init; } = Array.Empty<Student>();
        public IReadOnlyList<StudentGroup> Groups { get; init; } = Array.Empty<StudentGroup>();
        public IReadOnlyList<ConfigurableRule> Rules { get; init; } = Array.Empty<ConfigurableRule>();
        public IReadOnlyList<Exam> Exams { get; init; } = Array.Empty<Exam>();
        public IReadOnlyList<Subject> Subjects { get; init; } = Array.Empty<Subject>();
        public IReadOnlyList<SubjectGroup> SubjectGroups { get; init; } = Array.Empty<SubjectGroup>();
    }
}
