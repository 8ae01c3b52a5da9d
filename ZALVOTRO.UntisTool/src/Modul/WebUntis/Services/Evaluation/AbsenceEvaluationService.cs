/*
 * Evaluates each absence of one student against a set of configurable rules. Each absence runs in
 * its own Task.Run, and Task.WhenAll returns the results in the same order as the input absences.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Evaluation
{
    public class AbsenceEvaluationService
    {

        public async Task<IEnumerable<EvaluatedAbsence>> EvaluateAbsencesAsync(
        Student student,
        IEnumerable<Absence> absences,
        IEnumerable<ConfigurableRule> rules)
        {
            var tasks = absences.Select(async absence =>
                await Task.Run(() =>
            {
                // Relevant minutes start at the full absence time, so an absence that no rule
                // applies to counts completely.
                var evaluated = new EvaluatedAbsence(absence)
                {
                    AbsenceTimeRelevantMinutes = absence.AbsenceTimeMinutes,
                    HasWarning = false,
                    AppliedRules = new()
                };

                var context = new RuleContext
                {
                    Student = student,
                    Absence = absence,
                };

                // Rules run in the given order, and each rule sees the changes that earlier rules
                // made to evaluated; only rules whose AppliesTo check passes are recorded in
                // AppliedRules.
                foreach (var rule in rules)
                {
                    if (!rule.AppliesTo(context))
                        continue;

                    rule.Evaluate(context, evaluated);
                    evaluated.AppliedRules.Add(rule);
                }

                return evaluated;
            })
            );

            return await Task.WhenAll(tasks)
                .ConfigureAwait(false);
        }


    }
}
