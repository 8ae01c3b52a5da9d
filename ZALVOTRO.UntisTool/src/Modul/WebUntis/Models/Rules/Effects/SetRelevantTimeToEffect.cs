/*
 * Overwrites AbsenceTimeRelevantMinutes with a fixed number whatever it held before; for example,
 * Minutes 0 sets it to 0. No range check applies, so negative values are written too.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects
{
    public class SetRelevantTimeToEffect : IRuleEffect
    {
        public int Minutes { get; set; }
        public SetRelevantTimeToEffect() { }
        public SetRelevantTimeToEffect(int minutes) { Minutes = minutes; }

        public void Apply(RuleContext context, EvaluatedAbsence absence)
        {
            absence.AbsenceTimeRelevantMinutes = Minutes;
        }

        public string GetDescription()
        {
            return $"Setzt relevante Zeit auf {Minutes} Minuten";
        }
    }
}
