/*
 * Wraps rule conditions and rule effects for editing: each view model keeps its model, shows the
 * model's own description, and carries an editing flag. ApplyChanges does nothing in either base
 * class and is virtual so subclasses can override it.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public partial class RuleConditionViewModel : ObservableObject
{
    public RuleConditionViewModel(IRuleCondition model)
    {
        Model = model;
    }

    public IRuleCondition Model { get; }
    /// <summary>
    /// The model is read on every access and no change notification is raised for this property.
    /// </summary>
    public string Description => Model.GetDescription();

    [ObservableProperty]
    public partial bool IsEditing { get; set; }

    public virtual void ApplyChanges()
    {
    }
}

public partial class RuleEffectViewModel : ObservableObject
{
    public RuleEffectViewModel(IRuleEffect model)
    {
        Model = model;
    }

    public IRuleEffect Model { get; }
    public string Description => Model.GetDescription();

    [ObservableProperty]
    private bool isEditing;

    public virtual void ApplyChanges()
    {
    }
}
