/*
 * Matches a student whose adult flag equals the expected value and describes that expectation in
 * German.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions
{
    public class StudentAgeCondition : IRuleCondition
    {
        public StudentAgeCondition() { }
        public bool ExpectedAdult { get; set; }
        public StudentAgeCondition(bool expectedAdult) { ExpectedAdult = expectedAdult; }
        public bool IsMet(RuleContext context)
        {
            // Adult is bool?, so a student whose value is null fails both the true and the false
            // variant of this condition.
            return context.Student.Properties.Adult == ExpectedAdult;
        }
        public string GetDescription()
        {
            if (!ExpectedAdult)
                return "Student ist minderjährig";
            return "Student ist volljährig";
        }
        [JsonIgnore]
        public string Description => GetDescription() ?? string.Empty;
    }
}
