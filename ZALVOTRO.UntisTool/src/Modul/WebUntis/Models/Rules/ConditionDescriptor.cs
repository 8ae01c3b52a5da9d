/*
 * Pairs a display name with a factory delegate that yields a rule condition with default settings,
 * kept together as one immutable entry.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using System;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules
{
    public class ConditionDescriptor
    {
        public string Name { get; }
        public Func<IRuleCondition> CreateDefault { get; }

        public ConditionDescriptor(string name, Func<IRuleCondition> createDefault)
        {
            Name = name;
            CreateDefault = createDefault;
        }
    }
}
