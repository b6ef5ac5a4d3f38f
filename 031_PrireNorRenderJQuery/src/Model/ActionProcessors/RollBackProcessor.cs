/*
 * Rolls back the current scope through its RollBack method and rejects the request when no scope
 * is loaded.
 */
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.PAL;
using System;
using PrireNor.EntityManager.Entities;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{    
    internal class RollBackProcessor : ActionHandler
    {
        public RollBackProcessor()
        {
        }

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            IScopeable entity = requestInfo.RequestContext.CurrentScopeContext.CurrentScope;

            if (entity == null)
            {
                // A null scope stops the request before any rollback is attempted.
                throw new ArgumentNullException("Invalid Scope");
            }

            entity.RollBack();

            return requestInfo;
        }
    }
}
