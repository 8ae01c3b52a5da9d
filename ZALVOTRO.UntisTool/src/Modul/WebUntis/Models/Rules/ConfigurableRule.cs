/*
 * A named rule that combines its conditions with AND or OR in AppliesTo and runs its effects in
 * order in Evaluate. Evaluate does not check the conditions itself, so gating it on AppliesTo is
 * left to the caller. The color is stored in JSON through RuleColorJsonConverter.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using System.Drawing;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules
{
    public class ConfigurableRule : IRule
    {
        public string Name { get; set; }
        public bool isAktiv { get; set; } = true;

        public List<IRuleCondition> Conditions { get; set; }
        public List<IRuleEffect> Effects { get; set; }
        public LogicalOperator Operator { get; set; }

        [JsonConverter(typeof(RuleColorJsonConverter))]
        public Color Color { get; set; }

        public ConfigurableRule(string name, LogicalOperator op, ICollection<IRuleCondition> conditions,
            ICollection<IRuleEffect> effects, Color color)
        {
            Name = name;
            Operator = op;
            // A passed List is kept as the same instance, so later changes to it show up in the
            // rule. Any other collection is copied, and null gives an empty list.
            Conditions = conditions as List<IRuleCondition> ?? new List<IRuleCondition>(conditions ?? Enumerable.Empty<IRuleCondition>());
            Effects = effects as List<IRuleEffect> ?? new List<IRuleEffect>(effects ?? Enumerable.Empty<IRuleEffect>());
            Color = color;
        }
        public ConfigurableRule()
        {
            Name = string.Empty;
            Conditions = new List<IRuleCondition>();
            Effects = new List<IRuleEffect>();
        }
        public bool AppliesTo(RuleContext context)
        {
            // With no conditions, AND yields true and OR yields false. Both stop at the first
            // deciding condition, and an operator value other than AND or OR throws.
            return Operator switch
            {
                LogicalOperator.AND => Conditions.All(c => c.IsMet(context)),
                LogicalOperator.OR => Conditions.Any(c => c.IsMet(context)),
                _ => throw new InvalidOperationException()
            };
        }

        public void Evaluate(RuleContext context, EvaluatedAbsence absence)
        {
            // Effects run in list order, so when two write the same field the later one wins. For
            // example, SetAbsenceStatusEffect followed by ExcuseAbsenceEffect leaves the status
            // Entschuldigt.
            foreach (var effect in Effects)
            {
                effect.Apply(context, absence);
            }
        }
        public string GetDescription()
        {
            return "Regel test";
        }
    }
}
