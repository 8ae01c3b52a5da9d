/*
 * Gives a MarkAsWarningEffect its own view model type: Model casts the base model back to
 * MarkAsWarningEffect, and ApplyChanges does nothing because the class holds no editable fields.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Effects
{
    public class MarkAsWarningEffectViewModel
    : RuleEffectViewModel
    {
        public new MarkAsWarningEffect Model => (MarkAsWarningEffect)base.Model;

        public MarkAsWarningEffectViewModel(
        MarkAsWarningEffect model)
        : base(model)
        {

        }

        public override void ApplyChanges()
        {
        }
    }
}
