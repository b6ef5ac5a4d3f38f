/*
 * Runs one rule as a link in the handler chain. It builds a render processor over the current
 * scope and workitem, then asks it to process the rule named by the request's rule guid, XPath
 * context and container. With a workitem, the rule runs inside that workitem process's workflow
 * transaction; otherwise it runs directly. The incoming request is returned so the chain can
 * continue.
 */
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.WFES;


namespace PrireNor.Render.JQuery.Model.ActionProcessors {
    internal class RuleProcessor : ActionHandler {
        /// <summary>
        /// Trace class
        /// </summary>
        static RenderTrace log = new RenderTrace(typeof(RuleProcessor));

        /// <summary>
        /// Render action
        /// </summary>
        /// <param name="requestInfo">Request information</param>
        /// <returns></returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo) {
            CWorkflowManager wfManager = CWorkflowManager.WfManager;
            log.LogParameters("Execute", requestInfo);
            ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;
            // The cast throws if this handler receives any request other than a rule request.
            RuleRequestInfo request = (RuleRequestInfo)requestInfo;

            CWorkItem workItem = scopeContext.Workitem;
            IScopeable currentScope = scopeContext.CurrentScope;
            // The current scope must also be IXPathable, or this cast throws.
            Model.processor.RenderProcessor renderProcessor = new PrireNor.Render.JQuery.Model.processor.RenderProcessor((IXPathable)currentScope, workItem, requestInfo.Credential);

            // Execute rule
            if (workItem != null) {
                // The rule's result is not kept.
                wfManager.IntegrateIntoWFETransaction<object>(workItem.Process, () => {
                    return renderProcessor.ProcessRule(request.GuidRule, request.XPathContext, request.XpathContainer);
                });
            }
            else {
                renderProcessor.ProcessRule(request.GuidRule, request.XPathContext, request.XpathContainer);
            }

            log.LogReturnValue("Execute", requestInfo);
            return requestInfo;

        }

    }
}
