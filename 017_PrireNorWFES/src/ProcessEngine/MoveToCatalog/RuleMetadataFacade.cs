/*
 * Looks up a rule by its Guid through CRuleManager and returns it unchanged.
 */
using System;
using PrireNor.Rules;
using PrireNor.WFES.ProcessEngine.MoveToCatalog;

namespace PrireNor.WFES.ProcessEngine.MoveToCatalog
{
    internal class RuleMetadataFacade : IRuleMetadataFacade
    {
        public IRule GetRulesAssignation(Guid guidRule)
        {
            return CRuleManager.getRule(guidRule);
        }
    }
}
