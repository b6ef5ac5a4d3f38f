using System;

namespace Prirenor.Metadata.BusinessRules.Rules
{
    /// <summary>
    /// A built-in rule ("True", "False", ...) known by its name and fixed guid.
    /// </summary>
    public partial class SystemRule
    {
        public SystemRule(string name, Guid ruleGuid)
        {
            Name = name;
            RuleGuid = ruleGuid;
        }

        public string Name { get; private set; }

        public Guid RuleGuid { get; private set; }

        /// <summary>
        /// The guids of the built-in "True" and "False" rules (render visible/editable/required
        /// flags), read from SystemRuleManager's table.
        /// </summary>
        public static Guid TRUE_GUID => SystemRuleManager.Get("True").RuleGuid;

        public static Guid FALSE_GUID => SystemRuleManager.Get("False").RuleGuid;
    }
}
