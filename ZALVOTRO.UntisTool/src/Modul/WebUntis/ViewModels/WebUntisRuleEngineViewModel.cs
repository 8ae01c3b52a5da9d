/*
 * Loads all rules and the subjects, students and subject groups at construction, and shows each
 * rule through a RuleViewModel. The three lookup lists are fetched once and handed to every
 * RuleViewModel, including those added later. Commands add, edit, save and delete single rules in
 * the in-memory list. Only SaveAllRulesAsync passes the whole list back to RuleService.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRO.Collections;
using System.Drawing;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public partial class WebUntisRuleEngineViewModel : ObservableObject
{
    public ObservableList<RuleViewModel> Rules { get; } = new ObservableList<RuleViewModel>();

    private readonly IEnumerable<Subject> Subjects;
    private readonly IEnumerable<Student> Students;
    private readonly IEnumerable<SubjectGroup> SubjectGroups;
    private RuleViewModel _selectedRule;

    private readonly RuleService _ruleService;
    public RuleViewModel SelectedRule
    {
        get => _selectedRule;
        set => SetProperty(ref _selectedRule, value);
    }
    public WebUntisRuleEngineViewModel(RuleService ruleService, SubjectService subjectService, StudentService studentService)
    {
        ArgumentNullException.ThrowIfNull(subjectService);
        ArgumentNullException.ThrowIfNull(studentService);
        _ruleService = ruleService ?? throw new ArgumentNullException(nameof(ruleService));

        // Each call is waited for through Result, so construction finishes only when the rules and
        // all three lookup lists are loaded; the lookups must be assigned before the loop, which
        // passes them to every RuleViewModel.
        var rules = _ruleService.GetAllRulesAsync().Result;
        Subjects = subjectService.GetAllSubjectsAsync().Result;
        SubjectGroups = subjectService.GetAllSubjectGroupsAsync().Result;
        Students = studentService.GetAllStudentsAsync().Result;

        foreach (var rule in rules)
        {
            Rules.Add(new RuleViewModel(rule, Subjects, Students, SubjectGroups));
        }
    }

    [RelayCommand]
    private void AddRule()
    {
        var name = "neue Regel";
        var conditions = new List<IRuleCondition>();
        var effects = new List<IRuleEffect>();
        var color = Color.Gray;

        // A new rule starts with no conditions or effects, AND as operator and gray as color. It
        // is shown active, expanded and in edit mode, and exists only in Rules until
        // SaveAllRulesAsync runs.
        var newRule = new ConfigurableRule(name, LogicalOperator.AND, conditions, effects, color);
        var vm = new RuleViewModel(newRule, Subjects, Students, SubjectGroups)
        {
            IsEditing = true,
            IsAktiv = true,
            IsExpanded = true,
        };
        Rules.Add(vm);

    }

    [RelayCommand]
    private void EditRule(RuleViewModel rule)
    {
        if (rule != null)
            rule.IsEditing = true;
    }

    [RelayCommand]
    private void SaveRule(RuleViewModel rule)
    {
        // ApplyChanges runs before edit mode is left; a null argument does nothing.
        if (rule != null)
        {
            rule.ApplyChanges();
            rule.IsEditing = false;
        }
    }

    [RelayCommand]
    private void DeleteRule(RuleViewModel rule)
    {
        // Removal affects only Rules; the service sees it only through the list the next
        // SaveAllRulesAsync passes on.
        if (rule != null)
        {
            Rules.Remove(rule);
        }
    }

    [RelayCommand]
    private void SaveAllRulesAsync()
    {
        // ApplyChanges runs on every rule first, so each _rule collected next is read after that
        // call, in the order shown in Rules.
        foreach(var rule in Rules)
        {
            rule.ApplyChanges();
        }

        var rulesToPersist = Rules.Select(r => r._rule).ToList();

        _ruleService.SetRulesAsync(rulesToPersist);

        _ruleService.GetAllRulesAsync();
    }
}
