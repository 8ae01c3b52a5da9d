/*
 * Checks lazily that a teacher is active in every period of its plan, yielding one error if not
 * and nothing when the teacher, plan or period is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models
{
    public static class LehrerExtender
    {
        public static IEnumerable<ValidationResult> Validate(this Lehrer lehrer)
        {
            var periode = lehrer?.Plan?.Periode;

            if (periode is null)
            {
                yield break;
            }

            // Because this is an iterator, the missing-plan exception is thrown only when the
            // results are enumerated, not when Validate is called.
            if ((periode.Plan ?? throw new InvalidOperationException("Kein Plan zur Periode gefunden!")).Perioden.Any(periode => !lehrer!.IsActive[periode]))
            {
                yield return new ValidationResult("Lehrer bitte in allen Periode erfassen!");
            }
        }
    }
}
