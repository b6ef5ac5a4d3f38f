/*
 * Loads the entity for the request by delegating to ScopeFacade.LoadEntity, logging the request
 * before and after.
 */
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    internal class LoadEntityProcessor : ActionHandler
    {
        private static readonly RenderTrace log = new RenderTrace(typeof(NewCaseProcessor));

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("LoadEntityProcessor", requestInfo);
            // The request returned by ScopeFacade replaces the one passed in, and that instance is
            // what goes on to later handlers.
            requestInfo = ScopeFacade.LoadEntity(requestInfo);
            log.LogReturnValue("LoadEntityProcessor", requestInfo);

            return requestInfo;
        }
    }
}
