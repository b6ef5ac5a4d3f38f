/*
 * Runs a SAP connector against the current scope and work item. ProcessAction casts the request to
 * SapRequestInfo and builds a RenderProcessor from the scope, the work item and the credential. It
 * passes the SAP guid, the XPath context and the container XPath, and returns the same request.
 */
namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using PrireNor.Authentication;
    using PrireNor.Defs.EntityManager.Entities;
    using PrireNor.PAL;
    using PrireNor.Render.JQuery.Model.processor;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Render.JQuery.Trace;
    using PrireNor.WFES;

    internal class SapProcessor : ActionHandler
    {
        #region Fields

        /// <summary>
        /// The log.
        /// </summary>
        private static readonly RenderTrace Log = new RenderTrace(typeof(RuleProcessor));

        #endregion

        #region Not Exposed Methods

        /// <summary>
        /// Process the action for the ws request
        /// </summary>
        /// <param name="requestInfo">Request info</param>
        /// <returns>New request info image.</returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            Log.LogParameters("Execute", requestInfo);

            ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;
            // A direct cast, so any other request type throws InvalidCastException.
            SapRequestInfo sapRequestInfo = (SapRequestInfo)requestInfo;
            IScopeable scopeable = scopeContext.CurrentScope;
            CWorkItem workItem = scopeContext.Workitem;
            RenderProcessor proc = new RenderProcessor(scopeable, workItem, requestInfo.Credential);
            // Unlike the connector processor, no UI culture is passed for a SAP call.
            proc.ProcessSapConnector(sapRequestInfo.GuidSap, sapRequestInfo.XPathContext, sapRequestInfo.XpathContainer);

            Log.LogReturnValue("Execute", requestInfo);

            // Return the request info ok.
            return requestInfo;
        }

        #endregion
    }
}
