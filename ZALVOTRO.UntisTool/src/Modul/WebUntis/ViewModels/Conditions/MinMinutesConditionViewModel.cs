/*
 * Edits a MinMinutesCondition's integer Threshold. The constructor reads the model's value, and
 * ApplyChanges writes it back and raises its change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

public partial class MinMinutesConditionViewModel : RuleConditionViewModel
{
    public new MinMinutesCondition Model =>
        (MinMinutesCondition)base.Model;

    [ObservableProperty]
    public partial int Threshold { get; set; }

    public MinMinutesConditionViewModel(MinMinutesCondition model) : base(model)
    {
        Threshold = model.Threshold;
    }

    public override void ApplyChanges()
    {
        Model.Threshold = Threshold;
        OnPropertyChanged(nameof(Threshold));
    }
}
