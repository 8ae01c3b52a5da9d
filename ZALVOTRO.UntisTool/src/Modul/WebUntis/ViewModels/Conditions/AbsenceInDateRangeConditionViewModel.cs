/*
 * Edits the date range of an AbsenceInDateRangeCondition. The constructor copies the model's Start
 * and End into the observable StartDate and EndDate. ApplyChanges writes both back to the model
 * and raises a change notification for each.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using System;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

public partial class AbsenceInDateRangeConditionViewModel : RuleConditionViewModel
{
    /// <summary>
    /// The cast holds because the constructor hands an AbsenceInDateRangeCondition to the base.
    /// </summary>
    public new AbsenceInDateRangeCondition Model =>
        (AbsenceInDateRangeCondition)base.Model;

    [ObservableProperty]
    public partial DateTime StartDate { get; set; }

    [ObservableProperty]
    public partial DateTime EndDate { get; set; }

    public AbsenceInDateRangeConditionViewModel(AbsenceInDateRangeCondition model) : base(model)
    {
        StartDate = model.Start;
        EndDate = model.End;
    }

    public override void ApplyChanges()
    {
        Model.Start = StartDate;
        Model.End = EndDate;
        OnPropertyChanged(nameof(StartDate));
        OnPropertyChanged(nameof(EndDate));
    }
}
