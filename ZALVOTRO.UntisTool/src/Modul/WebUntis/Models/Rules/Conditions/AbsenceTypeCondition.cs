/*
 * Matches when the context absence's type equals the configured AbsenceType. The description
 * inserts the enum member's name through string interpolation, so renaming a member changes the
 * shown text.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using System;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions
{
    public class AbsenceTypeCondition : IRuleCondition
    {
        public AbsenceTypeCondition() { }
        public AbsenceType Type { get; set; }
        public AbsenceTypeCondition(AbsenceType type) { Type = type; }
        public bool IsMet(RuleContext context)
        {
            return context.Absence.Type == Type;
        }

        public string GetDescription()
        {
            return $"Abwesenheitstyp ist {Type}";
        }
    }
}
