/*
 * Carries what rule conditions and effects read. Student and Absence are required, while groups,
 * exams and subjects may be null. Only Absence can be reassigned after creation.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using System.Collections.Generic;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules
{
    public class RuleContext
    {
        public required Student Student { get; init; }
        public required Absence Absence { get; set; }
        public IEnumerable<StudentGroup>? Groups { get; init; }
        public IEnumerable<Exam>? Exams { get; init; }
        public IEnumerable<Subject>? Subjects { get; init; }
    }
}
