/*
 * Pairs a display name with a factory delegate that yields a rule effect with default settings,
 * mirroring ConditionDescriptor for effects.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using System;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules
{
    public class EffectDescriptor
    {
        public string Name { get; }
        public Func<IRuleEffect> CreateDefault { get; }

        public EffectDescriptor(string name, Func<IRuleEffect> createDefault)
        {
            Name = name;
            CreateDefault = createDefault;
        }
    }
}
