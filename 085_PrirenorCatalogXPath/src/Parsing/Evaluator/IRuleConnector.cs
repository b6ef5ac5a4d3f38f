/*
 * Maps rule GUIDs to names, and names under a parent GUID back to GUIDs.
 */
using System;

namespace Prirenor.Catalog.XPath.Parsing.Evaluator
{
    public interface IRuleConnector
    {
        string GetRuleNameFromGuid(Guid ruleGuid);
        Guid? GetRuleGuidFromName(string ruleName, Guid ruleParent);
    }
}
