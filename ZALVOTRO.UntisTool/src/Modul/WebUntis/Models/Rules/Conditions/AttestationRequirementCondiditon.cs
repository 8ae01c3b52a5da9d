/*
 * Compares the student's attestation flag with the configured value and names the expected outcome
 * in German.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions
{
    public class AttestationRequirementCondiditon : IRuleCondition
    {
        public AttestationRequirementCondiditon() { }
        public bool Attest { get; set; }
        public AttestationRequirementCondiditon(bool attest) { Attest = attest; }
        public bool IsMet(RuleContext context)
        {
            // AttestationRequirement is bool?, so a student whose flag is null matches neither
            // variant: null == true and null == false are both false.
            return context.Student.Properties.AttestationRequirement == Attest;
        }
        public string GetDescription()
        {
            if (!Attest)
                return "Keine Attestpflicht";
            return "Hat Attestpflicht";
        }
        [JsonIgnore]
        public string Description => GetDescription() ?? string.Empty;
    }
}
