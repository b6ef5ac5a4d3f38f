/*
 * Records a checkpoint on the current scope through ScopeFacade and refuses the request when no
 * scope is loaded.
 */
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.WFES.ExceptionManagement.WFE;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    internal class CreateCheckPointProcessor : ActionHandler
    {
        public CreateCheckPointProcessor()
        {
        }

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            if (requestInfo.RequestContext.CurrentScopeContext.CurrentScope == null)
            {
                // The exception carries a message key rather than text, and the request is
                // rejected before ScopeFacade is called.
                throw new CustomMessageException("render-activity-check-list-validation");
            }

            ScopeFacade.CreateCheckPoint(requestInfo.RequestContext.CurrentScopeContext.CurrentScope);
            return requestInfo;
        }
    }
}
