using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.BusinessRules
{
    /// <summary>
    /// Reads the rules and rule families of the catalog through the metadata manager.
    /// </summary>
    public static class MetadataManagerRuleExtensions
    {
        /// <summary>
        /// The rules of one type, fully loaded.
        /// </summary>
        public static List<Rule> GetRuleByType(this IMetadataManager metadataManager, RuleType ruleType)
        {
            return metadataManager.GetAll<Rule>(LoadType.FullLoad).Where(rule => rule.RuleType == ruleType).ToList();
        }

        /// <summary>
        /// Every rule family of the catalog, the default family included.
        /// </summary>
        public static List<RuleFamily> GetRuleFamiliesWithDefaultPrirenorFamily(this IMetadataManager metadataManager)
        {
            return metadataManager.GetAll<RuleFamily>(LoadType.FullLoad);
        }
    }
}
