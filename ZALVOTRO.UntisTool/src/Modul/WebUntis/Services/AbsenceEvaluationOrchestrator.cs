/*
 * Evaluates every student's absences for the evaluation context built by contextFactory and
 * streams the results. For each student, EvaluateStudentAsync loads the student's absences using a
 * platform context that is fetched once and shared by all students. It collects the student's
 * groups, exams and subjects, runs the context's active rules on each absence, and bundles exam
 * conflicts, subject summaries and a per-day timetable overview. RefreshEvaluationAsync works on
 * absences that have already been evaluated. It resets each one to its unruled state and reapplies
 * a given rule set, so rule changes show up without fetching data again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZALVOTRO.Collections;
using ZALVOTRO.Contracts;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.WebUntis.Platform;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using Student = ZALVOTRO.UntisTool.Modul.WebUntis.Models.Student;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Evaluation;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services;

public class AbsenceEvaluationOrchestrator
{
    private readonly SchoolEvaluationContextFactory contextFactory;
    private readonly AbsenceService absenceService;
    private readonly ExamConflictEvaluator examConflictEvaluator;
    private readonly SubjectSummaryService subjectSummaryService;
    private readonly WebUntisService webUntisService;

    public AbsenceEvaluationOrchestrator(
        SchoolEvaluationContextFactory contextFactory,
        AbsenceService absenceService,
        ExamConflictEvaluator examConflictEvaluator,
        AbsenceEvaluationService absenceEvaluationService,
        SubjectSummaryService subjectSummaryService,
        StorageService storageService,
        WebUntisService webUntisService
    )
    {
        this.contextFactory = contextFactory;
        this.absenceService = absenceService;
        this.examConflictEvaluator = examConflictEvaluator;
        this.subjectSummaryService = subjectSummaryService;
        this.webUntisService = webUntisService;
        StudentGroups = [];
        SubjectGroups = [];
    }

    /// <summary>
    /// Filled from the built context on each EvaluateAllStudentsAsync run.
    /// </summary>
    public List<StudentGroup> StudentGroups { get; set; }
    public List<SubjectGroup> SubjectGroups { get; set; }

    /// <summary>
    /// Yields one StudentEvaluationObject per student, in the order of context.Students.
    /// </summary>
    public async IAsyncEnumerable<StudentEvaluationObject> EvaluateAllStudentsAsync()
    {
        var context = await contextFactory.BuildAsync().ConfigureAwait(false);

        StudentGroups.Assign(context.Groups);
        SubjectGroups.Assign(context.SubjectGroups);

        // ToDictionary throws on a duplicate key, so student Ids, group Ids and subject UntisKeys
        // must be unique within the context.
        var studentDict = context.Students.ToDictionary(s => s.Id);
        var groupDict = context.Groups.ToDictionary(g => g.Id);
        // Subjects are keyed by UntisKey, and EvaluateStudentAsync uses this to drop subjects of a
        // student that the context does not know.
        var subjectDict = context.Subjects.ToDictionary(s => s.UntisKey);
        var results = new List<StudentEvaluationObject>();

        // Every student of the context is evaluated.
        var studentsToEvaluate = context.Students.ToList();

        // Allows at most 50 EvaluateStudentAsync calls to hold the semaphore at the same time.
        var throttler = new SemaphoreSlim(50);

        var platformcontext = await webUntisService.GetPlatformContextAsync();

        async Task<StudentEvaluationObject> EvaluateWithThrottle(Student student)
        {
            await throttler.WaitAsync();
            try
            {
                return await EvaluateStudentAsync(student, context, subjectDict, platformcontext);
            }
            finally
            {
                throttler.Release();
            }
        }

        var tasks = studentsToEvaluate.Select(EvaluateWithThrottle);

        foreach (var task in tasks)
        {
            yield return await task;
        }
    }

    /// <summary>
    /// Each absence's rule effects are undone and the rules are run again in the order given. The
    /// absence's view model is then synced, and the student is yielded after all of their absences
    /// are done.
    /// </summary>
    public async IAsyncEnumerable<StudentEvaluationViewModel> RefreshEvaluationAsync(
        IEnumerable<StudentEvaluationViewModel> students,
        IEnumerable<IRule> rules)
    {
        foreach (var stuviewmodel in students)
        {
            foreach (var absViewModel in stuviewmodel.Absences)
            {
                var evabs = absViewModel._absence;

                // relevante Zeit neu berechnen
                evabs.AbsenceTimeRelevantMinutes = evabs._absence.AbsenceTimeMinutes;
                // Status effects of the previous run are undone: the evaluated absence keeps the
                // status the platform delivered.
                evabs._absence.Status = evabs.Status;
                evabs.HasWarning = false;
                // Cleared so that only the rules of this pass are listed.
                evabs.AppliedRules.Clear();

                foreach (var rule in rules)
                {
                    if (!rule.isAktiv)
                        continue;
                    if (!rule.AppliesTo(evabs.RuleContext))
                        continue;

                    rule.Evaluate(evabs.RuleContext, evabs);
                    // The cast throws InvalidCastException unless every active, applying rule is a
                    // ConfigurableRule.
                    evabs.AppliedRules.Add((ConfigurableRule)rule);
                }

                // Copies the updated model values into the absence view model.
                absViewModel.SyncFromModel();
            }

            stuviewmodel.RefreshChildFilters();

            yield return stuviewmodel;
        }
    }

    private async Task<StudentEvaluationObject> EvaluateStudentAsync(
    Student student,
    SchoolEvaluationContext context,
    Dictionary<string, Subject> subjectDict,
    PlatformContext platformcontext)
    {
        var studentAbsences = await absenceService.GetAbsencesForStudentAsync(student, platformcontext).ConfigureAwait(false);

        // Contains uses the equality of Student, so a group matches only if it holds an object
        // equal to this student.
        var studentGroups = context.Groups.Where(g => g.Students.Contains(student)).ToList();
        // An exam belongs to the student when the student's Id is in its student list. An exam
        // with an empty student list belongs to the student when one of its groups contains the
        // student. If the exam lists other students but not this one, it does not count, even when
        // a group matches.
        var studentExams = context.Exams.Where(e =>
            e.Students.Any(s => s?.Id == student.Id) ||
            (!e.Students.Any() && e.Groups.Any(g => g.Students.Contains(student)))
        ).ToList();
        // Subjects whose UntisKey is not in subjectDict are left out of every RuleContext.
        var studentSubjects = student.Subjects.Where(s => subjectDict.ContainsKey(s.UntisKey)).ToList();

        // Conflicts are computed from the raw absences, before any rule changes them.
        var studentExamConflicts = await examConflictEvaluator.EvaluateExamConflicts(studentAbsences, studentExams).ConfigureAwait(false);

        var evaluatedAbsences = new List<EvaluatedAbsence>();

        foreach (var absence in studentAbsences)
        {
            var ruleCtx = new RuleContext
            {
                Student = student,
                Groups = studentGroups,
                Exams = studentExams,
                Subjects = studentSubjects,
                Absence = absence
            };

            // Relevant minutes start at the full absence length, and rules applied below may
            // change them.
            var evaluated = new EvaluatedAbsence(absence)
            {
                AbsenceTimeRelevantMinutes = absence.AbsenceTimeMinutes,
                HasWarning = false,
                AppliedRules = [],
                RuleContext = ruleCtx
            };

            // Rules run in the context's order on the same EvaluatedAbsence, so a later rule sees
            // what earlier rules changed.
            foreach (var rule in context.Rules)
            {
                if (rule.isAktiv && rule.AppliesTo(ruleCtx))
                {
                    rule.Evaluate(ruleCtx, evaluated);
                    evaluated.AppliedRules.Add(rule);
                }
            }

            evaluatedAbsences.Add(evaluated);
        }

        // Summaries are built from the evaluated absences, so they reflect the rule results.
        var subjectSummaries = await subjectSummaryService.GetSubjectSummaryAsync(student, evaluatedAbsences).ConfigureAwait(false);

        // Every student gets the same fixed recipient settings.
        var notificationSettings = CreateMockReportRecipientSettings();

        var schedule = BuildStudentDayOverview(student, evaluatedAbsences);

        return new StudentEvaluationObject(
            student,
            evaluatedAbsences,
            subjectSummaries,
            studentExamConflicts,
            schedule,
            notificationSettings);
    }

    /// <summary>
    /// Builds one StudentDayOverview per timetable day. Each period position i of the day fills
    /// Slots[i]. An empty period gives a null slot; otherwise the slot gets the period's first
    /// entry and the first matching absence, if one exists.
    /// </summary>
    private List<StudentDayOverview> BuildStudentDayOverview(Student student, List<EvaluatedAbsence> absences)
    {
        var overviewList = new List<StudentDayOverview>();

        foreach (var day in student.TimeTable)
        {
            var overviewDay = new StudentDayOverview { Datum = day.Datum };

            for (int i = 0; i < day.Stunden.Length; i++)
            {
                // If several entries share a period, only the first one is shown.
                var slotData = day.Stunden[i].FirstOrDefault();

                if (slotData is null)
                {
                    overviewDay.Slots[i] = null;
                    continue;
                }

                // Matching uses only the absence's start. For example, with periods 08:00–08:45
                // and 08:45–09:30, a 90-minute absence starting at 08:00 attaches to the first
                // slot only. An absence starting at 08:50 attaches to the second slot, subject to
                // how InRange treats the bounds.
                var absence = absences.FirstOrDefault(a =>
                    a._absence.StartDate.Date.ToDateOnly() == day.Datum &&
                    TimeOnly.FromDateTime(a._absence.StartDate).InRange(slotData.Time.Start, slotData.Time.End));

                overviewDay.Slots[i] = new TimeTableSlot
                {
                    Stunde = slotData,
                    Absence = absence
                };
            }

            overviewList.Add(overviewDay);
        }

        return overviewList;
    }

    /// <summary>
    /// Returns fixed example addresses and notification levels. The company level is Keine, while
    /// the student and teacher levels are Information and the guardian level is Warnung.
    /// </summary>
    public ReportRecipientSettings CreateMockReportRecipientSettings()
    {
        return new ReportRecipientSettings
        {
            StudentEmail = "max.mustermann@schule.example",
            LegalGuardianEmails = new List<string>
            {
                "mutter.mustermann@mail.example",
                "vater.mustermann@mail.example"
            },
            TeacherEmails = new List<string>
            {
                "klassenlehrer@schule.example",
                "berater@schule.example"
            },
            CompanyEmails = new List<string>
            {
                "ausbilder@firma.example",
                "personal@firma.example"
            },

            StudentNotification = NotificationLevel.Information,
            LegalGuardianNotification = NotificationLevel.Warnung,
            TeacherNotification = NotificationLevel.Information,
            CompanyNotification = NotificationLevel.Keine
        };
    }
}
