/*
 * Edits the status a SetAbsenceStatusEffect assigns. AvailableStatuses lists every AbsenceStatus
 * member. The constructor reads the model's AbsenceStatus into SelectedStatus, and ApplyChanges
 * writes it back and announces the change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Effects;

public partial class SetAbsenceStatusEffectViewModel : RuleEffectViewModel
{
    public new SetAbsenceStatusEffect Model =>
        (SetAbsenceStatusEffect)base.Model;

    [ObservableProperty]
    public partial AbsenceStatus SelectedStatus { get; set; }

    /// <summary>
    /// A plain array, filled once in Enum.GetValues order.
    /// </summary>
    public AbsenceStatus[] AvailableStatuses { get; } = Enum.GetValues<AbsenceStatus>();

    public SetAbsenceStatusEffectViewModel(SetAbsenceStatusEffect model) : base(model)
    {
        SelectedStatus = model.AbsenceStatus;
    }

    public override void ApplyChanges()
    {
        Model.AbsenceStatus = SelectedStatus;
        OnPropertyChanged(nameof(SelectedStatus));
    }
}
