/*
 * Sets the status of the absence wrapped by the evaluated absence to Entschuldigt and ignores the
 * context. It is the fixed-value form of what SetAbsenceStatusEffect does with a configured
 * status.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects
{
    public class ExcuseAbsenceEffect : IRuleEffect
    {
        public ExcuseAbsenceEffect() { }
        public void Apply(RuleContext context, EvaluatedAbsence absence)
        {
            absence._absence.Status = AbsenceStatus.Entschuldigt;
        }
        public string GetDescription()
        {
            return "Setzt den Status der Abwesenheiten auf entschuldigt";
        }
        public string Description => GetDescription() ?? string.Empty;
    }
}
