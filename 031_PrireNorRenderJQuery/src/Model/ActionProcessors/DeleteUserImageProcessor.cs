/*
 * Removes an image from the data at the XPath built by joining the request's context XPath and
 * relation XPath. In a case scope the image is removed from the work item's scope instead of the
 * scope context's current scope. An ArgumentException whose message is exactly "The path leads to
 * a null value" is swallowed, so deleting an image that is not there still returns the request.
 * Any other ArgumentException propagates.
 */
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using System;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    class DeleteUserImageProcessor : ActionHandler
    {
        private static RenderTrace log = new RenderTrace(typeof(DeleteUserImageProcessor));

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("Execute", requestInfo);

            // The cast throws InvalidCastException if this handler receives a request that is not
            // an ImageRequestInfo.
            ImageRequestInfo imageRequestInfo = (ImageRequestInfo)requestInfo;
			ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;

            string xpathImage = XPathUtil.ConcatXPath(imageRequestInfo.XPathContext, imageRequestInfo.RelationXpath);

            IScopeable currentScope = scopeContext.CurrentScope;
            if (imageRequestInfo.RequestContext.CurrentScopeContext is CaseScopeContext)
            {
                CaseScopeContext caseScopeContext = (CaseScopeContext)imageRequestInfo.RequestContext.CurrentScopeContext;
                currentScope = caseScopeContext.Workitem.Scope;
            }

            try
            {
                currentScope.RemoveImage(xpathImage, true);
            }
            catch (ArgumentException argumentException)
            {
                if (argumentException.Message != "The path leads to a null value")
                {
                    throw argumentException;
                }
            }

            log.LogReturnValue("Execute", requestInfo);
            return requestInfo;
        }
    }
}
