/*
 * Matches an absence lasting at least a configured number of minutes.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions
{
    public class MinMinutesCondition : IRuleCondition
    {
        public MinMinutesCondition() { }
        public int Threshold { get; set; }
        public MinMinutesCondition(int threshold) { Threshold = threshold; }
        public bool IsMet(RuleContext context)
        {
            // The bound is inclusive: with Threshold 90, an absence of exactly 90 minutes matches
            // and one of 89 does not.
            return context.Absence.AbsenceTimeMinutes >= Threshold;
        }
        public string GetDescription()
        {
            return $"Abwesenheit mindestens {Threshold} Minuten";
        }
    }
}
