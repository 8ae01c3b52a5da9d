/*
 * Matches an absence whose period overlaps a configured date window and returns false when the
 * context holds no absence. It renders the window as German text in day.month.year format.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using System;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions
{
    public class AbsenceInDateRangeCondition : IRuleCondition
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public AbsenceInDateRangeCondition() { }
        public AbsenceInDateRangeCondition(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public bool IsMet(RuleContext context)
        {
            var absence = context.Absence;

            if (absence is null)
                return false;

            // Both ends are inclusive. For example, with window 10.03–15.03 and absence
            // 14.03–20.03, 20.03 ≥ 10.03 and 14.03 ≤ 15.03 both hold, so the condition is met.
            return absence.EndDate >= Start && absence.StartDate <= End;
        }

        public string GetDescription()
        {
            return $"Fehlzeiten zwischen {Start:dd.MM.yyyy} und {End:dd.MM.yyyy}";
        }
    }
}
