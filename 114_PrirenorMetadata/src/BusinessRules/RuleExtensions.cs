using System;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.BusinessRules
{
    /// <summary>
    /// Reads a rule of the catalog through the cache, loading it from the metadata manager on a miss.
    /// </summary>
    public static class RuleExtensions
    {
        private const string RULE_PREFIX = "Rule";

        /// <summary>
        /// The fully loaded rule; null when no rule has that id.
        /// </summary>
        public static Rule GetRuleById(this IMetadataManager metadataManager, Guid ruleId, ICacheManager cacheManager)
        {
            return cacheManager.Get(RULE_PREFIX, ruleId.ToString(), () => metadataManager.GetById<Rule>(ruleId, LoadType.FullLoad));
        }
    }
}
