/*
 * Flags an evaluated absence by setting HasWarning to true. It never clears the flag, so applying
 * it again, or after another effect that set the flag, changes nothing.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects
{
    public class MarkAsWarningEffect : IRuleEffect
    {
        public MarkAsWarningEffect() { }
        public void Apply(RuleContext context, EvaluatedAbsence absence)
        {
            absence.HasWarning = true;
        }
        public string GetDescription()
        {
            return "Markiert die Abwesenheit als Warnung";
        }
        public string Description => GetDescription() ?? string.Empty;
    }
}
