/*
 * Writes a configured status onto the absence wrapped by the evaluated absence; the context is not
 * read.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects
{
    public class SetAbsenceStatusEffect : IRuleEffect
    {
        public SetAbsenceStatusEffect() { }
        public AbsenceStatus AbsenceStatus { get; set; }
        public SetAbsenceStatusEffect(AbsenceStatus absenceStatus) { AbsenceStatus = absenceStatus; }
        public void Apply(RuleContext context, EvaluatedAbsence absence)
        {
            // This changes the wrapped absence object itself, so anything reading that object's
            // Status afterwards, including later effects and conditions, sees the new value.
            absence._absence.Status = AbsenceStatus;
        }
        public string GetDescription()
        {
            return "Status der Abwesenheit setzen";
        }
        public string Description => GetDescription() ?? string.Empty;

    }
}
