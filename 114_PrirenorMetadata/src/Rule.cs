using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata
{
    /// <summary>
    /// A rule of the catalog: its code (Content, inherited) and the xpaths the code reads.
    /// </summary>
    public class Rule : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Rule; }
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public RuleCategory RuleCategory { get; set; }

        public RuleType RuleType { get; set; }

        public List<MetadataManager.BaXpath> Xpaths { get; set; }

        public SerializerInformation SerializerInformation { get; set; }

        /// <summary>
        /// The family the rule belongs to; null for a rule of the default family.
        /// </summary>
        public RuleFamily Family { get; set; }

        public List<RuleParam> Params { get; set; }

        /// <summary>
        /// The context entity of a boolean expression rule; null when it has none.
        /// </summary>
        public System.Guid? Entity { get; set; }

        public bool? IsReusable { get; set; }
    }

    /// <summary>
    /// A parameter of a rule, named in the rule's code.
    /// </summary>
    public class RuleParam
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public Prirenor.Interfaces.Rules.RuleDataType Type { get; set; }

        public int Order { get; set; }
    }

    /// <summary>
    /// The category of a rule. Only the member the tree names is declared.
    /// </summary>
    public enum RuleCategory
    {
        Script
    }

    /// <summary>
    /// Identifies the serialized form an object was read from.
    /// </summary>
    public class SerializerInformation
    {
        public System.Guid Id { get; set; }
    }
}
