/*
 * Builds the view model for one student's evaluation. The constructor copies the evaluation's
 * absences, exam conflicts, subject summaries and day overviews into observable lists of child
 * view models. It then wraps the first three lists in filtered views, whose predicates read the
 * filter texts, SelectedRule and the master date range. The totals and rule chips are all derived
 * from the filtered absences or conflicts, and the UI is told about new values when
 * RefreshChildFilters runs. Day overviews are shown in pages of PageSize days, moved by the
 * previous and next commands.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRO.Collections;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels
{
    public partial class StudentEvaluationViewModel : ObservableObject
    {
        public Student Student { get; }

        public long Id { get; }

        public string FullName => Student.LastName + ", " + Student.FirstName;

        /// <summary>
        /// Takes the first class assignment; First() throws if the student has none.
        /// </summary>
        public string ClassName => Student.ClassAssignments.First().ClassName;

        public ObservableList<EvaluatedAbsenceViewModel> Absences { get; } = [];
        public ObservableList<ExamConflictViewModel> ExamConflicts { get; } = [];
        public ObservableList<StudentSubjectSummaryViewModel> SubjectSummaries { get; } = [];

        public ObservableList<StudentDayOverviewViewModel> DayOverviews { get; } = [];

        public int PageSize { get; set; } = 5;

        public ReportRecipientSettingsViewModel ReportSettings { get; }

        [ObservableProperty]
        private int currentDayOverviewPage = 0;

        /// <summary>
        /// Computed on each read, so its change is raised by hand in the paging commands. Example:
        /// page 2 with PageSize 5 skips 10 days and shows days at index 10 to 14.
        /// </summary>
        public IEnumerable<StudentDayOverviewViewModel> VisibleDays => DayOverviews.Skip(CurrentDayOverviewPage * PageSize).Take(PageSize);

        [RelayCommand(CanExecute = nameof(CanPreviousPage))]
        private void PreviousPage()
        {
            // The command can also be invoked directly, so the bound is checked again here.
            if (!CanPreviousPage) return;

            CurrentDayOverviewPage = CurrentDayOverviewPage - 1;
            // Both commands are re-evaluated because a page move can change either bound.
            OnPropertyChanged(nameof(VisibleDays));
            PreviousPageCommand.NotifyCanExecuteChanged();
            NextPageCommand.NotifyCanExecuteChanged();

        }

        [RelayCommand(CanExecute = nameof(CanNextPage))]
        private void NextPage()
        {
            if (!CanNextPage) return;

            CurrentDayOverviewPage = CurrentDayOverviewPage + 1;
            OnPropertyChanged(nameof(VisibleDays));
            PreviousPageCommand.NotifyCanExecuteChanged();
            NextPageCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Example with 12 days and PageSize 5: on page 1, 10 &lt; 12 allows a next page; on page
        /// 2, 15 &lt; 12 does not, so the last page holds 2 days.
        /// </summary>
        public bool CanNextPage => (CurrentDayOverviewPage + 1) * PageSize < DayOverviews.Count;
        public bool CanPreviousPage => CurrentDayOverviewPage > 0;

        public ObservableList<RuleCountChip> RuleChips { get; } = [];

        public FilteredCollectionView<EvaluatedAbsenceViewModel> FilteredAbsences { get; }
        public FilteredCollectionView<ExamConflictViewModel> FilteredExamConflicts { get; }
        public FilteredCollectionView<StudentSubjectSummaryViewModel> FilteredSubjects { get; }

        [ObservableProperty]
        private string absenceFilterText;
        [ObservableProperty]
        private string examConflictFilterText;
        [ObservableProperty]
        private string subjectFilterText;

        /// <summary>
        /// Compared by reference with each rule view model's _rule in AbsenceFilter, and null turns
        /// the rule filter off. Setting it does not refilter; RefreshChildFilters must be called
        /// afterwards.
        /// </summary>
        public IRule SelectedRule { get; set; }

        /// <summary>
        /// Every total is recomputed on each read from the absences or conflicts that currently
        /// pass the filters.
        /// </summary>
        public int TotalAbsenceMinutes => FilteredAbsences.Cast<EvaluatedAbsenceViewModel>().Sum(a => a.AbsenceTimeMinutes);
        public int TotalAbsenceRelevantMinutes => FilteredAbsences.Cast<EvaluatedAbsenceViewModel>().Sum(a => a.AbsenceTimeRelevantMinutes);
        public int TotalAbsenceRelevantLessons => FilteredAbsences.Cast<EvaluatedAbsenceViewModel>().Sum(a => a.AbsenceTimeRelevantLessons);
        /// <summary>
        /// Each status total sums only the absences with exactly that status.
        /// </summary>
        public int TotalAbsenceExcusedLessons =>
            FilteredAbsences.Cast<EvaluatedAbsenceViewModel>().Where(s => s._absence.Status == AbsenceStatus.Entschuldigt).Sum(s => s.AbsenceTimeRelevantLessons);
        public int TotalAbsenceUnExcusedLessons =>
            FilteredAbsences.Cast<EvaluatedAbsenceViewModel>().Where(s => s._absence.Status == AbsenceStatus.Unentschuldigt).Sum(s => s.AbsenceTimeRelevantLessons);
        public int TotalAbsenceOpenLessons =>
            FilteredAbsences.Cast<EvaluatedAbsenceViewModel>().Where(s => s._absence.Status == AbsenceStatus.Offen).Sum(s => s.AbsenceTimeRelevantLessons);
        /// <summary>
        /// Counts absences, not minutes, using the type of the wrapped inner absence.
        /// </summary>
        public int TotalDelays => FilteredAbsences.Cast<EvaluatedAbsenceViewModel>().Count(s => s._absence._absence.Type == AbsenceType.Delay);
        public int TotalExamConflicts => FilteredExamConflicts.Cast<ExamConflictViewModel>().Count();

        public int TotalWarnings => FilteredAbsences.Cast<EvaluatedAbsenceViewModel>().Count(a => a.HasWarning);

        /// <summary>
        /// Counts, per rule name, how often a rule is attached to a filtered absence. Example: one
        /// absence with rules A and B and another with A gives chips A=2 and B=1. Because the
        /// filtered absences are used, a selected rule narrows the counts to absences that carry
        /// it.
        /// </summary>
        public void BuildRuleChips()
        {
            RuleChips.Clear();

            Dictionary<string, RuleCountChip> dict = [];

            foreach (EvaluatedAbsenceViewModel abs in FilteredAbsences.Cast<EvaluatedAbsenceViewModel>())
            {
                foreach (RuleViewModel rule in abs.rules)
                {
                    // Keyed by name, so different rules with the same name share one chip, and
                    // that chip takes the background of the first one seen.
                    if (!dict.TryGetValue(rule.Name, out RuleCountChip? chip))
                    {
                        chip = new RuleCountChip
                        {
                            Name = rule.Name,
                            Count = 0,
                            Background = rule.BackgroundColor
                        };
                        dict[rule.Name] = chip;
                    }

                    chip.Count++;
                }
            }

            foreach (RuleCountChip chip in dict.Values)
                RuleChips.Add(chip);
        }

        /// <summary>
        /// The subject, student and subject-group lists are passed to each absence view model, not
        /// kept here.
        /// </summary>
        public StudentEvaluationViewModel(StudentEvaluationObject evaluation, IEnumerable<Subject> subjects, IEnumerable<Student> students, IEnumerable<SubjectGroup> subjectGroups)
        {
            ArgumentNullException.ThrowIfNull(evaluation, nameof(evaluation));
            ArgumentNullException.ThrowIfNull(subjects, nameof(subjects));
            ArgumentNullException.ThrowIfNull(students, nameof(students));
            ArgumentNullException.ThrowIfNull(subjectGroups, nameof(subjectGroups));

            Student = evaluation.Student;
            ReportSettings = new ReportRecipientSettingsViewModel(evaluation.ReportRecipientSettings);

            foreach (EvaluatedAbsence? absence in evaluation.Absences)
            {
                Absences.Add(new EvaluatedAbsenceViewModel(absence, subjects, students, subjectGroups));
            }

            foreach (ExamConflict? exam in evaluation.ExamConflicts)
            {
                ExamConflicts.Add(new ExamConflictViewModel(exam));
            }

            foreach (StudentSubjectSummary? stats in evaluation.SubjectStats)
            {
                SubjectSummaries.Add(new StudentSubjectSummaryViewModel(stats));
            }

            foreach (StudentDayOverview day in evaluation.DayOverview) 
            {
                DayOverviews.Add(new StudentDayOverviewViewModel(day));
            }

            // The views are created only after the lists are filled; until then they are null,
            // which the change handler and RefreshChildFilters allow for.
            FilteredAbsences = new FilteredCollectionView<EvaluatedAbsenceViewModel>(Absences, AbsenceFilter);
            FilteredExamConflicts = new FilteredCollectionView<ExamConflictViewModel>(ExamConflicts, ExamConflictFilter);
            FilteredSubjects = new FilteredCollectionView<StudentSubjectSummaryViewModel>(SubjectSummaries, SubjectFilter);
        }

        /// <summary>
        /// A change to the absence text refreshes all three views, the totals and the chips.
        /// </summary>
        partial void OnAbsenceFilterTextChanged(string value)
        {
            if (FilteredAbsences != null)
                RefreshChildFilters();
        }

        /// <summary>
        /// An absence passes only if it meets all three checks; an empty or blank text skips the
        /// text check.
        /// </summary>
        private bool AbsenceFilter(object obj)
        {
            if (obj is not EvaluatedAbsenceViewModel a)
                return false;

            // Textfilter
            if (!string.IsNullOrWhiteSpace(AbsenceFilterText) && !a.Subject.Contains(AbsenceFilterText, StringComparison.OrdinalIgnoreCase))
                return false;

            // RuleChip
            if (SelectedRule != null && !a.rules.Any(r => r._rule == SelectedRule))
                return false;

            //Master Date Filter
            if ((MasterFilterFromDate.HasValue && a.Start < MasterFilterFromDate.Value) || (MasterFilterToDate.HasValue && a.End > MasterFilterToDate.Value))
                return false;

            return true;
        }

        private bool ExamConflictFilter(object obj)
        {
            if (obj is not ExamConflictViewModel e)
                return false;

            // Only dates are compared, so the bounds' times are ignored. Example: a start bound of
            // 10:00 still keeps a conflict dated that same day.
            if ((MasterFilterFromDate.HasValue && e.Date < DateOnly.FromDateTime(MasterFilterFromDate.Value)) ||
                 (MasterFilterToDate.HasValue && e.Date > DateOnly.FromDateTime(MasterFilterToDate.Value)))
            {
                return false;
            }

            // The date range is checked first, so a text match cannot bring back a conflict
            // outside the range.
            if (string.IsNullOrWhiteSpace(ExamConflictFilterText))
                return true;

            // The date matches on its default string form, compared case-sensitively; the exam
            // name is compared ignoring case.
            return e.ExamName.Contains(ExamConflictFilterText, StringComparison.OrdinalIgnoreCase) || e.Date.ToString().Contains(ExamConflictFilterText);
        }

        private bool SubjectFilter(object item)
        {
            // Blank text accepts every item before the type check is made, and subjects are not
            // filtered by date.
            if (string.IsNullOrWhiteSpace(SubjectFilterText))
                return true;

            if (item is not StudentSubjectSummaryViewModel s)
                return false;

            return s.SubjectName.Contains(SubjectFilterText, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Plain properties; a new range takes effect only at the next RefreshChildFilters.
        /// </summary>
        public DateTime? MasterFilterFromDate { get; set; }
        public DateTime? MasterFilterToDate { get; set; }

        /// <summary>
        /// Refilters first, then raises every total, since each is derived from the filtered views.
        /// The chips are rebuilt last so that they match the new filter result.
        /// </summary>
        public void RefreshChildFilters()
        {
            FilteredAbsences?.Refresh();
            FilteredExamConflicts?.Refresh();
            FilteredSubjects?.Refresh();

            OnPropertyChanged(nameof(TotalAbsenceMinutes));
            OnPropertyChanged(nameof(TotalAbsenceRelevantMinutes));
            OnPropertyChanged(nameof(TotalAbsenceRelevantLessons));
            OnPropertyChanged(nameof(TotalAbsenceExcusedLessons));
            OnPropertyChanged(nameof(TotalAbsenceUnExcusedLessons));
            OnPropertyChanged(nameof(TotalAbsenceOpenLessons));
            OnPropertyChanged(nameof(TotalDelays));
            OnPropertyChanged(nameof(TotalExamConflicts));
            OnPropertyChanged(nameof(TotalWarnings));

            BuildRuleChips();
        }

        [ObservableProperty]
        private bool isIgnored;

        public enum StudentDetailSection
        {
            Summary,
            Absences,
            Conflicts,
            Subjects,
            TimeTable,
            ReportSettings
        }

        [ObservableProperty]
        private StudentDetailSection selectedSection = StudentDetailSection.Summary;


        [ObservableProperty]
        private int activeTabIndex = 0;

        [ObservableProperty]
        private bool isDetailsVisible = true;
        [RelayCommand]
        public async Task ReportEvaluation()
        {
        }
        [RelayCommand]
        public async Task SendMail()
        {
        }
        [RelayCommand]
        public async Task ShowGroups()
        {
        }
        [RelayCommand]
        public async Task ShowRules()
        {
        }
    }
}
