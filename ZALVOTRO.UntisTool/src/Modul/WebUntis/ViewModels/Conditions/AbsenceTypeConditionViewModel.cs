/*
 * Edits the absence type of an AbsenceTypeCondition. TypeValues lists every AbsenceType member for
 * selection, and the constructor starts Type at the model's value. ApplyChanges stores Type in the
 * model and raises its change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using System;
using System.Collections.ObjectModel;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

public partial class AbsenceTypeConditionViewModel : RuleConditionViewModel
{
    public new AbsenceTypeCondition Model =>
        (AbsenceTypeCondition)base.Model;

    [ObservableProperty]
    public partial AbsenceType Type { get; set; }

    public ObservableCollection<AbsenceType> TypeValues { get; } = [.. Enum.GetValues<AbsenceType>()];

    public AbsenceTypeConditionViewModel(AbsenceTypeCondition model) : base(model)
    {
        Type = model.Type;
    }

    public override void ApplyChanges()
    {
        Model.Type = Type;
        OnPropertyChanged(nameof(Type));
    }
}
