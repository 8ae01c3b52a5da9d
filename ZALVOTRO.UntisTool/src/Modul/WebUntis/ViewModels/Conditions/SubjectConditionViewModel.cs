/*
 * Edits the set of subjects a SubjectCondition applies to. Each supplied subject becomes a
 * checkable item whose PropertyChanged calls ApplyChanges, so the model is rebuilt from the
 * checked items on every change. FilterText drives FilteredSubjects, and SelectedSubjectsString
 * joins the model's subject names for display.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Collections;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

public partial class SubjectConditionViewModel
    : RuleConditionViewModel
{
    public new SubjectCondition Model =>
        (SubjectCondition)base.Model;

    [ObservableProperty]
    public partial string FilterText { get; set; }

    public string SelectedSubjectsString
    {
        get
        {

            // Built from Model.Subjects, so it changes only after ApplyChanges. An empty list
            // returns the placeholder text.
            if (Model.Subjects.Count == 0)
                return "Kein Fach ausgewählt";

            return string.Join(", ", Model.Subjects.Select(s => s.Name));
        }
    }

    public IEnumerable<SubjectItemViewmodel> FilteredSubjects
    {
        get
        {

            // Whitespace-only text counts as no filter. Any other text keeps items whose Name
            // contains it, ignoring case, so "ma" keeps "Mathe". The LINQ query is lazy and
            // re-evaluates each time it is enumerated.
            if (!string.IsNullOrWhiteSpace(FilterText))
            {
                return SubjectItems.Where(s => s.Name.Contains(FilterText, StringComparison.InvariantCultureIgnoreCase));
            }
            return SubjectItems;
        }
    }
    public ObservableList<SubjectItemViewmodel> SubjectItems { get; set; } = [];

    public ObservableList<Subject> AvailableSubjects { get; set; } = [];

    /// <summary>
    /// Builds one item per subject, preselected when the model already contains that subject by
    /// Name (the stored key).
    /// </summary>
    public SubjectConditionViewModel(SubjectCondition model, IEnumerable<Subject> subjects) : base(model)
    {
        AvailableSubjects.Assign(subjects);

        foreach (var subject in subjects)
        {
            var item = new SubjectItemViewmodel()
            {
                Subject = subject,
                IsSelected = model.Subjects.Any(s => s.Name == subject.Name)
            };
            // Subscribing after initialization keeps construction from triggering ApplyChanges.
            // Later, any item property change, not only IsSelected, rebuilds the model.
            item.PropertyChanged += (_, __) => ApplyChanges();
            SubjectItems.Add(item);
        }
    }

    public override void ApplyChanges()
    {
        // After this, the model holds the checked items' Subject objects in item order, not the
        // instances it held before. Stored subjects whose names match no supplied subject are
        // lost.
        Model.Subjects.Clear();

        foreach (var item in SubjectItems.Where(i => i.IsSelected))
        {
            Model.Subjects.Add(item.Subject);
        }

        OnPropertyChanged(nameof(SelectedSubjectsString));
    }

    partial void OnFilterTextChanged(string value)
    {
        OnPropertyChanged(nameof(FilteredSubjects));
    }
}
