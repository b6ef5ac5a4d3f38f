/*
 * Runs the business rule named by the request's FormValidation GUID against the data the form is
 * bound to; when no rule is named, the request passes on unchanged. The rule's base path is the
 * request's XPath context, extended by the relation path for relation requests. Case contexts
 * evaluate the rule through the rule engine, with an API work item built for that path. Entity and
 * start contexts evaluate it through the rule manager against the current scope. Validation and
 * rule exceptions reach the caller as they are; any other failure becomes an ApplicationException
 * naming the rule id.
 */
using System;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Rules;
using PrireNor.Rules.ExceptionManagement;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.BusinessRules;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Authentication;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    internal class FormValidationProcessor : ActionHandler
    {
        private static readonly RenderTrace log = new RenderTrace(typeof(FormValidationProcessor));

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("Execute", requestInfo);
            CCredential credential = requestInfo.Credential;
            if (requestInfo.FormValidation != null)
            {
                // The user id is stored in the operation cache under CUS before the rule runs and
                // is not removed here. A FormValidation value that is not a valid GUID makes new
                // Guid throw FormatException, which the last catch turns into an
                // ApplicationException.
                try
                {
                    // Set operation CUS
                    CCacheManager.OperationCache.Add("CUS", "CUS", credential.iUserId);

                    // Get the validations to process 
                    IRule rule = null;

                    // It is for rule validation
                    rule = CRuleManager.getRule(new Guid(requestInfo.FormValidation));

                    string xPathBase = requestInfo.XPathContext;
                    if (requestInfo is RelationRequestInfo)
                    {
                        // Create the xpath
                        var info = (RelationRequestInfo)requestInfo;
                        // For relation requests the rule runs against the relation itself, so the
                        // same path later serves both createContext and EvalRule.
                        xPathBase = XPathUtil.ConcatXPath(info.XPathContext, info.RelationXpath);
                    }

                    // Check the context
                    CaseScopeContext cse = requestInfo.RequestContext.CurrentScopeContext as CaseScopeContext;
                    if (cse != null)
                    {
                        // The work item's scope is rebuilt from the context's process and work
                        // item before the API work item wraps it.
                        cse.Workitem.Scope = ScopeableFactory.GetScopeable(cse.Process, cse.Workitem);
                        CAPIWorkItem workitem;
                        // For processes whose definition has a plan (IdPlan not empty) and that
                        // have a loaded scope, the API work item is built with a freshly fetched
                        // process instance for the case; otherwise it wraps the work item alone.
                        if (cse.Workitem.Process.ProcessDefinition.IdPlan != Guid.Empty && cse.CurrentScope != null)
                        {
                            var process = CProcessManager.getProcessInstance(credential, cse.CurrentScope.IdCase);
                            workitem = new CAPIWorkItem(cse.Workitem, process);
                        }
                        else
                        {
                            workitem = new CAPIWorkItem(cse.Workitem);
                        }

                        // The context is created at xPathBase before processRule evaluates the
                        // rule against the same path.
                        workitem.createContext(xPathBase);
                        CRuleEngine.processRule(rule, xPathBase, credential, true, workitem, 0);
                    }

                    if (requestInfo.RequestContext.CurrentScopeContext is EntityScopeContext || requestInfo.RequestContext.CurrentScopeContext is StartScopeContext)
                    {
                        var currentScope = requestInfo.RequestContext.CurrentScopeContext.CurrentScope;
                        var ruleManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IRuleManager>.Service;
                        // A rule with no RuleGuid is passed as Guid.Empty by GetValueOrDefault.
                        // The entity id comes from the scope's base entity.
                        ruleManager.EvalRule(rule.RuleGuid.GetValueOrDefault(), currentScope, string.Empty, credential, new InitialScopeAPI(credential, currentScope), currentScope.getBaseEntity(true).getId(), xPathBase);
                    }
                }
                catch (CValidationException)
                {
                    throw;
                }
                catch (RuleException)
                {
                    throw;
                }
                catch
                {
                    throw new ApplicationException("Unable to process validation rule:" + requestInfo.FormValidation);
                }
            }

            return requestInfo;
        }
    }
}
