using PrireNor.Render.JQuery.Model.Request;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Load metadata from guid
    /// 
    /// Input RequestInfo
    /// 		Guid Entity
    /// 
    /// Output RequestInfo: Metadata
    /// 
    /// </summary>
    internal class LoadMetadataProcessor : ActionHandler
    {
        // Atributes
        private IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        private static RenderTrace log = new RenderTrace(typeof(NewCaseProcessor));

        /// <summary>
        /// Process an Action
        /// </summary>
        /// <param name="requestInfo">Request Info</param>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("LoadMetadataProcessor", requestInfo);

            // Only metadata scope contexts get a new scope; any other context passes through
            // unchanged.
            MetadataScopeContext context = requestInfo.RequestContext.CurrentScopeContext as MetadataScopeContext;

            //Create new object scope
            if (context != null) context.CurrentScope = _scopeManager.createMetadataScope(context.GuidEntity);

            log.LogReturnValue("LoadMetadataProcessor",requestInfo);

            // return object
            return requestInfo;
        }
    }
}
