/*
 * Loads the stored query form for a query-form request and attaches it to the request as
 * StoredQueryForm. Requests of another type, and those whose IdQueryForm is -1, pass through
 * unchanged with no data access.
 */
using Prirenor.DataServices;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.PAL;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    internal class LoadQueryFormMetadataProcessor : ActionHandler
    {
        //Atributes
        private IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            // Traces
            log.LogParameters("LoadQueryFormMetadataProcessor", requestInfo);

            // Cast to query type request info
            QueryFormRequestInfo queryFormrequestInfo = requestInfo as QueryFormRequestInfo;

            // The as-cast gives null for other request types, and this null check turns that case
            // into a pass-through.
            if (queryFormrequestInfo != null && queryFormrequestInfo.IdQueryForm != -1)
            {
                queryFormrequestInfo.StoredQueryForm = DataContext.QueryForms.GetStoredQueryFormById(queryFormrequestInfo.IdQueryForm);
            }

            // Traces
            log.LogReturnValue("LoadQueryFormMetadataProcessor", requestInfo);

            // return result
            return requestInfo;
        }

        /// <summary>
        /// The trace field is static and declared after the method, which is legal; it is
        /// initialised before the first instance is used.
        /// </summary>
        private static RenderTrace log = new RenderTrace(typeof(NewCaseProcessor));
    }
}
