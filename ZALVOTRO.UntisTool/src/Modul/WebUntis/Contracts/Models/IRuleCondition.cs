using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;

/// <summary>
/// The discriminator string marks the concrete type in JSON, so new conditions need their own
/// entry in RuleService.GetTypeInfoResolver.
/// </summary>
public interface IRuleCondition
{
    bool IsMet(RuleContext context);
    string GetDescription();
}

/// <summary>
/// Effects change the evaluated absence within the context of a rule.
/// </summary>
public interface IRuleEffect
{
    void Apply(RuleContext context, EvaluatedAbsence absence);
    string GetDescription();
}
