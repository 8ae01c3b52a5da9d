/*
 * Picks the view model class for a rule effect by its runtime type. Each of the four known effect
 * types gets its specific wrapper, and any other IRuleEffect falls back to the plain
 * RuleEffectViewModel.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Effects
{
    public static class RuleEffectViewModelFactory
    {
        public static RuleEffectViewModel Create(IRuleEffect effect)
        {
            // The type patterns are tested from top to bottom. The discard arm catches every other
            // effect type, including null, and passes it to the base RuleEffectViewModel
            // constructor.
            return effect switch
            {
                SetRelevantTimeToEffect setTime =>
                    new SetRelevantTimeEffectViewModel(setTime),

                ReportToTeacherEffect report =>
                    new ReportToTeacherEffectViewModel(report),

                MarkAsWarningEffect warning =>
                    new MarkAsWarningEffectViewModel(warning),

                SetAbsenceStatusEffect setAbsenceStatus =>
                    new SetAbsenceStatusEffectViewModel(setAbsenceStatus),


                _ => new RuleEffectViewModel(effect),
            };

        }
    }
}
