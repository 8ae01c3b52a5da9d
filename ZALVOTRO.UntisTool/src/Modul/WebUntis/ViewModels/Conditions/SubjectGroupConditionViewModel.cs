/*
 * Keeps a subject-group condition in step with a selectable list of all available groups. The
 * constructor builds one item per group and marks it selected when the condition already holds a
 * group with the same name. Any change on an item rewrites the condition's list and refreshes the
 * summary text. A filter text narrows the shown items by name.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Collections;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

public partial class SubjectGroupConditionViewModel : RuleConditionViewModel
{

    public SubjectGroupCondition Model => (SubjectGroupCondition)base.Model;

    [ObservableProperty]
    public partial string? FilterText { get; set; }

    /// <summary>
    /// The filtered list is computed on read, so it must be announced again whenever the filter
    /// changes.
    /// </summary>
    partial void OnFilterTextChanged(string? value)
    {
        OnPropertyChanged(nameof(FilteredGroups));
    }

    /// <summary>
    /// Uses a case-insensitive substring match, and an empty or whitespace filter shows every item.
    /// </summary>
    public IEnumerable<SubjectGroupItemViewModel> FilteredGroups =>
        string.IsNullOrWhiteSpace(FilterText)
            ? GroupItems
            : GroupItems.Where(g => g.Name.Contains(FilterText, StringComparison.InvariantCultureIgnoreCase));

    public string SelectedGroupsString =>
        Model.SubjectGroups.Count == 0
            ? "Keine Fachgruppe ausgewählt"
            : string.Join(", ", Model.SubjectGroups.Select(g => g.Name));

    public ObservableList<SubjectGroupItemViewModel> GroupItems { get; set; } = new();

    public ObservableList<SubjectGroup> AvailableGroups { get; set; } = new();

    public SubjectGroupConditionViewModel(SubjectGroupCondition model, IEnumerable<SubjectGroup> groups) : base(model)
    {
        AvailableGroups.Assign(groups);

        foreach (var group in groups)
        {
            // Groups are matched by name, not by reference.
            var groupVm = new SubjectGroupItemViewModel { Group = group, IsSelected = model.SubjectGroups.Any(g => g.Name == group.Name) };
            // Any property change on an item, not only its selection, triggers a full rebuild.
            groupVm.PropertyChanged += (_, _) => ApplyChanges();
            GroupItems.Add(groupVm);
        }
    }

    public override void ApplyChanges()
    {
        // Clearing and re-adding leaves the condition holding exactly the selected groups, in item
        // order.
        Model.SubjectGroups.Clear();
        foreach (var g in GroupItems.Where(i => i.IsSelected))
            Model.SubjectGroups.Add(g.Group);

        OnPropertyChanged(nameof(SelectedGroupsString));
    }
}
