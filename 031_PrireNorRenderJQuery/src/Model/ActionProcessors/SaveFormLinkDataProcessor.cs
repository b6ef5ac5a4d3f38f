/*
 * For a SAVEFORMLINKRELATION action in a case or entity scope, commits the current scope's data.
 * Other actions and scope types pass through untouched.
 */
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
	class SaveFormLinkDataProcessor : ActionHandler
	{
		private static RenderTrace log = new RenderTrace(typeof(SaveFormLinkDataProcessor));

		internal SaveFormLinkDataProcessor()
		{
		}

		protected override RequestInfo ProcessAction(RequestInfo requestInfo)
		{
			log.LogParameters("ProcessAction", requestInfo);

			ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;

			// The data context is checked before the action and scope tests, so a request without
			// one throws even when nothing would be committed.
			if (scopeContext.DataContext == null)
			{
				throw new System.ArgumentNullException("Data Context");
			}
			if (scopeContext is CaseScopeContext || scopeContext is EntityScopeContext)
			{
				if (requestInfo.Action == Actions.SAVEFORMLINKRELATION)
				{
					scopeContext.CurrentScope.commitData();
				}
			}
			return requestInfo;
		}
	}
}
