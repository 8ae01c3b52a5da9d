/*
 * Edits the attestation flag of a condition. The model's Attest value appears as
 * AttestationRequired, which the constructor fills from the model. ApplyChanges writes the flag
 * back under the model's name and notifies listeners.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

public partial class AttestationRequirementConditionViewModel : RuleConditionViewModel
{
    public new AttestationRequirementCondiditon Model =>
        (AttestationRequirementCondiditon)base.Model;

    [ObservableProperty]
    public partial bool AttestationRequired { get; set; }

    public AttestationRequirementConditionViewModel(AttestationRequirementCondiditon model) : base(model)
    {
        AttestationRequired = model.Attest;
    }

    public override void ApplyChanges()
    {
        Model.Attest = AttestationRequired;
        OnPropertyChanged(nameof(AttestationRequired));
    }
}
