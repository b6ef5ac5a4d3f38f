using System;

namespace Prirenor.Metadata.BusinessRules.Rules
{
    /// <summary>
    /// A built-in rule ("True", "False", ...) known by its name and fixed guid.
    /// </summary>
    public class SystemRule
    {
        public SystemRule(string name, Guid ruleGuid)
        {
            Name = name;
            RuleGuid = ruleGuid;
        }

        public string Name { get; private set; }

        public Guid RuleGuid { get; private set; }
    }
}
