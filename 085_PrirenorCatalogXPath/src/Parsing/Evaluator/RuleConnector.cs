/*
 * Resolves business rules between catalog name and guid through the metadata manager obtained from
 * the legacy service locator.
 */
using System;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata;
using Prirenor.Metadata.BusinessRules;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Catalog.XPath.Parsing.Evaluator
{
    public class RuleConnector : IRuleConnector
    {
        public Guid? GetRuleGuidFromName(String ruleName, Guid ruleParent)
        {
            // Rules are fetched by name without content, and the first one whose ParentId equals
            // ruleParent is taken; with no such rule the result is null.
            Rule rule = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetRulesByNameWithoutContent(ruleName).Find(r => r.ParentId.Equals(ruleParent));
            if (rule != null)
            {
                return rule.Id;
            }
            return null;
        }

        public String GetRuleNameFromGuid(Guid ruleGuid)
        {
            Rule rule = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Rule>(ruleGuid);
            if (rule != null)
            {
                return rule.CatalogName;
            }
            return null;
        }
    }
}
