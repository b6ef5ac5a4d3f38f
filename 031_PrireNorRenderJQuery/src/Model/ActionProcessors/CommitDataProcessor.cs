/*
 * Commits the current scope's data through ScopeFacade, passing the injected history log facade.
 * For SAVEUSER and SAVEUSERPREFERENCES actions it also reports the saved user's id back on the
 * request.
 */
using System;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    internal class CommitDataProcessor : ActionHandler
    {
        private IHistoryLogFacade _historyLogFacade;

        internal CommitDataProcessor(IHistoryLogFacade historyLogFacade)
        {
            _historyLogFacade = historyLogFacade;
        }

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            IScopeable currentScope = requestInfo.RequestContext.CurrentScopeContext.CurrentScope;
            long surrogateKey = 0;
            if (requestInfo.Action == Actions.SAVEUSER || requestInfo.Action == Actions.SAVEUSERPREFERENCES)
            {
                // The id is read before CommitData runs and copied to the request only once the
                // commit returns, so a commit that throws leaves UserSurrogateKeyValue unset.
                surrogateKey = currentScope.getBaseEntity(true).getId();
            }

            ScopeFacade.CommitData(currentScope, _historyLogFacade);
            if (requestInfo.Action == Actions.SAVEUSER || requestInfo.Action == Actions.SAVEUSERPREFERENCES)
            {
                // Convert.ToInt32 throws OverflowException for ids above Int32.MaxValue, such as
                // 3000000000.
                requestInfo.UserSurrogateKeyValue = Convert.ToInt32(surrogateKey);
            }

            return requestInfo;
        }
    }
}
