using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.BusinessRules
{
    /// <summary>
    /// Finds rules of the catalog by their catalog name.
    /// </summary>
    public static class MetadataManagerRuleNameExtensions
    {
        /// <summary>
        /// The first rule with that catalog name; null when there is none.
        /// </summary>
        public static Rule GetRuleByName(this IMetadataManager metadataManager, string ruleName)
        {
            return metadataManager.GetRulesByNameWithoutContent(ruleName).FirstOrDefault();
        }

        /// <summary>
        /// Every rule with that catalog name (rules of different parents may share it), loaded
        /// without their related objects.
        /// </summary>
        public static List<Rule> GetRulesByNameWithoutContent(this IMetadataManager metadataManager, string ruleName)
        {
            return metadataManager.GetAll<Rule>(LoadType.NoRelations).Where(rule => rule.CatalogName == ruleName).ToList();
        }
    }
}
