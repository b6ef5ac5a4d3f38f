/*
 * Removes a relation from the current scope. The relation xpath from the RelationRequestInfo is
 * joined to its xpath context, and removeRelation is called on the work item's scope in a case
 * context, or on the context's current scope otherwise.
 */
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
	/// <summary>
	/// Action handler for Remove Action
	/// </summary>
	internal class RemoveRelationProcessor : ActionHandler
	{
		// Trace log
		static RenderTrace log = new RenderTrace(typeof(RemoveRelationProcessor));

		protected override RequestInfo ProcessAction(RequestInfo requestInfo)
		{
			log.LogParameters("Execute", requestInfo);

			// The request must be a RelationRequestInfo; the cast throws for any other request
			// type.
			RelationRequestInfo relationInfo = (RelationRequestInfo)requestInfo;

			// Remove the relation (for this operation we need the containerXPath)
			string xpath = XPathUtil.ConcatXPath(relationInfo.XPathContext, relationInfo.RelationXpath);

            IScopeable scope;
            if (relationInfo.RequestContext.CurrentScopeContext is CaseScopeContext) {
                scope = ((CaseScopeContext)relationInfo.RequestContext.CurrentScopeContext).Workitem.Scope;
            }
            else
            {
                scope = relationInfo.RequestContext.CurrentScopeContext.CurrentScope;
            }
            scope.removeRelation(xpath, true);

			log.LogReturnValue("Execute", requestInfo);
			return requestInfo;
		}
	}
}
