/*
 * Evaluates a named rule against a work item and returns the result as text. The empty
 * RuleMessageResolveServiceLocator subclass adds nothing to its GlobalLazyComponentForLegacyCode
 * base over IRuleMessageResolve.
 */
using System;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Injection.Attributes;
using PrireNor.Rules;

namespace PrireNor.WFES.Messaging.Util
{
    public class RuleMessageResolveServiceLocator : GlobalLazyComponentForLegacyCode<IRuleMessageResolve>
    {
    }
    
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class RuleMessageResolve : IRuleMessageResolve
    {

        #region IRuleMessageResolve Members

        public string RenderRule(string ruleName, CWorkItem oWorkItem)
        {
            // The rule lookup takes the work item Id as an int, and Convert.ToInt32 throws for
            // values that do not fit.
            var rule = CRuleManager.getRule(ruleName, Convert.ToInt32(oWorkItem.Id));
            var ruleResult = CRuleEngine.processRule(rule.RuleContent, string.Empty, null, false, oWorkItem.APIWorkItem);
            return ruleResult.ToString();
        }

        #endregion
    }
}
