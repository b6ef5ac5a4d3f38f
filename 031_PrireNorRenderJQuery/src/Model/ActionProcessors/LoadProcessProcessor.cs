/*
 * Fills in two defaults for a process-based offline form request before later handlers use it.
 * When no form id was requested, it takes the form of the start task in the process's active
 * workflow. When the metadata context has no entity GUID, it takes the GUID of the entity linked
 * to the process's workflow class. Both lookups go through data facades that the constructor takes
 * from the custom data context.
 */
using System;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using Prirenor.DataServices.Entities;
using Prirenor.DataServices.Processes;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Load metadata from guid
    /// 
    /// Input RequestInfo
    /// 		Guid Process
    /// 
    /// Output RequestInfo: Metadata
    /// 
    /// </summary>
    internal class LoadProcessProcessor : ActionHandler
    {
        private ProcessesDataFacade processDataFacade;
        private EntitiesDataFacade entityDataFacade;

        private static RenderTrace log = new RenderTrace(typeof(NewCaseProcessor));

        public LoadProcessProcessor()
        {
            processDataFacade = DataContext.GetCustomDataContext().Processes;
            entityDataFacade = DataContext.GetCustomDataContext().Entities;
        }
        
        /// <summary>
        /// Process an Action
        /// </summary>
        /// <param name="requestInfo">Request Info</param>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("LoadProcessProcessor", requestInfo);

            var context = requestInfo.RequestContext.CurrentScopeContext as MetadataScopeContext;
            // The hard cast means only LoadOfflineFormRequestInfo requests are accepted; any other
            // request type throws InvalidCastException here.
            var offlineRequest = (LoadOfflineFormRequestInfo)requestInfo;
            
            // An id already set by the caller is kept. Only a null id triggers the start-task
            // lookup, so an empty string is left as it is.
            if (requestInfo.IdFormRequested == null)
            {
                Task startTask = processDataFacade.GetStartTaskFromActiveWorkflow(offlineRequest.IdProcess);
                requestInfo.IdFormRequested = startTask.IdForm.ToString();
            }

            // Guid.Empty marks an unset entity; any other GUID already on the context is kept.
            if(context.GuidEntity == Guid.Empty)
            {
                context.GuidEntity = entityDataFacade.GetEntityFromWfClass(offlineRequest.IdProcess).Guid;
            }

            log.LogReturnValue("LoadProcessProcessor",requestInfo);

            // return object
            return requestInfo;
        }
    }
}
