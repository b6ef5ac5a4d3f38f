using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.BusinessRules.Rules
{
    /// <summary>
    /// Looks up the built-in rules by name. The fixed guids of the built-in rules ("True", "False",
    /// the assignation rules) are nowhere in this tree, so the table is empty and every lookup
    /// throws until they are filled in.
    /// </summary>
    public static class SystemRuleManager
    {
        private static readonly Dictionary<string, SystemRule> _rules = new Dictionary<string, SystemRule>(StringComparer.OrdinalIgnoreCase);

        public static SystemRule Get(string name)
        {
            SystemRule rule;
            if (!_rules.TryGetValue(name, out rule))
                throw new KeyNotFoundException(string.Format("The system rule '{0}' is not known.", name));
            return rule;
        }

        /// <summary>
        /// The guid of the default rule family, kept in the same table under "DefaultPrirenorFamily".
        /// </summary>
        public static Guid GetGuidDefaultFamily()
        {
            return Get("DefaultPrirenorFamily").RuleGuid;
        }

        /// <summary>
        /// True when the guid is one of the assignation system rules, kept in the same table under
        /// names starting with "Assignation".
        /// </summary>
        public static bool IsSystemRuleAssignation(Guid guidRule)
        {
            foreach (SystemRule rule in _rules.Values)
            {
                if (rule.RuleGuid == guidRule && rule.Name.StartsWith("Assignation", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
