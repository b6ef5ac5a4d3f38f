using System;
using PrireNor.PAL;

namespace PrireNor.Web.Interfaces.BusinessRules
{
    /// <summary>
    /// The catalog and the component library manager types.
    /// </summary>
    public enum ManagerType
    {
        Catalog,
        // The component library manager (022's ComponentManagerFactory, asked by 009's CLibraryLoader)
        COMPONENTLIB
    }

    /// <summary>
    /// Interface RuleManager
    /// </summary>
    public interface IRuleManager
    {
        /// <summary>
        /// Evaluates a rule with positional parameters; the credential is optional.
        /// </summary>
        object EvalRule(Guid rule, object[] parameters, object credential = null);

        /// <summary>
        /// Runs a code snippet directly rather than a stored rule.
        /// </summary>
        object ProcessCode(string code);

        /// <summary>
        /// Evaluates the rule against an XPath-navigable context.
        /// </summary>
        object ProcessRuleForXPathableContext(Guid ruleGuid, IXPathable ruleContext);
        // With credential and API work item (022's RulesManager has it; 047's process triggers call it).
        object ProcessRuleForXPathableContext(Guid ruleGuid, IXPathable ruleContext, object oCredential, object apiWorkItem);

        /// <summary>
        /// Same as above, with evaluation relative to the given XPath within the context.
        /// </summary>
        object ProcessRuleForXPathableContext(Guid ruleGuid, IXPathable ruleContext, string xpathContext);
        /// <summary>
        /// Evaluates against a scope at the given XPath base for one entity instance; an empty
        /// XPath context means no further narrowing.
        /// </summary>
        object EvalRule(Guid ruleGuid, IScopeable scope, string xpathBase, object oCredential, object apiWorkItem, long idBaseEntity, string xpathContext = "");

        #region Using Rules - Rendering Loop

        /// <summary>
        /// Evals the rule.
        /// </summary>
        /// <param name="ruleGuid">The rule GUID.</param>
        /// <param name="iEntId">The i ent id.</param>
        /// <param name="oKeyValue">The o key value.</param>
        /// <param name="oCredential">The o credential.</param>
        /// <param name="apiWorkItem">The API work item.</param>
        /// <returns></returns>
        object EvalRule(Guid ruleGuid, int iEntId, object oKeyValue, object oCredential, object apiWorkItem = null);

        #endregion using Rules - Rendering Loop

        #region Using Rules - Rendering

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <param name="ruleExpression">The rule expression.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        object GetDefaultValue(String ruleExpression, object[] parameters);

        /// <summary>
        /// Evaluates the rule.
        /// </summary>
        /// <param name="ruleGuid">The rule GUID.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        bool EvaluateRule(Guid ruleGuid, object[] parameters);

        /// <summary>
        /// Runs the rule only for its effects, so any result is discarded.
        /// </summary>
        void ProcessRule(Guid ruleGuid, object[] parameters);

        /// <summary>
        /// Gets the validation rule.
        /// </summary>
        /// <param name="ruleGuid">The rule GUID.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        object GetValidationRule(Guid ruleGuid, object[] parameters);

        /// <summary>
        /// Processes the rule.
        /// </summary>
        /// <param name="ruleGuid">The iRule.</param>
        /// <returns></returns>
        object ProcessRule(Guid ruleGuid);

        /// <summary>
        /// Gets the rule.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns></returns>
        object GetRule(Guid rule);
        #endregion using Rules - Rendering
    }
}
