/*
 * Exposes the rule engine through IRuleManager as a singleton. Methods that take a guid resolve
 * the rule through GetRule and pass it, with parameters, credential and context, to static
 * CRuleEngine calls, returning the engine's result unchanged. No fields are kept, so calls share
 * no state on this instance.
 */
using Prirenor.Injection.Attributes;
using PrireNor.PAL;
using System;
using PrireNor.Rules;
using PrireNor.Web.Interfaces.BusinessRules;

namespace Prirenor.BusinessRules
{
    /// <summary>
    /// Library Rule management
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class RulesManager : IRuleManager
    {
        public object EvalRule(Guid rule, object[] parameters, object credential = null)
        {
            // GetRule returns object. The cast to IRule throws InvalidCastException for any other
            // type and passes null through to the engine.
            return CRuleEngine.processRule((IRule)GetRule(rule), parameters, credential);
        }

        public object ProcessCode(string code)
        {
            return CRuleEngine.processCode(code);
        }

        public object ProcessRuleForXPathableContext(Guid ruleGuid, IXPathable ruleContext)
        {
            // Passing an empty xpath context makes this call match the three-argument overload
            // below when it is given string.Empty.
            return CRuleEngine.ProcessRuleForXPathableContext(ruleGuid, ruleContext, string.Empty);
        }
        public object ProcessRuleForXPathableContext(Guid ruleGuid, IXPathable ruleContext, object oCredential, object apiWorkItem)
        {
            return CRuleEngine.ProcessRuleForXPathableContext(ruleGuid, ruleContext, string.Empty, oCredential, apiWorkItem);
        }
        public object ProcessRuleForXPathableContext(Guid ruleGuid, IXPathable ruleContext, string xpathContext)
        {
            return CRuleEngine.ProcessRuleForXPathableContext(ruleGuid, ruleContext, xpathContext);
        }

        public object EvalRule(Guid ruleGuid, IScopeable scope, string xpathBase, object oCredential, object apiWorkItem, long idBaseEntity, string xpathContext = "")
        {
            // The engine takes xpathContext before the credential, so this argument order differs
            // from the method's own signature and must be kept.
            return CRuleEngine.evalRule((IRule)GetRule(ruleGuid), scope, xpathBase, xpathContext, oCredential, apiWorkItem, idBaseEntity);
        }

        public object EvalRule(Guid ruleGuid, int iEntId, object oKeyValue, object oCredential, object apiWorkItem = null)
        {
            return CRuleEngine.evalRule((IRule)GetRule(ruleGuid), iEntId, oKeyValue, oCredential, apiWorkItem);
        }

        public bool EvaluateRule(Guid ruleGuid, object[] parameters)
        {
            // Unlike the other EvalRule overloads, this one returns the engine's bool result
            // directly.
            return CRuleEngine.evalRule((IRule)GetRule(ruleGuid), parameters);
        }

        public void ProcessRule(Guid ruleGuid, object[] parameters)
        {
            CRuleEngine.processRule((IRule)GetRule(ruleGuid), parameters, null);
        }

        /// <summary>
        /// Get a validation rule using the rule engine
        /// </summary>
        public object GetValidationRule(Guid ruleGuid, object[] parameters)
        {
            // The rule runs through its own processRule instead of CRuleEngine, with no
            // credential. A null rule from GetRule would throw NullReferenceException.
            return ((IRule)GetRule(ruleGuid)).processRule(parameters, null);
        }

        /// <summary>
        /// Find the default value using the rule engine
        /// </summary>
        public object GetDefaultValue(string ruleExpression, object[] parameters)
        {
            // The expression is wrapped in a temporary CRule with a fixed id and fixed label, so
            // it runs without any stored rule or guid.
            return CRuleEngine.processRule(new CRule(99999, "Aux Assignee Rule", "Aux Assignee Rule", "Aux Assignee Rule", "", ruleExpression), parameters, null);
        }

        public object ProcessRule(Guid ruleGuid)
        {
            return CRuleEngine.processRule((IRule)GetRule(ruleGuid));
        }

        /// <summary>
        /// Get a rule using in cache
        /// </summary>
        /// <param name="rule">guid</param>
        /// <returns>Rule</returns>
        public object GetRule(Guid rule)
        {
            // Every guid-based method here resolves its rule through this lookup, so changing how
            // rules are found changes all of them.
            return CRuleManager.getRule(rule);
        }

        /// <summary>
        /// Process the rule
        /// </summary>
        /// <param name="ruleName">Rule name</param>
        /// <param name="ruleFamily">Rule family</param>
        /// <param name="parameters">Rule parameters</param>
        /// <returns>Rule process result</returns>
        public object ProcessLibraryRuleWithNoContext(string ruleName, string ruleFamily, object[] parameters)
        {
            return CRuleEngine.ProcessLibraryRuleWithNoContext(ruleName, ruleFamily, parameters);
        }
    }
}
