using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Interfaces.Rules;

namespace Prirenor.Metadata.Cache
{
    /// <summary>
    /// A rule of the workspace loaded without its body: kind, signature and parameters only, as
    /// kept in the rule list cache.
    /// </summary>
    public class ShallowRule : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Rule; }
        }

        public RuleType RuleType { get; set; }

        public string DisplayName { get; set; }

        public RuleDataType ReturnType { get; set; }

        public List<ShallowRuleParam> Params { get; set; } = new List<ShallowRuleParam>();
    }

    /// <summary>
    /// A parameter of a ShallowRule.
    /// </summary>
    public class ShallowRuleParam
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public RuleDataType Type { get; set; }

        public int Order { get; set; }
    }
}
