/*
 * Gathers students, groups, subjects, subject groups, rules and exams from their services into one
 * SchoolEvaluationContext. Each collection is copied into a list, so the context's lists keep
 * their contents when the services' collections change later.
 */
using System;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

public class SchoolEvaluationContextFactory
{
    private readonly StudentService _studentService;
    private readonly RuleService _ruleService;
    private readonly ExamService _examService;
    private readonly SubjectService _subjectService;
    private readonly StudentGroupService _groupService;

    public SchoolEvaluationContextFactory(StudentService studentService, RuleService ruleService, ExamService examService, SubjectService subjectService, StudentGroupService groupService)
    {
        _studentService = studentService;
        _ruleService = ruleService;
        _examService = examService;
        _subjectService = subjectService;
        _groupService = groupService;
    }

    public async Task<SchoolEvaluationContext> BuildAsync()
    {
        var students = await _studentService.GetStudentsAsync().ConfigureAwait(false);
        var studentList = students.ToList();

        // Groups are built from the students loaded just before, so students must be fetched
        // first.
        var groups = await _groupService.GetAllGroupsAsync(studentList).ConfigureAwait(false);
        var groupList = groups.ToList();

        var subjects = await _subjectService.GetAllSubjectsAsync().ConfigureAwait(false);
        var subjectList = subjects.ToList();

        var subjectGroups = await _subjectService.GetAllSubjectGroupsAsync().ConfigureAwait(false);
        var subjectGroupList = subjectGroups.ToList();

        // GetAllRulesAsync returns the service's live list; ToList gives this context its own
        // copy.
        var rules = await _ruleService.GetAllRulesAsync().ConfigureAwait(false);
        var rulesList = rules.ToList();

        // Exams are loaded last; ExamService fetches its own students and subjects again instead
        // of reusing the lists above.
        var examList = (await _examService.GetAllExamsAsync().ConfigureAwait(false)).ToList();

        return new SchoolEvaluationContext
        {
            Students = studentList,
            Rules = rulesList,
            Exams = examList,
            Subjects = subjectList,
            SubjectGroups = subjectGroupList,
            Groups = groupList
        };
    }
}
