/*
 * Invokes the cloud connector identified by a SapCloudRequestInfo's GUID. The call goes through a
 * RenderProcessor built over the request's current scope, work item and credential. The request's
 * context XPath and container XPath are forwarded with the GUID. The request object itself is
 * returned as received, so effects appear only in the scope.
 */
using Prirenor.DA.Defs;
using PrireNor.EntityManager;
using PrireNor.Defs;
using PrireNor.Defs.Metadata;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Controls;
using Prirenor.Trace;
using PrireNor.Util;
using PrireNor.WFES;
using PrireNor.WFES.Query;
using PrireNor.Authentication;
using static Prirenor.DataServices.DataContext;

using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Execute the call to the cloud connector.
    /// </summary>
    class SapCloudProcessor : ActionHandler
    {
        #region Fields

        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly RenderTrace Log = new RenderTrace(typeof(RuleProcessor));

        #endregion

        #region Methods

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            Log.LogParameters("Execute", requestInfo);

            ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;
            // Requires a SapCloudRequestInfo; any other RequestInfo makes this cast throw
            // InvalidCastException.
            SapCloudRequestInfo sapCloudRequestInfo = (SapCloudRequestInfo)requestInfo;

            IScopeable currentScope = scopeContext.CurrentScope;
            CWorkItem workItem = scopeContext.Workitem;

            RenderProcessor processor = new RenderProcessor(currentScope, workItem, requestInfo.Credential);

            // Arguments are passed positionally: the connector GUID first, then the context XPath,
            // then the container XPath.
            processor.ProcessSapCloudConnector(
                sapCloudRequestInfo.GuidSap,
                sapCloudRequestInfo.XPathContext,
                sapCloudRequestInfo.XpathContainer);

            Log.LogReturnValue("Execute", requestInfo);
            return requestInfo;
        }

        #endregion
    }
}
