/*
 * Edits the minutes value of a SetRelevantTimeToEffect. The constructor copies Minutes from the
 * model, and ApplyChanges copies it back without raising any change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Effects;

public partial class SetRelevantTimeEffectViewModel : RuleEffectViewModel
{
    public new SetRelevantTimeToEffect Model =>
        (SetRelevantTimeToEffect)base.Model;

    [ObservableProperty]
    public partial int Minutes { get; set; }

    public SetRelevantTimeEffectViewModel(SetRelevantTimeToEffect model) : base(model)
    {
        Minutes = model.Minutes;
    }

    public override void ApplyChanges()
    {
        Model.Minutes = Minutes;
    }
}
