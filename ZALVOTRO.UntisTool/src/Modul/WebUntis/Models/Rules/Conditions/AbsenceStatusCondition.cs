/*
 * Matches when the context absence's status equals the configured status, and describes itself as
 * German text that names that status.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions
{
    public class AbsenceStatusCondition : IRuleCondition
    {
        public AbsenceStatusCondition() { }
        public AbsenceStatus Status { get; set; }
        public AbsenceStatusCondition(AbsenceStatus status) { Status = status; }
        public bool IsMet(RuleContext context)
        {
            return context.Absence.Status == Status;
        }
        public string GetDescription()
        {
            return $"Status ist {Status}";
        }
        /// <summary>
        /// Marked JsonIgnore, so this text derived from Status is not written when the condition is
        /// serialized; only Status is stored.
        /// </summary>
        [JsonIgnore]
        public string Description => GetDescription() ?? string.Empty;
    }
}
