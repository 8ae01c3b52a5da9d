/*
 * Links an exam to an absence that clashes with it and derives from the absence's status whether
 * it counts as excused.
 */
namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class ExamConflict
    {
        public Exam Exam { get; set; }
        public bool? AbsenceExcused { get; set; }

        public ICollection<IRule> AppliedRules { get; } = new List<IRule>();

        public Absence Absence { get; set; }

        public ExamConflict(Exam exam, Absence absence)
        {
            Exam = exam;
            // Entschuldigt maps to true and Unentschuldigt to false; Offen and any other status
            // map to null, which leaves the excuse undecided.
            AbsenceExcused = absence.Status switch
            {
                Services.Factorys.AbsenceStatus.Unentschuldigt => false,
                Services.Factorys.AbsenceStatus.Entschuldigt => true,
                Services.Factorys.AbsenceStatus.Offen => null,
                _ => null
            };
            Absence = absence;
        }
    }
}
