#region Directives
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using Prirenor.Injection;

using PrireNor.Cache;
using PrireNor.ComponentLibrary;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.Rules.BooleanExpressions;
using PrireNor.Rules.ExceptionManagement;
using PrireNor.UI.Util;

using PrireNor.Rules.DynamicTracer;
using System.Collections.Generic;
using Prirenor.Diagnostics.Collector;
using Prirenor.UtilCommon.Logger.EventLogCore;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Commons.Text;
#endregion Directives
namespace PrireNor.Rules
{
    /// <summary>
    /// Summary description for CRuleEngine.
    /// </summary>
    public class CRuleEngine
    {

        /// <summary>
        /// Rules are recognised by the full name of their runtime type, not by an is-check, so a
        /// subclass of the boolean expression class or a renamed class falls to the legacy script
        /// path.
        /// </summary>
        const string CBOOLEAN_EXPRESSION_CLASS_TYPE = "PrireNor.Rules.BooleanExpressions.CBooleanExpression";
        const string XPATH_CONTEXT_PROPERTY_NAME = "XPathContext";


        /// <summary>
        /// Creates the rule assembly.
        /// </summary>
        public static void createRuleAssembly()
        {
            // Clears the "LBL" entry with key "0" from the global cache before building the
            // library loader, so the next lookup cannot return a value cached before the rebuild.
            CCacheManager.GlobalCache.Remove("LBL", "0");
            CRuleContext.createLibraryLoader();
        }

        #region Evaluating Rules

        /// <summary>
        /// Evaluates a context
        /// </summary>
        /// <param name="rule">Context rule</param>
        /// <param name="parameters">Parameters</param>
        /// <returns>Rule results</returns>
        public static bool evalRule(IRule rule, object[] parameters)
        {
            // A null rule counts as passed, so a caller with no rule configured goes on as if the
            // check succeeded.
            if (rule == null)
                return true;

            try
            {
                return rule.evalRule(parameters);
            }
            catch (CValidationException)
            {
                // Validation exceptions go up unchanged so the caller sees the rule's own message
                // and not the generic evaluation failure.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure becomes a RuleException carrying the rule name and guid. The
                // inner exception's message is appended after a "-" only when there is one, for
                // example "Error Evaluating Rule R1 with id: ... - Error Bad value -Null ref".
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                    string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating", "Error Evaluating Rule {0} with id: {1} - Error {2} {3}"),
                    rule.Name, rule.RuleGuid, ex.Message, ((ex.InnerException != null) ? "-" + ex.InnerException.Message : string.Empty)),
                    ex, rule.Name);
            }
        }

        /// <summary>
        /// Evaluates a context
        /// </summary>
        /// <param name="rule">Context rule</param>
        /// <returns>Rule results</returns>
        public static bool evalRule(IRule rule)
        {
            // A null rule counts as passed here too, and this check comes before the timing block,
            // so no timing record is made for it.
            if (rule == null)
                return true;

            // The timing scope wraps the whole evaluation, including failures, because it is
            // disposed by using whatever way the block ends.
            using (new BATime("Rule")
                        .Define("@RuleID", rule.RuleGuid)
                        .Define("RuleName", rule.Name))
            {
                try
                {
                    // The inner overload already wraps failures in a RuleException, and this catch
                    // wraps that exception again, so the message can hold two layers of text.
                    return evalRule(rule, null);
                }
                catch (CValidationException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                        string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating", "Error Evaluating Rule {0}:{1} - Error {2} {3}"),
                        rule.Name, rule.RuleGuid, ex.Message, ((ex.InnerException != null) ? "-" + ex.InnerException.Message : string.Empty)),
                        ex, rule.Name);
                }
            }
        }

        /// <summary>
        /// Execute a rule given a rule id, type and a key value
        /// </summary>
        /// <param name="iRuleId">Rule identifier</param>
        /// <param name="iEntId">Entity identifier</param>
        /// <param name="oKeyValue">Key value of the record to be evaluate</param>
        /// <param name="oCredential">User credential</param>
        /// <returns>Rule execution results</returns>
        public static object evalRule(Guid iRuleId, Int32 iEntId, Object oKeyValue, Object oCredential)
        {
            return evalRule(iRuleId, iEntId, oKeyValue, oCredential, null);
        }

        /// <summary>
        /// Execute a rule given a rule id, type and a key value
        /// </summary>
        /// <param name="iRuleId">Rule identifier</param>
        /// <param name="iEntId">Entity identifier</param>
        /// <param name="oKeyValue">Key value of the record to be evaluate</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="apiWorkItem">API work item object</param>
        /// <returns>Rule execution results</returns>
        public static object evalRule(Guid iRuleId, Int32 iEntId, Object oKeyValue, Object oCredential, object apiWorkItem)
        {
            try
            {
                // If the id is unknown and getRule throws, the catch below calls getRule again
                // with the same id and fails the same way, so the raised exception comes from that
                // second lookup and not from a RuleException.
                IRule rule = CRuleManager.getRule(iRuleId);

                //Get rule content
                if (isBooleanClassType(rule.GetType()))
                {
                    //Is a new logic
                    return rule.evalRule(new object[] { oCredential, apiWorkItem });
                }

                // This is a legacy logic but should work
                string expression;
                // With a key value, placeholders are filled from that one record. Without one,
                // they are filled from the entity's whole data table.
                if (oKeyValue != null)
                    expression = CRule.replaceExpression(rule.RuleContent, CEntityManager.GetEntity(iEntId, oKeyValue));
                else
                    expression = CRule.replaceExpression(rule.RuleContent, CEntityManager.GetEntity(iEntId).GetDataTable());

                // Process logic as a normal script
                if (apiWorkItem != null)
                    return processCode(expression, new object[] { oCredential, apiWorkItem });
                else
                    return processCode(expression, new object[] { oCredential });
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The rule is looked up again for its name because the rule from the try block is
                // out of scope here.
                IRule rule = CRuleManager.getRule(iRuleId);
                string messageFormat = Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating2", "Error Evaluating Rule {0} - Error {1} {2}");
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                    string.Format(messageFormat, rule.Name, ex.Message, ((ex.InnerException != null) ? "-" + ex.InnerException.Message : string.Empty)),
                    ex, rule.Name);
            }
        }

        /// <summary>
        /// Execute a rule given a rule context, type and a key value
        /// </summary>
        /// <param name="rule">Rule information</param>
        /// <param name="iEntId">Entity identifier</param>
        /// <param name="oKeyValue">Key value of the record to be evaluate</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="apiWorkItem">API work item object</param>
        /// <returns>Rule execution results</returns>
        public static object evalRule(IRule rule, Int32 iEntId, Object oKeyValue, Object oCredential, object apiWorkItem)
        {
            try
            {

                // rule is not checked for null here; a null rule ends in the catch below, and that
                // catch reads rule.Name again.
                if (isBooleanClassType(rule.GetType()))
                {
                    //Is a new logic
                    return rule.evalRule(new object[] { oCredential, apiWorkItem });
                }

                // This is a legacy logic but should work
                string expression;
                if (oKeyValue != null)
                    expression = CRule.replaceExpression(rule.RuleContent, CEntityManager.GetEntity(iEntId, oKeyValue));
                else
                    expression = CRule.replaceExpression(rule.RuleContent, CEntityManager.GetEntity(iEntId).GetDataTable());

                // Proccess as a script
                if (apiWorkItem != null)
                    return processCode(expression, new object[] { oCredential, apiWorkItem });
                else
                    return processCode(expression, new object[] { oCredential });
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string messageFormat = Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating2", "Error Evaluating Rule {0} - Error {1} {2}");
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                    string.Format(messageFormat, rule.Name, ex.Message, ((ex.InnerException != null) ? "-" + ex.InnerException.Message : string.Empty)),
                    ex, rule.Name);
            }
        }

        /// <summary>
        /// Execute a rule given a rule id, type and a record set to replace on rule
        /// </summary>
        /// <param name="iRuleId">Rule identifier</param>
        /// <param name="scope">Current PAL scope (needed to pre-process the idRef function)</param>
        /// <param name="xpathBase">Current Xpath base</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="apiWorkItem">API work item object</param>
        /// <param name="idBaseEntity">Base Entity Id the Rule (gonna know whether need the xpathContext or not)</param>
        /// <returns>Rule execution results</returns>
        public static object evalRule(Guid iRuleId, IScopeable scope, string xpathBase, object oCredential, object apiWorkItem, int idBaseEntity)
        {
            // Passes an empty xpath context, so the context is used only when the rule's context
            // entity equals the base entity, in which case it is replaced by the base xpath.
            return evalRule(iRuleId, scope, xpathBase, "", oCredential, apiWorkItem, idBaseEntity);
        }

        /// <summary>
        /// Returns true whether the given Class type is equal to CBOOLEAN_EXPRESSION_CLASS_TYPE
        /// </summary>
        /// <param name="ruleType"></param>
        /// <returns></returns>
        private static bool isBooleanClassType(Type ruleType)
        {
            // An ordinal, case-sensitive compare of the type's full name. The invariant culture
            // has no effect on plain equality.
            return string.Equals(ruleType.FullName, CBOOLEAN_EXPRESSION_CLASS_TYPE, StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Execute a rule given a rule id, type and a record set to replace on rule
        /// </summary>
        /// <param name="iRuleId">Rule identifier</param>
        /// <param name="scope">Current PAL scope (needed to pre-process the idRef function)</param>
        /// <param name="xpathBase">Current Xpath base</param>
        /// <param name="xpathContext">Current Xpath context for the 'for each' relations</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="apiWorkItem">API work item object</param>
        /// <param name="idBaseEntity">Base Entity Id the Rule (gonna know whether need the xpathContext or not)</param>
        /// <returns>Rule execution results</returns>
        public static object evalRule(Guid iRuleId, IScopeable scope, string xpathBase, string xpathContext, object oCredential, object apiWorkItem, long idBaseEntity)
        {
            try
            {
                IRule rule = CRuleManager.getRule(iRuleId);

                // Setting XpathContext if needed
                if (rule.IdContextEntity == idBaseEntity)
                {
                    xpathContext = xpathBase;

                    // Setting xpath for the used APIWorkItem by the rule
                    if (apiWorkItem != null)
                    {
                        // createContext is found by name through reflection, so every work item
                        // type passed in must have a public method with that name and a single
                        // string parameter. Otherwise Invoke fails on a null method.
                        var methodApiWorkItem = apiWorkItem.GetType().GetMethod("createContext");
                        methodApiWorkItem.Invoke(apiWorkItem, new object[] { xpathContext });
                    }
                }

                //Get rule content
                Type ruleType = rule.GetType();
                if (isBooleanClassType(ruleType))
                {
                    //Is a new logic
                    //Set the XPathcontext
                    var xpathContextProperty = ruleType.GetProperty(XPATH_CONTEXT_PROPERTY_NAME);
                    // The boolean expression reads its xpath context from this property when it is
                    // evaluated, so the property has to be set before evalRule is called.
                    xpathContextProperty.SetValue(rule, xpathContext, null);

                    //Evaluate the rule
                    return rule.evalRule(new object[] { oCredential, apiWorkItem });
                }

                // This is a legacy logic but should work
                // When we don't have an APIWorkItem, it means that the engine
                // is beign executed outside the context of an instance
                // (from a pane) so we use the old replaceExpression 
                // that replaces from base xpath
                if (apiWorkItem == null)
                {
                    // Without a work item, placeholders are filled from the scope and the base
                    // xpath, and the code gets only the credential.
                    return processCode(CRule.replaceExpression(rule.RuleContent, scope, xpathBase), new object[] { oCredential });
                }

                // Otherwise we use the new one. If the expression contains errors
                // we fall back to the old one for compatibility
                try
                {
                    // First attempt: fill placeholders relative to the current xpath context.
                    return processCode(CRule.replaceExpression(rule.RuleContent, xpathContext, true, false), new object[] { oCredential, apiWorkItem });
                }
                catch (CValidationException)
                {
                    // Rethrow the BRE exception 
                    throw;
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Second attempt with an empty context. The work item is reset to the same
                        // empty context so the code and the work item agree on the root.
                        xpathContext = string.Empty;
                        // Setting xpath for the used APIWorkItem by the rule
                        if (apiWorkItem != null)
                        {
                            var methodApiWorkItem = apiWorkItem.GetType().GetMethod("createContext");
                            methodApiWorkItem.Invoke(apiWorkItem, new object[] { xpathContext });
                        }

                        return processCode(CRule.replaceExpression(rule.RuleContent, xpathContext, true, false), new object[] { oCredential, apiWorkItem });
                    }
                    catch
                    {
                        // If the retry also fails, the first failure is rethrown rather than the
                        // retry's, so the reported error belongs to the context-relative attempt.
                        // "throw ex" resets its stack trace.
                        throw ex;
                    }
                }
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                IRule rule = CRuleManager.getRule(iRuleId);
                string messageFormat = Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating2", "Error Evaluating Rule {0} - Error {1} {2}");
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                    string.Format(messageFormat, rule.Name, ex.Message, ((ex.InnerException != null) ? "- bad xpath or " + ex.InnerException.Message : string.Empty)),
                    ex, rule.Name);
            }
        }

        /// <summary>
        /// Execute a rule given a rule id, type and a IRule to replace on rule
        /// </summary>
        /// <param name="rule">Rule information</param>
        /// <param name="scope">Current PAL scope (needed to pre-process the idRef function)</param>
        /// <param name="xpathBase">Current Xpath base</param>
        /// <param name="xpathContext">Current Xpath context for the 
        ///  relations between entities when new form method is used</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="apiWorkItem">API work item object</param>
        /// <param name="idBaseEntity">Base Entity Id for computing rule</param>
        /// <returns>Rule execution results</returns>
        public static object evalRule(IRule rule, IScopeable scope, string xpathBase, string xpathContext, object oCredential, object apiWorkItem, long idBaseEntity)
        {
            // The timing scope is opened before the try, so rule must be non-null. A null rule
            // throws before any wrapping.
            using (new BATime("Rule")
                        .Define("Guid",       rule.RuleGuid)
                        .Define("RuleName", rule.Name))
            {
                try
                {
                    // Setting XpathContext if needed
                    if (rule.IdContextEntity == idBaseEntity || rule.IdContextEntity < 0)
                    {
                        xpathContext = xpathBase;

                        // Setting xpath for the used APIWorkItem by the rule
                        if (apiWorkItem != null)
                        {
                            var methodApiWorkItem = apiWorkItem.GetType().GetMethod("createContext");
                            methodApiWorkItem.Invoke(apiWorkItem, new object[] { xpathContext });
                        }
                    }

                    //Get rule content
                    Type ruleType = rule.GetType();
                    if (isBooleanClassType(ruleType))
                    {
                        try
                        {
                            //Is a new logic
                            //Set the XPathcontext
                            var xpathContextProperty = ruleType.GetProperty(XPATH_CONTEXT_PROPERTY_NAME);
                            xpathContextProperty.SetValue(rule, xpathContext, null);

                            //Evaluate the rule
                            return rule.evalRule(new object[] { oCredential, apiWorkItem });
                        }
                        catch
                        {
                            // Retry from the database as was modified
                            CCacheManager.GlobalCache.Remove("RUL", rule.RuleGuid.ToString());
                            // The rule is reloaded by name, not by guid. If two rules share a
                            // name, the one returned may differ from the one that failed.
                            rule = CRuleManager.getRule(rule.Name);

                            // The property is taken from the type of the rule that failed. Setting
                            // it works only if the reloaded rule has the same type.
                            var xpathContextProperty = ruleType.GetProperty(XPATH_CONTEXT_PROPERTY_NAME);
                            xpathContextProperty.SetValue(rule, xpathContext, null);

                            //Evaluate the rule
                            return rule.evalRule(new object[] { oCredential, apiWorkItem });
                        }
                    }

                    // This is a legacy logic but should work
                    // When we don't have an APIWorkItem, it means that the engine
                    // is beign executed outside the context of an instance
                    // (from a pane) so we use the old replaceExpression 
                    // that replaces from base xpath
                    if (apiWorkItem == null)
                    {
                        return processCode(CRule.replaceExpression(rule.RuleContent, scope, xpathBase), new object[] { oCredential });
                    }                    

                    // Otherwise we use the new one. If the expression contains errors
                    // we fall back to the old one for compatibility
                    try
                    {
                        return processCode(CRule.replaceExpression(rule.RuleContent, xpathContext, true, false), new object[] { oCredential, apiWorkItem });
                    }
                    catch (CValidationException)
                    {
                        // Rethrow the BRE exception 
                        throw;
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // The same empty-context retry as in the guid overload; the first
                            // exception is kept if the retry fails.
                            xpathContext = "";
                            // Setting xpath for the used APIWorkItem by the rule
                            if (apiWorkItem != null)
                            {
                                var methodApiWorkItem = apiWorkItem.GetType().GetMethod("createContext");
                                methodApiWorkItem.Invoke(apiWorkItem, new object[] { xpathContext });
                            }

                            return processCode(CRule.replaceExpression(rule.RuleContent, xpathContext, true, false), new object[] { oCredential, apiWorkItem });
                        }
                        catch
                        {
                            throw ex;
                        }
                    }
                }
                catch (CValidationException)
                {
                    throw;
                }
                catch (Exception ex)
                {

                    string messageFormat = Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating2", "Error Evaluating Rule {0} - Error {1} {2}");
                    throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                        string.Format(messageFormat, rule.Name, ex.Message, ((ex.InnerException != null) ? "- bad xpath or " + ex.InnerException.Message : string.Empty)),
                        ex, rule.Name);
                }
            }
        }


        /// <summary>
        /// Process rule for the provided XPATHABLE context
        /// Uses the workItem manager from the context when available
        /// </summary>
        /// <param name="ruleGuid">The rule guid.</param>
        /// <param name="ruleContext">The rule context.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="oCredential">The o credential.</param>
        /// <returns></returns>
        /// <exception cref="RuleException"></exception>
        public static object ProcessRuleForXPathableContext(Guid ruleGuid, IXPathable ruleContext, string xpathContext, object oCredential, object workItem)
        {
            return ProcessRuleForXPathableContextCredential(ruleGuid, ruleContext, xpathContext,  oCredential, workItem);
        }

        /// <summary>
        /// Process rule for the provided XPATHABLE context
        /// </summary>
        /// <param name="ruleGuid">The rule guid.</param>
        /// <param name="ruleContext">The rule context.</param>
        /// <returns></returns>
        /// <exception cref="RuleException"></exception>
        public static object ProcessRuleForXPathableContext(Guid ruleGuid, IXPathable ruleContext)
        {
            return ProcessRuleForXPathableContext(ruleGuid, ruleContext, string.Empty);
        }

        /// <summary>
        /// Process rule for the provided XPATHABLE context
        /// </summary>
        /// <param name="ruleGuid">The rule guid.</param>
        /// <param name="ruleContext">The rule context.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <returns></returns>
        /// <exception cref="RuleException"></exception>
        public static object ProcessRuleForXPathableContext(Guid ruleGuid, IXPathable ruleContext, string xpathContext)
        {
            return ProcessRuleForXPathableContextCredential(ruleGuid, ruleContext, xpathContext);
        }

        private static object ProcessRuleForXPathableContextCredential(Guid ruleGuid, IXPathable ruleContext, string xpathContext, object oCredential = null, object workItem = null)
        {
            try
            {
                IRule rule = CRuleManager.getRule(ruleGuid);

                // Setting XpathContext if needed
                object oWorkItem = CRule.retrieveCurrentAPIWorkitem(xpathContext);
                // A work item found through the xpath context wins over the one passed in, which
                // is used only when none is found.
                if (oWorkItem == null)
                    oWorkItem = workItem;

                var workOperationCreden = PrireNor.Cache.CCacheManager.OperationCache.PeekState("CURRENT_CREDENTIAL");
                // A credential stored in the operation cache replaces the one the caller gave.
                if (workOperationCreden != null) oCredential = workOperationCreden;

                //Get rule content
                var booleanRule = rule as CBooleanExpression;
                if (booleanRule != null)
                {
                    //Is a new logic
                    return booleanRule.evalRule(ruleContext, new object[] { oCredential, oWorkItem });
                }

                //Is a legacy logic
                if (oWorkItem == null)
                {
                    // Proccess as a script
                    object result = CRule.replaceExpression(rule.RuleContent, ruleContext, null, xpathContext, true);
                    // The cast requires replaceExpression to return a string on this overload; any
                    // other type throws InvalidCastException, which is then wrapped as an
                    // evaluation error.
                    return processCode((string)result, new object[] { oCredential });
                }
                else
                {
                    // Proccess as a script
                    return processCode(CRule.replaceExpression(rule.RuleContent, xpathContext, true, true), new object[] { oWorkItem, ruleContext, oCredential });
                }
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                IRule rule = CRuleManager.getRule(ruleGuid);
                string messageFormat = Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating2", "Error Evaluating Rule {0} - Error {1} {2}");
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                    string.Format(messageFormat, rule.Name, ex.Message, ((ex.InnerException != null) ? "- bad xpath or " + ex.InnerException.Message : string.Empty)),
                    ex, rule.Name);
            }
        }


        #endregion

        #region Evaluating code

        /// <summary>
        /// Evaluates a code
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <param name="oDataTalble">Data values</param>
        /// <returns>Rule results</returns>
        public static object evalRule(string sCode, DataTable oDataTalble)
        {
            try
            {
                return processCode(sCode, new object[] { oDataTalble });
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string messageFormat = Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating2", "Error Evaluating Rule {0} - Error {1} {2}");
                // Code without a rule object puts the code text itself in the message where the
                // rule name would go.
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                    string.Format(messageFormat, sCode, ex.Message, ((ex.InnerException != null) ? "-" + ex.InnerException.Message : string.Empty)),
                    ex);
            }
        }

        /// <summary>
        /// Evaluates a code
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <param name="iEntId">Entity identifier</param>
        /// <param name="oKeyValue">Key value of the record to be evaluate</param>
        /// <param name="oCredential">User credential</param>
        /// <returns>Rule results</returns>
        public static object evalRule(string sCode, Int32 iEntId, Object oKeyValue, Object oCredential)
        {
            try
            {
                string expression;
                if (oKeyValue != null)
                    expression = CRule.replaceExpression(sCode, CEntityManager.GetEntity(iEntId, oKeyValue));
                else
                    expression = CRule.replaceExpression(sCode, CEntityManager.GetEntity(iEntId).GetDataTable());

                return processCode(expression, new object[] { oCredential });
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string messageFormat = Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating2", "Error Evaluating Rule {0} - Error {1} {2}");
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                    string.Format(messageFormat, sCode, ex.Message, ((ex.InnerException != null) ? "-" + ex.InnerException.Message : string.Empty)),
                    ex);
            }
        }

        /// <summary>
        /// Evaluates a code
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <param name="scope">Current PAL scope (needed to pre-process the idRef function)</param>
        /// <param name="xpathBase">Current Xpath</param>
        /// <param name="oCredential">User credential</param>
        /// <returns>Rule results</returns>
        public static object evalRule(string sCode, IScopeable scope, string xpathBase, object oCredential)
        {
            try
            {
                return processCode(CRule.replaceExpression(sCode, scope, xpathBase), new object[] { oCredential });
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string messageFormat = Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating2", "Error Evaluating Rule {0} - Error {1} {2}");
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                    string.Format(messageFormat, sCode, ex.Message, ((ex.InnerException != null) ? "-" + ex.InnerException.Message : string.Empty)),
                    ex);
            }
        }

        /// <summary>
        /// Evaluates a code using the rule context
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <returns>Rule results</returns>
        public static bool evalCode(string sCode)
        {
            object oResult = CRuleContext.evalRule(sCode);
            // The direct cast throws if the code returns null or a value that is not a bool.
            return (bool)oResult;
        }

        #endregion

        #region Processing library rules

        /// <summary>
        /// Processes the library rule with no context.
        /// </summary>
        /// <param name="ruleName">Name of the rule.</param>
        /// <param name="ruleFamily">The rule family.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public static object ProcessLibraryRuleWithNoContext(string ruleName, string ruleFamily, object[] parameters)
        {
            return PrireNor.ComponentLibrary.CRuleContext.evalLibraryRule(ruleFamily, ruleName, parameters);
        }

        /// <summary>
        /// Processes a library rule using a val string as the rule name
        /// It uses the CUR_WORKITEM as the workitem Object
        /// </summary>
        /// <param name="rule">The rule (from the val) to process</param>
        /// <param name="xpathBase"></param>
        /// <returns>The resulting object.</returns>
        public object ProcessRuleWithCurrentWorkitem(string rule, string xpathBase)
        {
            return this.ProcessRuleWithCurrentWorkitem(rule, xpathBase, new object[] { });
        }

        /// <summary>
        /// Processes a library rule using a val string as the rule name
        /// It uses the CUR_WORKITEM as the workitem Object
        /// </summary>
        /// <param name="rule">The rule (from the val) to process</param>
        /// <param name="xpathBase"></param>
        /// <param name="parameters">The other parameters requried for the rule</param>
        /// <returns>The resulting object.</returns>
        public object ProcessRuleWithCurrentWorkitem(string rule, string xpathBase, object[] parameters)
        {
            try
            {
                if (rule == null)
                    throw new InvalidOperationException();

                object oAPIWorkItem = null;

                // Get the current information from the current APIWorkitem
                var oWorkItem = PrireNor.Cache.CCacheManager.OperationCache.PeekState("CURRENT_WORKITEM");
                if (oWorkItem != null)
                {
                    // The APIWorkItem property getter is called by reflection, so the cached work
                    // item has to expose a public property with that name.
                    var methodWorkItem = oWorkItem.GetType().GetMethod("get_APIWorkItem");
                    oAPIWorkItem = methodWorkItem.Invoke(oWorkItem, new object[] { });
                }

                // The return value is discarded, so this call has no effect on the rule.
                PrireNor.Cache.CCacheManager.OperationCache.PeekState("CURRENT_CREDENTIAL");
                // "Family.Rule" splits into family and name. A name with no dot gets an empty
                // family. More than one dot is rejected. Split never returns an empty array, so
                // the Length == 0 test never matches.
                string[] ruleParts = rule.Split('.');

                if (ruleParts.Length == 0 || ruleParts.Length > 2)
                {
                    throw new InvalidOperationException();
                }

                string sFamily = "";
                string sRule = "";

                if (ruleParts.Length > 1)
                {
                    sFamily = ruleParts[0];
                    sRule = ruleParts[1];
                }
                else
                    sRule = ruleParts[0];

                // Convert parameters to the array list of object
                ArrayList arrParameters = new ArrayList();
                // The work item always comes first, even when it is null, and the caller's
                // parameters follow in order. A null parameters array throws and is wrapped below.
                arrParameters.Add(oAPIWorkItem);

                foreach (var parameter in parameters)
                {
                    arrParameters.Add(parameter);
                }

                return PrireNor.ComponentLibrary.CRuleContext.evalLibraryRule(sFamily, sRule, arrParameters.ToArray());
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception exc)
            {
                // Every other failure is wrapped in a plain Exception
                // whose message holds the rule text.
                throw new Exception("Error processing Rule =" + rule + "; Error: " + exc.Message, exc);
            }
        }

        #endregion
        #region Processing rules

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="rule">Context rule</param>
        /// <param name="parameters">Parameters</param>
        /// <returns>Execution results</returns>
        public static object processRule(IRule rule, object[] parameters, object credential = null)
        {
            if (rule == null)
                return null;

            try
            {
                using (new BATime("Rule")
                        .Define("@RuleID", rule.RuleGuid)
                        .Define("RuleName", rule.Name))
                {
                    // Try process rule
                    return rule.processRule(parameters, credential as ICredential);
                }
            }
            catch (CValidationException excVal)
            {
                // Validation exceptions are reported to the debug tracer, except the "EndOfTracer"
                // marker, and then rethrown unchanged.
                if (InterruptionManager.InDebug && excVal.Message != "EndOfTracer")
                    InterruptionManager.SendException("Exception:\n" + excVal.Message);
                throw;
            }
            catch (Exception exc)
            {

                // Compensation and sub-process exceptions are matched by type name only, and they
                // travel unwrapped so process control flow can see them, even when they arrive as
                // the inner exception.
                if (exc.GetType().Name.Equals("CCompensationException"))
                {
                    throw;
                }
                if (exc.GetType().Name.Equals("CSubProcessException"))
                {
                    throw;
                }

                if (exc.InnerException != null)
                {
                    if (exc.InnerException.GetType().Name.Equals("CCompensationException"))
                    {
                        throw exc.InnerException;
                    }
                    if (exc.InnerException.GetType().Name.Equals("CSubProcessException"))
                    {
                        throw exc.InnerException;
                    }
                }

                // When the debugger client stops a trace, this message text is the signal. It
                // raises a 432 message instead of the generic failure.
                if (exc.Message == "BPM_InterruptionManager_RuleDebbugerEx_Client")
                {
                    InterruptionManager.SendException("Exception: " + exc.Message);
                    throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                        GetMessageErrore432ExceptionClientDRT(rule),
                        exc,
                        rule.Name);
                }

                if (InterruptionManager.InDebug)
                {
                    InterruptionManager.SendException("Exception: " + exc.Message);
                }

                if (exc.GetType().Name.Equals("JScriptRuleException"))
                {
                    var eventLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service;
                    // Script errors are also written to the event log, with the inner message when
                    // there is one.
                    eventLogService.WriteErrorInEventLog("Error in expression: '" + rule.Name + "':" + exc.InnerException?.Message + "\r\n" + exc.Message);
                }

                // The message is the short, generic 433 text so internal error details are not
                // shown to the user. The original exception is still kept as the inner exception.
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedExecution,
                    GetMessageErrore433(rule),
                     exc,
                    rule.Name);
            }
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="rule">Context rule</param>
        /// <returns>Execution results</returns>
        public static object processRule(IRule rule)
        {
            if (rule == null)
                return null;

            try
            {
                return processRule(rule, null);
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // This lookup uses the same resource key as the other wrappers but a shorter
                // fallback format, so which text appears depends on whether the resource exists.
                string messageFormat = Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluating2", "{0} - {1} {2}");
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedEvaluation,
                    string.Format(messageFormat, rule.Name, ex.Message, string.Empty),
                    ex, rule.Name);
            }
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="iRuleId">Rule identifier</param>
        /// <param name="iEntId">Entity identifier</param>
        /// <param name="oKeyValue">Key value of the record to be evaluate</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="bUseAsUpdateRule">if true the rule will be executed as a updater rule</param>
        /// <returns>Execution results</returns>
        public static object processRule(Int32 iRuleId, Int32 iEntId, Object oKeyValue, Object oCredential, Boolean bUseAsUpdateRule)
        {
            try
            {
                IRule rule = CRuleManager.getRule(iRuleId);
                return processRule(rule.RuleContent, iEntId, oKeyValue, oCredential, bUseAsUpdateRule);
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                IRule rule = CRuleManager.getRule(iRuleId);
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedExecution,
                    GetMessageErrore433(rule), 
                    ex,
                    rule.Name);
            }
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="iRuleId">Rule identifier</param>
        /// <param name="iEntId">Entity identifier</param>
        /// <param name="oKeyValue">Key value of the record to be evaluate</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="bUseAsUpdateRule">if true the rule will be executed as a updater rule</param>
        /// <param name="apiWorkItem">API work item object</param>
        /// <returns>Execution results</returns>
        public static object processRule(Guid iRuleId, Int32 iEntId, Object oKeyValue, Object oCredential, Boolean bUseAsUpdateRule, object apiWorkItem)
        {
            try
            {
                IRule rule = CRuleManager.getRule(iRuleId);
                return processRule(rule.RuleContent, iEntId, oKeyValue, oCredential, bUseAsUpdateRule, apiWorkItem);
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                IRule rule = CRuleManager.getRule(iRuleId);
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedExecution,
                    GetMessageErrore433(rule),
                    ex,
                    rule.Name);
            }
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="rule">Rule information</param>
        /// <param name="xpathContext">Current xpathContext</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="bUseAsUpdateRule">if true the rule will be executed as a updater rule</param>
        /// <param name="apiWorkItem">API workitem to be used on evaluation</param>
        /// <returns>Execution results</returns>
        public static object processRule(IRule rule, string xpathContext, Object oCredential, Boolean bUseAsUpdateRule, object apiWorkItem, int idBaseEntity)
        {
            // The one xpath is used as both base and context, so the context entity check changes
            // nothing except that createContext may be called.
            return processRule(rule, xpathContext, xpathContext, oCredential, bUseAsUpdateRule, apiWorkItem, idBaseEntity);
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="rule">Rule Information</param>
        /// <param name="xpathBase">Current base context</param>
        /// <param name="xpathContext">Current xpathContext</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="bUseAsUpdateRule">if true the rule will be executed as a updater rule</param>
        /// <param name="apiWorkItem">API workitem to be used on evaluation</param>
        /// <returns>Execution results</returns>
        public static object processRule(IRule rule, string xpathBase, string xpathContext, Object oCredential, Boolean bUseAsUpdateRule, object apiWorkItem, int idBaseEntity)
        {
            try
            {
                // Setting XpathContext if needed
                if (rule.IdContextEntity == idBaseEntity)
                {
                    xpathContext = xpathBase;

                    // Setting xpath for the used APIWorkItem by the rule
                    if (apiWorkItem != null)
                    {
                        var methodApiWorkItem = apiWorkItem.GetType().GetMethod("createContext");
                        methodApiWorkItem.Invoke(apiWorkItem, new object[] { xpathContext });
                    }
                }

                //Get rule content
                var ruleType = rule.GetType();
                if (isBooleanClassType(ruleType))
                {
                    //Is a new logic
                    //Set the XpathContext
                    var propertyXpathContxt = ruleType.GetProperty(XPATH_CONTEXT_PROPERTY_NAME);
                    propertyXpathContxt.SetValue(rule, xpathContext, null);

                    //Evaluate the rule
                    return rule.evalRule(new object[] { oCredential, apiWorkItem });
                }
                else
                {
                    //Is a legacy logic
                    return processRule(rule.RuleContent, xpathContext, oCredential, bUseAsUpdateRule, apiWorkItem);
                }
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedExecution,
                    GetMessageErrore433(rule), 
                    ex,
                    rule.Name);
            }
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="iRuleId">Rule identifier</param>
        /// <param name="xpathContext">Current Xpath context</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="bUseAsUpdateRule">if true the rule will be executed as a updater rule</param>
        /// <param name="apiWorkItem">API workitem to be used on evaluation</param>
        /// <returns>Execution results</returns>
        public static object processRule(Guid iRuleId, string xpathContext, Object oCredential, Boolean bUseAsUpdateRule, object apiWorkItem, int idBaseEntity)
        {
            return processRule(iRuleId, xpathContext, xpathContext, oCredential, bUseAsUpdateRule, apiWorkItem, idBaseEntity);
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="ruleGuid">Rule identifier</param>
        /// <param name="xpathBase">Current Xpath</param>
        /// <param name="xpathContext">Current Xpath context</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="bUseAsUpdateRule">if true the rule will be executed as a updater rule</param>
        /// <param name="apiWorkItem">API workitem to be used on evaluation</param>
        /// <returns>Execution results</returns>
        public static object processRule(Guid ruleGuid, string xpathBase, string xpathContext, Object oCredential, Boolean bUseAsUpdateRule, object apiWorkItem, int idBaseEntity)
        {
            try
            {
                IRule rule = CRuleManager.getRule(ruleGuid);

                // Setting XpathContext if needed
                if (rule.IdContextEntity == idBaseEntity)
                {
                    xpathContext = xpathBase;

                    // Setting xpath for the used APIWorkItem by the rule
                    if (apiWorkItem != null)
                    {
                        var methodApiWorkItem = apiWorkItem.GetType().GetMethod("createContext");
                        methodApiWorkItem.Invoke(apiWorkItem, new object[] { xpathContext });
                    }
                }

                //Get rule content
                var ruleType = rule.GetType();
                if (isBooleanClassType(ruleType))
                {
                    //Is a new logic
                    //Set the XpathContext
                    var propertyXpathContxt = ruleType.GetProperty(XPATH_CONTEXT_PROPERTY_NAME);
                    propertyXpathContxt.SetValue(rule, xpathContext, null);

                    //Evaluate the rule
                    return rule.evalRule(new object[] { oCredential, apiWorkItem });
                }
                else
                {
                    //Is a legacy logic
                    return processRule(rule.RuleContent, xpathContext, oCredential, bUseAsUpdateRule, apiWorkItem);
                }
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                IRule rule = CRuleManager.getRule(ruleGuid);
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedExecution,
                    GetMessageErrore433(rule),
                    ex,
                    rule.Name);
            }
        }

        /// <summary>
        /// Processes a business rule on user fields
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <param name="FieldInfo">Field information</param>
        /// <param name="FieldResponse">Field response</param>
        /// <param name="scope">Current PAL scope (needed to pre-process the idRef function)</param>
        /// <param name="apiWorkItem">API workitem to be used on evaluation</param>
        /// <param name="xPathBase">Current Xpath</param>
        /// <param name="isScopeAllowed"></param>
        /// <returns>Execution results</returns>
        public static object processRule(string sCode, SUserFieldInfo FieldInfo, CUserFieldResponse FieldResponse,
            IScopeable scope, object apiWorkItem, string xPathBase, bool isScopeAllowed)
        {
            try
            {
                string rule;
                if (isScopeAllowed)
                {
                    // When scope is allowed, placeholders come from the xpath. Otherwise they come
                    // from the field's entity instance and its surrogate key.
                    rule = CRule.replaceExpression(sCode, xPathBase, true, false);
                }
                else
                {
                    rule = CRule.replaceExpression(sCode, FieldInfo.EntityInstance.Id, FieldInfo.EntityInstance.SurrogateKeyValue, true, false);
                }

                // The library function is called by method name, with field info, response and
                // work item as its arguments.
                return processCode(rule, new object[] { FieldInfo, FieldResponse, apiWorkItem }, "processUserFieldCode", true);
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedExecution,
                   " An error was detected in library rules, please verify your configuration and the error log files.",
                    ex);
            }
        }

        /// <summary>
        /// Processess the user fielf rule.
        /// The code must be in JSON format: {\"UserFieldValues\" : {},  \"Parameters\"    : ["Value1", "Value2"]}
        /// The result is a string
        /// </summary>
        /// <param name="sCode">The s code.</param>
        /// <param name="userfieldValues">The user field values.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="apiWorkItem">The API work item.</param>
        /// <param name="xPathBase">The x path base.</param>
        /// <returns></returns>
        /// <exception cref="RuleException"></exception>
        public static object processUserfieldCode(string sCode, string userfieldValues, string parameters, IScopeable scope, object apiWorkItem, string xPathBase)
        {
            try
            {
                // Evaluates the presence of expressions
                string rule = CRule.replaceExpression(sCode, xPathBase, true, false);

                // Forces Execution
                return processCode(rule, new object[] { userfieldValues, parameters, apiWorkItem }, "processUserFieldCode2", true);
            }
            catch (CValidationException ccvex)
            {
                // Rethrowing with "throw ccvex" resets the stack trace, unlike the bare throw used
                // elsewhere.
                throw ccvex;
            }
            catch (Exception ex)
            {
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedExecution,
                   " An error was detected in library rules, please verify your configuration and the error log files.",
                    ex);
            }
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <param name="iEntId">Entity identifier</param>
        /// <param name="oKeyValue">Key value of the record to be evaluate</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="bUseAsUpdateRule">if true the rule will be executed as a updater rule</param>
        /// <returns>Execution results</returns>
        public static object processRule(string sCode, Int32 iEntId, Object oKeyValue, Object oCredential, Boolean bUseAsUpdateRule)
        {
            try
            {
                return processCode(CRule.replaceExpression(sCode, iEntId, oKeyValue, false, bUseAsUpdateRule), new Object[] { oCredential });
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedExecution,
                    " An error was detected in library rules, please verify your configuration and the error log files.", 
                    ex);
            }
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <param name="iEntId">Entity identifier</param>
        /// <param name="oKeyValue">Key value of the record to be evaluate</param>
        /// <param name="oCredential">User credential</param>
        /// <param name="bUseAsUpdateRule">if true the rule will be executed as a updater rule</param>
        /// <param name="apiWorkItem">API workitem to be used on evaluation</param>
        /// <returns>Execution results</returns>
        public static object processRule(string sCode, Int32 iEntId, Object oKeyValue, Object oCredential, Boolean bUseAsUpdateRule, object apiWorkItem)
        {
            try
            {
                // Runs the library function named "processButtonRule", called by name with
                // credential and work item.
                return processCode(CRule.replaceExpression(sCode, iEntId, oKeyValue, false, bUseAsUpdateRule), new Object[] { oCredential, apiWorkItem }, "processButtonRule", true);
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedExecution,
                    " An error was detected in library rules, please verify your configuration and the error log files.",
                    ex);
            }
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <param name="xpathBase"></param>
        /// <param name="oCredential">User credential</param>
        /// <param name="bUseAsUpdateRule">if true the rule will be executed as a updater rule</param>
        /// <param name="apiWorkItem">API workitem to be used on evaluation</param>
        /// <returns>Execution results</returns>
        public static object processRule(string sCode, string xpathBase, Object oCredential, Boolean bUseAsUpdateRule,
            object apiWorkItem)
        {
            try
            {
                return processCode(CRule.replaceExpression(sCode, xpathBase, false, false), new Object[] { oCredential, apiWorkItem }, "processButtonRule", true);
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new RuleException(PrireNor.Defs.BaseApplicationException.ENumberError.eRuleFailedExecution,
                    " An error was detected in library rules, please verify your configuration and the error log files.",
                    ex);
            }
        }

        #endregion

        #region Processing code

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <returns>Execution results</returns>
        public static object processCode(string sCode)
        {
            return CRuleContext.processRule(sCode);
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <param name="parameters">Run method parameters</param>
        /// <returns>Execution results</returns>
        public static object processCode(string sCode, object[] parameters)
        {
            return CRuleContext.processRule(sCode, parameters);
        }

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <param name="parameters">Run method parameters</param>
        /// <param name="sLibraryFunction">Function to execute</param>
        /// <param name="bCallByMethodName">if true the system will search the function by name and not by signature</param>
        /// <returns>Execution results</returns>
        public static object processCode(string sCode, object[] parameters, string sLibraryFunction, bool bCallByMethodName)
        {
            return CRuleContext.processRule(sCode, parameters, sLibraryFunction, bCallByMethodName);
        }
        #endregion

        /// <summary>
        /// Gets the error message for 433 error code (rule process errors)
        /// NOTE: This avoid a security problem (exposing internal error messages)
        /// </summary>
        /// <param name="rule">Rule being processed</param>
        /// <returns></returns>
        private static string GetMessageErrore433(IRule rule)
        {
            // String.Format never returns null, so the ?? fallback is never used.
            return String.Format(Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrEvaluatingShort", "An error was detected in rule {0}, please verify your configuration and the error log files."), rule.Name) ?? "";
        }

        /// <summary>
        /// Gets the error message for 432 error code (stop client DRT)
        /// NOTE: This avoid a security problem (exposing internal error messages)
        /// </summary>
        /// <param name="rule">Rule being processed</param>
        /// <returns></returns>
        private static string GetMessageErrore432ExceptionClientDRT(IRule rule)
        {
            return String.Format(Prirenor.UtilCommon.CResources.GetResourceString("CRuleEngine_ErrDRTStop", " The trace of the rule {0}, has been stoped from the DRT client"), rule.Name) ?? "";
        }
    }
}
