/*
 * Handler that only traces the request on entry and exit and returns it unchanged, performing no
 * processing of its own.
 */
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.WFES;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    public class ProcessPropertyTemplateProcessor : ActionHandler
    {
        private static RenderTrace log = new RenderTrace(typeof(ProcessPropertyTemplateProcessor));

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            // Both trace calls receive the same request object, since nothing runs between them.
            log.LogParameters("ProcessPropertyTemplateProcessor", requestInfo);
            log.LogReturnValue("ProcessPropertyTemplateProcessor", requestInfo);
            return requestInfo;
        }
    }
}
