/*
 * Wraps an Absence with the results of rule evaluation: relevant minutes, a warning flag, the
 * excuse state and the rules that were applied. Both constructors copy subject, times and status
 * from the absence, so rules can change these copies without touching the absence itself; the
 * second constructor also stores the rule context.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class EvaluatedAbsence
    {
        public RuleContext RuleContext { get; set; }
        public readonly Absence _absence;
        public int AbsenceTimeMinutes => _absence.AbsenceTimeMinutes;
        public int AbsenceTimeRelevantMinutes { get; set; }
        /// <summary>
        /// Counts whole 45-minute lessons, rounded down by integer division: 100 relevant minutes
        /// give 2 lessons, and 44 give 0.
        /// </summary>
        public int AbsenceTimeRelevantLessons => AbsenceTimeRelevantMinutes / 45;
        public Subject? Subject { get; set; }
        public bool HasWarning { get; set; }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public AbsenceStatus Status { get; set; }

        public bool? AbsenceExcused { get; set; }
        public List<ConfigurableRule> AppliedRules { get; set; } = [];

        public EvaluatedAbsence(Absence absence)
        {
            _absence = absence;
            Subject = absence.Subject;
            Start = absence.StartDate;
            End = absence.EndDate;
            Status = absence.Status;
        }


        public EvaluatedAbsence(Absence absence, RuleContext ruleContext)
        {
            _absence = absence;
            Subject = absence.Subject;
            Start = absence.StartDate;
            End = absence.EndDate;
            Status = absence.Status;
            RuleContext = ruleContext;
        }
    }
}
