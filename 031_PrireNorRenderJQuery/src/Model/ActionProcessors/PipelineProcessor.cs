/*
 * Runs the pipeline named by a PipelineRequestInfo's GUID. A new RenderProcessor is built over the
 * request's current scope, its work item and the request credential, and the pipeline runs through
 * it. The request is returned as received, so any effects land in the scope rather than in the
 * returned object.
 */
using Prirenor.DA.Defs;
using PrireNor.EntityManager;
using PrireNor.Defs;
using PrireNor.Defs.Metadata;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Controls;
using Prirenor.Trace;
using PrireNor.Util;
using PrireNor.WFES;
using PrireNor.WFES.Query;
using PrireNor.Authentication;
using static Prirenor.DataServices.DataContext;

using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Execute pipelines action over a case or entity
    /// </summary>
    class PipelineProcessor : ActionHandler
    {

        private static RenderTrace log = new RenderTrace(typeof(RuleProcessor));

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("Execute", requestInfo);

            ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;
            // The cast requires the request to be a PipelineRequestInfo; any other RequestInfo
            // throws InvalidCastException here.
            PipelineRequestInfo pipelineRequestInfo = (PipelineRequestInfo)requestInfo;

            IScopeable currentScope = scopeContext.CurrentScope;
            CWorkItem workItem = scopeContext.Workitem;

            RenderProcessor processor = new RenderProcessor(currentScope, workItem, requestInfo.Credential);
            processor.ProcessPipeline(pipelineRequestInfo.GuidPipeline);

            log.LogReturnValue("Execute", requestInfo);
            return requestInfo;
        }
    }
}
