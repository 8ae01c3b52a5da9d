/*
 * Edits whether a StudentAgeCondition expects an adult. The constructor copies ExpectedAdult from
 * the model, and ApplyChanges writes it back and raises its change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

public partial class StudentAgeConditionViewModel : RuleConditionViewModel
{
    public new StudentAgeCondition Model =>
        (StudentAgeCondition)base.Model;

    [ObservableProperty]
    public partial bool ExpectedAdult { get; set; }

    public StudentAgeConditionViewModel(StudentAgeCondition model) : base(model)
    {
        ExpectedAdult = model.ExpectedAdult;
    }

    public override void ApplyChanges()
    {
        Model.ExpectedAdult = ExpectedAdult;
        OnPropertyChanged(nameof(ExpectedAdult));
    }
}
