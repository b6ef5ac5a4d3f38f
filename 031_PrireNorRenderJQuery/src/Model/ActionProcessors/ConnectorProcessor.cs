/*
 * Runs a connector against the current scope and work item of the request's scope context.
 * ProcessAction casts the request to ConnectorRequestInfo and builds a RenderProcessor from the
 * scope, the work item and the caller's credential. It then hands the processor the connector
 * guid, the XPath context, the container XPath and the user's UI culture, and returns the same
 * request.
 */
namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    #region using

    using PrireNor.Authentication;
    using PrireNor.Defs.EntityManager.Entities;
    using PrireNor.PAL;
    using PrireNor.Render.JQuery.Model.processor;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Render.JQuery.Trace;
    using PrireNor.WFES;

    #endregion

    /// <summary>
    ///     Process a connector action
    /// </summary>
    internal class ConnectorProcessor : ActionHandler
    {
        #region Fields

        /// <summary>
        ///     The log.
        /// </summary>
        private static readonly RenderTrace Log = new RenderTrace(typeof(RuleProcessor));

        #endregion

        #region Not Exposed Methods

        /// <summary>
        ///     Process the action for the ws request
        /// </summary>
        /// <param name="requestInfo">
        ///     Request info
        /// </param>
        /// <returns>
        ///     New request info image.
        /// </returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            Log.LogParameters("Execute", requestInfo);

            ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;
            // A direct cast, so a request of any other type throws InvalidCastException before the
            // connector runs.
            ConnectorRequestInfo connectorRequestInfo = (ConnectorRequestInfo)requestInfo;
            IScopeable scopeable = scopeContext.CurrentScope;
            CWorkItem workItem = scopeContext.Workitem;
            // The processor works on the live scope and work item, so anything the connector
            // writes lands in the current scope context.
            RenderProcessor proc = new RenderProcessor(scopeable, workItem, requestInfo.Credential);
            proc.ProcessConnector(
                connectorRequestInfo.GuidConnector,
                connectorRequestInfo.XPathContext,
                connectorRequestInfo.XpathContainer,
                requestInfo.Credential.CurrentUiCulture);

            Log.LogReturnValue("Execute", requestInfo);

            // Return the request info ok.
            return requestInfo;
        }

        #endregion
    }
}
