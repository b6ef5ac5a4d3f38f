/*
 * Handles an interface action on the current scope. It builds a RenderProcessor over the current
 * scope, its work item and the caller's credential. It then asks that processor to handle the
 * interface named by the request's GUID, within the request's XPath context and container. The
 * request is hard-cast to InterfaceRequestInfo, so any other request type throws
 * InvalidCastException. Nothing is read back from the processor, and the same request object is
 * returned.
 */
using System;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
	/// <summary>
	/// Process interface: get Metadata
	/// </summary>
	internal class InterfaceProcessor : ActionHandler
	{
        private static RenderTrace log = new RenderTrace(typeof(RuleProcessor));

		/// <summary>
		/// Process an Action
		/// </summary>
		/// <param name="requestInfo">Request Info</param>
		protected override RequestInfo ProcessAction(RequestInfo requestInfo)
		{
            log.LogParameters("Execute", requestInfo);

			// Get current scope
			ScopeContext currentContext = ((RequestInfo)requestInfo).RequestContext.CurrentScopeContext;

			// Cast to interface object
			InterfaceRequestInfo interfaceRequestInfo = (InterfaceRequestInfo)requestInfo;

            var currentScope = currentContext.CurrentScope;
            var workItem = currentContext.Workitem;

            // Render processor
            RenderProcessor renderProcessor = new RenderProcessor((IXPathable)currentScope, workItem, requestInfo.Credential);

            //Process Interface
            renderProcessor.ProcessInterface(interfaceRequestInfo.GuidInterface, interfaceRequestInfo.XPathContext, interfaceRequestInfo.XpathContainer);
            
            log.LogReturnValue("Execute", requestInfo);
				
			return requestInfo;
		}
	}
}
