/*
 * Backs the WebUntis student page. It fetches lookup data from the services, streams each student
 * evaluation from the orchestrator into AllStudents, and exposes FilteredStudents as a
 * name-sorted, filtered view of that list. Every filter property refreshes that view through its
 * generated change hook, and the date and rule filters are also pushed down to each student's own
 * child filters. The rule list is reloaded after each load, after each refresh and on each
 * RulesChanged event, and every reload clears the selected rule.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using ZALVOTRO.Collections;
using ZALVOTRO.Collections.Generic;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

using System;


namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels
{
    /// <summary>
    /// Activates on the first PropertyChanged subscription (the page's binding), so the module's
    /// load command can run.
    /// </summary>
    public partial class WebUntisStudentViewModel : ObservableActiveRecipient
    {
        /// <summary>
        /// Built in the constructor from AllStudents, StudentFilter and a FullName comparer; filter
        /// changes call Refresh on it.
        /// </summary>
        public FilteredCollectionView<StudentEvaluationViewModel> FilteredStudents { get; }

        [ObservableProperty]
        private StudentEvaluationViewModel? selectedStudent;
        /// <summary>
        /// Unfiltered source list, which LoadStudentsAsync and RefreshEvaluation clear and refill.
        /// </summary>
        public ObservableList<StudentEvaluationViewModel> AllStudents { get; } = [];
        public ObservableCollection<IRule> AvailableRules { get; } = [];
        private readonly AbsenceEvaluationOrchestrator _orchestrator;
        private readonly SubjectService _subjectService;
        private readonly StudentService _studentService;
        private readonly RuleService _ruleService;
        public ObservableList<StudentGroup> StudentGroups { get; } = [];
        public WebUntisStudentViewModel(AbsenceEvaluationOrchestrator orchestrator, StudentGroupService groupservice, SubjectService subjectservice, RuleService ruleService, StudentService studentService)
        {
            _orchestrator = orchestrator;
            // _ruleService must be assigned before LoadAvailableRules runs, since that method
            // reads it. SelectedRule is still null here, so resetting it fires no change hook
            // while FilteredStudents is not yet built.
            _ruleService = ruleService; LoadAvailableRules();
            _subjectService = subjectservice;
            _studentService = studentService;
            // Students are ordered by FullName, using current-culture string comparison.
            FilteredStudents = new FilteredCollectionView<StudentEvaluationViewModel>(
                AllStudents,
                StudentFilter,
                Comparer<StudentEvaluationViewModel>.Create((x, y) =>
                    StringComparer.CurrentCulture.Compare(x.FullName, y.FullName)));

            // Any rule change reloads the rules and re-filters the students; see OnRulesChanged.
            _ruleService.RulesChanged += OnRulesChanged;
        }


        [RelayCommand]
        public async Task LoadStudentsAsync()
        {
            // The list stays empty while the lookup data loads, then fills one student at a time
            // as evaluations arrive.
            AllStudents.Clear();
            var subjects = await _subjectService.GetAllSubjectsAsync();

            var students = await _studentService.GetAllStudentsAsync();
            var subjectGroups = await _subjectService.GetAllSubjectGroupsAsync();

            await foreach (var student in _orchestrator.EvaluateAllStudentsAsync())
            {
                // Every evaluation is wrapped with the same subject, student and subject-group
                // lookups fetched above.
                var vm = new StudentEvaluationViewModel(student, subjects, students, subjectGroups);
                vm.BuildRuleChips();
                AllStudents.Add(vm);

            }
            // Groups and rules are read only after the evaluation stream has been fully consumed.
            LoadAvailableGroups();
            LoadAvailableRules();

        }

        [RelayCommand]
        public async Task RefreshEvaluation()
        {
            _ = await _subjectService.GetAllSubjectsAsync();
            // A copy is needed because AllStudents is cleared next; passing AllStudents itself
            // would hand the orchestrator an empty list.
            var currentStudents = new List<StudentEvaluationViewModel>();
            currentStudents.AddRange(AllStudents);
            AllStudents.Clear();
            // The orchestrator gets the current rules and yields the view models to show. Their
            // rule chips are rebuilt before they are added back.
            await foreach (var student in _orchestrator.RefreshEvaluationAsync(currentStudents, AvailableRules))
            {
                student.BuildRuleChips();

                AllStudents.Add(student);
            }

            // LoadAvailableRules also clears SelectedRule. If a rule was selected, this re-runs
            // the rule filter hook.
            FilteredStudents.Refresh(); LoadAvailableRules();
        }
        private void LoadAvailableGroups()
        {
            var groups = _orchestrator.StudentGroups
            .OrderBy(g => g.Name, AlphaNumComparer.CurrentCultureIgnoreCase) // sorts numeric parts properly
            .ToList();

            // StudentGroups is get-only, so bindings keep one instance whose contents are replaced
            // in place.
            StudentGroups.Clear();
            foreach (var group in groups)
            {
                StudentGroups.Add(group);
            }
        }

        /// <summary>
        /// Blocks on the task's Result, so callers continue only after the rules have been fetched.
        /// </summary>
        private void LoadAvailableRules()
        {
            var rules = _ruleService.GetAllRulesAsync().Result;
            AvailableRules.Assign(rules);
            SelectedRule = null; // Setze den ausgewählten Regel zurück nach dem erneuten Laden
        }

        #region Filter

        [ObservableProperty]
        private string? studentSearchText;

        [ObservableProperty]
        private DateTime? filterFromDate;

        [ObservableProperty]
        private DateTime? filterToDate;

        [ObservableProperty]
        private StudentGroup? selectedGroup;

        [ObservableProperty]
        private ConfigurableRule? selectedRule;

        [ObservableProperty]
        private bool onlyWithWarnings;

        [ObservableProperty]
        private bool onlyWithConflicts;



        /// <summary>
        /// A student is kept only if every active check passes. An inactive filter (blank text,
        /// null selection, false flag, no dates) is skipped, and items that are not students are
        /// rejected.
        /// </summary>
        private bool StudentFilter(object obj)
        {
            if (obj is not StudentEvaluationViewModel student)
                return false;

            // Whitespace-only text counts as no search. Matching is a case-insensitive substring
            // test on FullName.
            if (!string.IsNullOrWhiteSpace(StudentSearchText)
                && !student.FullName.Contains(
                    StudentSearchText,
                    StringComparison.OrdinalIgnoreCase))
                return false;

            if (SelectedGroup is not null
                && !SelectedGroup.Students.Contains(student.Student))
                return false;

            if (OnlyWithWarnings && student.TotalWarnings == 0)
                return false;

            if (OnlyWithConflicts && !student.ExamConflicts.Any())
                return false;

            // Keeps a student with at least one absence lying wholly inside the range. With From =
            // day 1 and To = day 10, an absence from day 9 to day 11 does not count. A missing
            // bound leaves that side open.
            if ((FilterFromDate != null || FilterToDate != null) &&
            !student.Absences.Any(a =>
                (FilterFromDate == null || a.Start >= FilterFromDate.Value) &&
                (FilterToDate == null || a.End <= FilterToDate.Value)))
                return false;

            // Keeps only students with an absence whose rule entries include one whose _rule
            // equals the selected rule.
            if (SelectedRule is not null)
            {
                bool ruleMatch = student.Absences.Any(a =>
                    a.rules.Any(c => c._rule == SelectedRule));

                if (!ruleMatch)
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Search, group and flag changes only refresh the outer view; date and rule changes also
        /// update each student's child filters.
        /// </summary>
        partial void OnStudentSearchTextChanged(string? value)
        {
            FilteredStudents.Refresh();
        }


        partial void OnFilterFromDateChanged(DateTime? value)
        {
            FilteredStudents.Refresh(); 
            UpdateChildFilters();
            }

        partial void OnFilterToDateChanged(DateTime? value)
        {
            FilteredStudents.Refresh(); UpdateChildFilters();
            }

        partial void OnSelectedGroupChanged(StudentGroup? value)
        {
            FilteredStudents.Refresh();
        }

        partial void OnSelectedRuleChanged(ConfigurableRule? value)
        {
            FilteredStudents.Refresh();
            UpdateChildFilters();
        }

        partial void OnOnlyWithWarningsChanged(bool value)
            => FilteredStudents.Refresh();

        partial void OnOnlyWithConflictsChanged(bool value)
            => FilteredStudents.Refresh();
        private void UpdateChildFilters()
        {
            // Copies the date range and rule into every student, including those hidden by the
            // outer filter, then refreshes each student's child filters.
            foreach (var student in AllStudents)
            {
                student.MasterFilterFromDate = FilterFromDate;
                student.MasterFilterToDate = FilterToDate;
                student.SelectedRule = SelectedRule;
                student.RefreshChildFilters();
            }
        }

        [RelayCommand]
        private void ClearFilters()
        {
            // Each assignment fires its change hook only if the value changes. The explicit
            // Refresh and UpdateChildFilters at the end therefore run even when no filter was set.
            StudentSearchText = null;
            FilterFromDate = null;
            FilterToDate = null;
            SelectedGroup = null;
            SelectedRule = null;
            OnlyWithWarnings = false;
            OnlyWithConflicts = false;
            FilteredStudents.Refresh();
            UpdateChildFilters();
        }

        /// <summary>
        /// Handler for RuleService.RulesChanged. Reloading resets SelectedRule, so the view and
        /// child filters are refreshed against the new rule set.
        /// </summary>
        private void OnRulesChanged()
        {
            LoadAvailableRules();
            FilteredStudents.Refresh();
            UpdateChildFilters();
        }
        #endregion

    }
}
