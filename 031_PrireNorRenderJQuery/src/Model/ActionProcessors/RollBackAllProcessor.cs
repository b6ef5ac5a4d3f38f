/*
 * Rolls back all checkpoints of the current scope but leaves scopes of the ContextManager Scope
 * type untouched.
 */
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.PAL;
using System;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    internal class RollBackAllProcessor : ActionHandler
    {
        public RollBackAllProcessor()
        {
        }

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            IScopeable entity = requestInfo.RequestContext.CurrentScopeContext.CurrentScope;

            // If the entity is not for external data
            if (!entity.GetType().ToString().Equals("PrireNor.ContextManager.Scope"))
            {
                // The test compares the exact runtime type name, so a subclass of that type is
                // still rolled back.
                entity.RollBackAllCheckpoints();
            }

            return requestInfo;
        }
    }
}
