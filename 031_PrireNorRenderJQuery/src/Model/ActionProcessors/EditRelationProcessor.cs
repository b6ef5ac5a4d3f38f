/*
 * Moves the request's XPath context down into a relation by appending the relation path to it,
 * without reading or changing any entity.
 */
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    internal class EditRelationProcessor : ActionHandler
    {
        private static readonly RenderTrace log = new RenderTrace(typeof(EditRelationProcessor));

        #region IBaseActionProcessor Members

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("Execute", requestInfo);
            // The cast requires a RelationRequestInfo. Handlers that run afterwards see the
            // combined path as their context.
            RelationRequestInfo edit = (RelationRequestInfo)requestInfo;
            string xpathToBeUsed = XPathUtil.ConcatXPath(edit.XPathContext, edit.RelationXpath);
            edit.XPathContext = xpathToBeUsed;
            log.LogReturnValue("Execute", requestInfo);

            return requestInfo;
        }

        #endregion
    }
}
