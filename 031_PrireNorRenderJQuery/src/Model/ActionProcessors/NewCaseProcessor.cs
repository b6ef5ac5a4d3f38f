/*
 * Creates a new case for the workflow class on the request and stores it as the process of the
 * current case scope context.
 */
using PrireNor.PAL;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.WFES;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    internal class NewCaseProcessor : ActionHandler
    {
        private static readonly RenderTrace log = new RenderTrace(typeof(NewCaseProcessor));

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("NewCase", requestInfo);
            ProcessRequestInfo request = (ProcessRequestInfo)requestInfo;
            // Uses the WFEFacade singleton instance. IdWfClass must have a value, or .Value throws
            // InvalidOperationException. The context must be a CaseScopeContext, and its current
            // scope is not set here.
            CProcess caseInstance = WFEFacade.GetInstance().NewCase(request.Credential, request.IdWfClass.Value);
            ((CaseScopeContext)requestInfo.RequestContext.CurrentScopeContext).Process = caseInstance;
            log.LogReturnValue("NewCase", caseInstance);

            return requestInfo;
        }
    }
}
