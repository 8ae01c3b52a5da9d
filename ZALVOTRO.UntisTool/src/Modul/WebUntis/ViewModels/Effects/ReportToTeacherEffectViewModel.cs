/*
 * Gives a ReportToTeacherEffect its own view model type: Model casts the base model back to
 * ReportToTeacherEffect, and ApplyChanges does nothing because the class holds no editable fields.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Effects
{
    public class ReportToTeacherEffectViewModel
    : RuleEffectViewModel
    {
        public new ReportToTeacherEffect Model => (ReportToTeacherEffect)base.Model;

        public ReportToTeacherEffectViewModel(
        ReportToTeacherEffect model)
        : base(model)
        {
        }

        public override void ApplyChanges()
        {
        }
    }
}
