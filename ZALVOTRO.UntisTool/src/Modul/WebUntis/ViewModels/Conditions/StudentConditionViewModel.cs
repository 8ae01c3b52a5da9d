/*
 * Edits which students a StudentCondition matches, using a filterable list of checkable items. The
 * constructor builds one item per supplied student and subscribes to it, so every item change
 * rebuilds Model.Students right away through ApplyChanges. FilterText narrows what
 * FilteredStudents yields, and SelectedStudentSubString summarizes the model's selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Collections;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

public partial class StudentConditionViewModel : RuleConditionViewModel
{
    public new StudentCondition Model =>
        (StudentCondition)base.Model;

    [ObservableProperty]
    public partial string FilterText { get; set; }

    public string SelectedStudentSubString
    {
        get
        {
            // Reads the model rather than the items, so the text reflects the last ApplyChanges.
            // An empty selection gives the placeholder.
            if (Model.Students.Count == 0)
                return "Kein Schüler ausgewählt";

            return string.Join(", ", Model.Students.Select(s => $"{s.FirstName} {s.LastName} {s.ClassName}"));
        }
    }

    public IEnumerable<StudentItemViewModel> FilteredStudents
    {
        get
        {

            // A blank or whitespace filter shows every item. Otherwise the filter is a
            // case-insensitive substring test on Name, so "mül" matches "Müller".
            if (!string.IsNullOrWhiteSpace(FilterText))
            {
                return StudentItems.Where(s => s.Name.Contains(FilterText, StringComparison.InvariantCultureIgnoreCase));
            }
            return StudentItems;
        }
    }
    public ObservableList<StudentItemViewModel> StudentItems { get; set; } = new();

    public ObservableList<Student> AvailableStudents { get; set; } = new();

    /// <summary>
    /// Builds one item per student; an item starts selected when the model already holds that
    /// student, by Id (the stored key).
    /// </summary>
    public StudentConditionViewModel(StudentCondition model, IEnumerable<Subject> subjects, IEnumerable<Student> students) : base(model)
    {
        AvailableStudents.Assign(students);

        foreach (var student in students)
        {
            var item = new StudentItemViewModel()
            {
                Student = student,
                IsSelected = model.Students.Any(s => s.Id == student.Id)
            };
            // The handler is attached after IsSelected is set, so building items writes nothing to
            // the model. Afterwards, any property change on an item triggers a rebuild.
            item.PropertyChanged += (_, __) => ApplyChanges();
            StudentItems.Add(item);
        }
    }

    public override void ApplyChanges()
    {
        // Rebuilding from scratch keeps Model.Students in StudentItems order. It also drops any
        // student that is not in the supplied list.
        Model.Students.Clear();

        foreach (var item in StudentItems.Where(i => i.IsSelected))
        {
            Model.Students.Add(item.Student);
        }

        OnPropertyChanged(nameof(SelectedStudentSubString));
    }

    partial void OnFilterTextChanged(string value)
    {
        OnPropertyChanged(nameof(FilteredStudents));
    }
}
