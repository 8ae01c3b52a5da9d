/*
 * Edits the status of an AbsenceStatusCondition. StatusValues offers every AbsenceStatus member as
 * a choice, and the constructor seeds Status from the model. ApplyChanges copies the chosen Status
 * back into the model and announces the change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using System;
using System.Collections.ObjectModel;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

public partial class AbsenceStatusConditionViewModel : RuleConditionViewModel
{
    public new AbsenceStatusCondition Model =>
        (AbsenceStatusCondition)base.Model;

    [ObservableProperty]
    public partial AbsenceStatus Status { get; set; }

    /// <summary>
    /// Filled once, in the order Enum.GetValues returns the members.
    /// </summary>
    public ObservableCollection<AbsenceStatus> StatusValues { get; } = [.. Enum.GetValues<AbsenceStatus>()];

    public AbsenceStatusConditionViewModel(AbsenceStatusCondition model) : base(model)
    {
        Status = model.Status;
    }

    public override void ApplyChanges()
    {
        Model.Status = Status;
        OnPropertyChanged(nameof(Status));
    }
}
