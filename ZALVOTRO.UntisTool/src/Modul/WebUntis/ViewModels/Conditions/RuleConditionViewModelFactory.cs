/*
 * Builds the matching editor view model for a rule condition from its concrete type. The subject,
 * student and subject-group lists are passed only to the editors that offer them as choices.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using System.Collections.Generic;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

public static class RuleConditionViewModelFactory
{
    public static RuleConditionViewModel Create(IRuleCondition condition, IEnumerable<Subject> subjects, IEnumerable<Student> students, IEnumerable<SubjectGroup> subjectGroups)
    {
        // Cases are tried top to bottom, so a condition deriving from an earlier listed type gets
        // that earlier editor. Null or any unlisted type matches the discard and gets a plain
        // RuleConditionViewModel.
        return condition switch
        {
            MinMinutesCondition c => new MinMinutesConditionViewModel(c),
            AbsenceStatusCondition c => new AbsenceStatusConditionViewModel(c),
            AbsenceTypeCondition c => new AbsenceTypeConditionViewModel(c),
            AttestationRequirementCondiditon c => new AttestationRequirementConditionViewModel(c),
            StudentAgeCondition c => new StudentAgeConditionViewModel(c),
            SubjectCondition c => new SubjectConditionViewModel(c, subjects),
            StudentCondition c => new StudentConditionViewModel(c, subjects, students),
            AbsenceInDateRangeCondition c => new AbsenceInDateRangeConditionViewModel(c),
            SubjectGroupCondition c => new SubjectGroupConditionViewModel(c, subjectGroups),
            _ => new RuleConditionViewModel(condition)
        };
    }

}
