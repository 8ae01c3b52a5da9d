/*
 * Edits one rule. The constructor copies the rule's name, active flag, operator, colour,
 * conditions and effects into bindable state, and it wraps each condition and effect in an editor
 * view model that the factories build. Edited values are written back only when ApplyChanges is
 * called. New conditions and effects come from descriptors: the user picks a descriptor, its
 * CreateDefault builds a fresh model, and that model is wrapped and appended. The IsEditing flag
 * is pushed to every child editor when it changes or when either child list changes. The active
 * flag is the exception to deferred saving and goes to the rule at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRO.Collections;
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Effects;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public partial class RuleViewModel : ObservableObject
{
    /// <summary>
    /// These lookup lists are kept so that conditions added later get the same subjects, students
    /// and subject groups as the ones built in the constructor.
    /// </summary>
    readonly IEnumerable<Student> _allstudents;
    readonly IEnumerable<Subject> _allSubjects;
    readonly IEnumerable<SubjectGroup> _allSubjectGroups;

    /// <summary>
    /// This may be null. In that case ApplyChanges still commits the child editors but writes
    /// nothing back to a rule.
    /// </summary>
    public ConfigurableRule? _rule { get; set; }

    [ObservableProperty]
    public partial string Name { get; set; }

    [ObservableProperty]
    public partial bool IsEditing { get; set; }

    /// <summary>
    /// Runs when IsEditing changes and after every add or remove in either list, so a newly added
    /// editor takes on the current mode.
    /// </summary>
    void SyncEditing()
    {
        foreach (var condition in Conditions)
        {
            condition.IsEditing = IsEditing;
        }

        foreach (var effect in Effects)
        {
            effect.IsEditing = IsEditing;
        }
    }

    [ObservableProperty]
    public partial bool IsAktiv { get; set; }

    public string OperatorString
    {
        get
        {
            // Any value other than AND or OR throws, so reading this text with an unexpected
            // Operator fails instead of returning a label.
            return Operator switch
            {
                LogicalOperator.AND => " UND ",
                LogicalOperator.OR => " ODER ",
                _ => throw new ArgumentOutOfRangeException(),
            };
        }
    }

    public ObservableList<RuleConditionViewModel> Conditions { get; set; }

    public ObservableList<RuleEffectViewModel> Effects { get; set; }

    public LogicalOperator Operator { get; set; }

    [RelayCommand]
    void RemoveCondition(RuleConditionViewModel condition)
    {
        // A null argument is ignored. A successful Remove raises CollectionChanged, which re-runs
        // SyncEditing.
        if (condition != null)
        {
            Conditions.Remove(condition);
        }
    }

    [RelayCommand]
    void RemoveEffect(RuleEffectViewModel effect)
    {
        if (effect != null)
        {
            Effects.Remove(effect);
        }
    }

    [RelayCommand]
    void ToggleExpand()
    {
        IsExpanded = !IsExpanded;
    }

    [ObservableProperty]
    public partial bool IsExpanded { get; set; }

    [RelayCommand]
    void AddCondition()
    {
        if (SelectedCondition is null)
        {
            return;
        }

        // The descriptor's factory builds a new default model each time, so two adds give two
        // independent conditions.
        IRuleCondition condition = SelectedCondition.CreateDefault();
        Conditions.Add(RuleConditionViewModelFactory.Create(condition, _allSubjects, _allstudents, _allSubjectGroups));
        // Clearing the selection resets the picker, so the same choice is not added again by
        // accident.
        SelectedCondition = null;
    }

    [RelayCommand]
    void AddEffect()
    {
        if (SelectedEffect is null)
        {
            return;
        }

        IRuleEffect effect = SelectedEffect.CreateDefault();
        Effects.Add(RuleEffectViewModelFactory.Create(effect));
        SelectedEffect = null;
    }

    [ObservableProperty]
    public partial ConditionDescriptor? SelectedCondition { get; set; }

    [ObservableProperty]
    public partial EffectDescriptor? SelectedEffect { get; set; }

    public void InitializeConditionDescriptors(IEnumerable<Subject> subjects)
    {
        // Clearing first keeps repeated calls from duplicating the picker entries.
        AvailableConditions.Clear();

        AvailableConditions.Add(new ConditionDescriptor("Fehlzeit: Mindestlänge", () => new MinMinutesCondition(10)));
        AvailableConditions.Add(new ConditionDescriptor("Fehlzeit: Status", () => new AbsenceStatusCondition(AbsenceStatus.Unentschuldigt)));
        AvailableConditions.Add(new ConditionDescriptor("Fehlzeit: Typ", () => new AbsenceTypeCondition(AbsenceType.Delay)));
        AvailableConditions.Add(new ConditionDescriptor("Schüler: Attestpflicht", () => new AttestationRequirementCondiditon(true)));
        AvailableConditions.Add(new ConditionDescriptor("Schüler: Erwachsen", () => new StudentAgeCondition(true)));
        AvailableConditions.Add(new ConditionDescriptor("Fächer", () => new SubjectCondition()));
        AvailableConditions.Add(new ConditionDescriptor("Schüler ", () => new StudentCondition()));
        // The default range runs from the first of the current month to today. For example, on the
        // 17th it covers the 1st through the 17th.
        AvailableConditions.Add(new ConditionDescriptor("Fehlzeit: Zeitraum", () => new AbsenceInDateRangeCondition(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), DateTime.Today)));
        AvailableConditions.Add(new ConditionDescriptor("Fachgruppen", () => new SubjectGroupCondition()));
    }

    [ObservableProperty]
    public partial ConditionDescriptor? SelectedConditionDescriptor { get; set; }

    [ObservableProperty]
    public partial EffectDescriptor? SelectedEffectDescriptor { get; set; }

    public ObservableList<ConditionDescriptor> AvailableConditions { get; set; }

    public ObservableList<EffectDescriptor> AvailableEffects { get; } = [
        new EffectDescriptor("eAkte aufrufseitig freigeben", () => new SetRelevantTimeToEffect(0)),
        new EffectDescriptor("Verwarnung", () => new MarkAsWarningEffect()),
        new EffectDescriptor("Verwarnung an Lehrer", () => new ReportToTeacherEffect()),
        new EffectDescriptor("Fehlzeit Status", () => new SetAbsenceStatusEffect(AbsenceStatus.Unentschuldigt)),
    ];

    [ObservableProperty]
    public partial bool IsAddingCondition { get; set; }

    [ObservableProperty]
    public partial bool IsAddingEffect { get; set; }


    /// <summary>
    /// Child editors commit first, so each Model holds its edits before it is copied into the rule.
    /// </summary>
    public void ApplyChanges()
    {
        foreach (var condition in Conditions)
        {
            condition.ApplyChanges();
        }

        foreach (var effect in Effects)
        {
            effect.ApplyChanges();
        }

        ConfigurableRule? rule = _rule;

        if (rule is not null)
        {
            rule.Name = Name;
            rule.isAktiv = IsAktiv;
            rule.Color = BackgroundColor;
            // The rule's lists are cleared and refilled, so removed editors drop out and the order
            // follows the editor lists.
            rule.Conditions.Clear();

            foreach (var condition in Conditions)
            {
                rule.Conditions.Add(condition.Model);
            }

            rule.Effects.Clear();

            foreach (var effect in Effects)
            {
                rule.Effects.Add(effect.Model);
            }
        }
    }

    public RuleViewModel(ConfigurableRule? rule, IEnumerable<Subject> subjects, IEnumerable<Student> students, IEnumerable<SubjectGroup> subjectGroups)
    {
        _allSubjects = subjects;
        _allstudents = students;
        _allSubjectGroups = subjectGroups;
        _rule = rule;
        // Cyan is the colour kept when no rule is given. Otherwise the rule's colour replaces it
        // below.
        BackgroundColor = Color.Cyan;
        Conditions = [];
        Effects = [];
        // AvailableConditions must exist before InitializeConditionDescriptors adds to it on the
        // next lines.
        AvailableConditions = [];
        RuleColors = [Color.Gray, Color.Cyan, Color.LightGreen, Color.Gold, Color.Orange, Color.Tomato, Color.Orchid, Color.CornflowerBlue];
        InitializeConditionDescriptors(subjects);
        // The editor starts from the rule it edits; its conditions and effects get their editors
        // from the factories.
        if (rule is not null)
        {
            Name = rule.Name;
            IsAktiv = rule.isAktiv;
            Operator = rule.Operator;
            BackgroundColor = rule.Color;
            foreach (var condition in rule.Conditions)
                Conditions.Add(RuleConditionViewModelFactory.Create(condition, subjects, students, subjectGroups));
            foreach (var effect in rule.Effects)
                Effects.Add(RuleEffectViewModelFactory.Create(effect));
        }
        // The handlers are attached after the initial fill, so loading the rule's children does
        // not run SyncEditing. Those children are synced on the first IsEditing change or list
        // change.
        Conditions.CollectionChanged += (a, c) =>
        {
            SyncEditing();
        };

        Effects.CollectionChanged += (a, c) =>
        {
            SyncEditing();
        };
    }

    [ObservableProperty]
    public partial Color BackgroundColor { get; set; }

    [RelayCommand]
    void SetRuleColor(Color color)
    {
        BackgroundColor = color;
    }

    public Color[] RuleColors { get; }

    partial void OnNameChanged(string value)
    {
    }

    /// <summary>
    /// Entering edit mode expands the rule. Leaving it closes both add panels. Either way, the new
    /// mode is then pushed to all child editors.
    /// </summary>
    partial void OnIsEditingChanged(bool value)
    {
        if (value)
        {
            IsExpanded = true;
        }
        if (!value)
        {
            IsAddingCondition = false;
            IsAddingEffect = false;
        }
        SyncEditing();
    }

    /// <summary>
    /// This is written through immediately instead of waiting for ApplyChanges. When the
    /// constructor sets IsAktiv from the rule, this writes the same value back.
    /// </summary>
    partial void OnIsAktivChanged(bool value)
    {
        if (_rule != null)
        {
            _rule.isAktiv = value;
        }
    }
}
