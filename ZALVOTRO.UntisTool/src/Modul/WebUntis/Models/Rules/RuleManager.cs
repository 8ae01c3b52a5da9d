/*
 * Exposes its private rule list through a read-only wrapper that reflects later changes to that
 * list.
 */
using System.Collections.Generic;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules
{
    public class RuleManager 
    {
        private readonly List<ConfigurableRule> _rules = new();
        public IReadOnlyList<ConfigurableRule> Rules => _rules.AsReadOnly();
    }
}
