/*
 * Apply only sets HasWarning to true on the evaluated absence and reads nothing from the context.
 * This is the same flag MarkAsWarningEffect sets.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects
{
    public class ReportToTeacherEffect : IRuleEffect
    {
        public ReportToTeacherEffect() { }

        public void Apply(RuleContext context, EvaluatedAbsence absence)
        {
            absence.HasWarning = true;
        }
        public string GetDescription()
        {
            return "Benachrichtigt den Klassenlehrer über die Fehlzeit";
        }
        public string Description => GetDescription() ?? string.Empty;
    }
}
