namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using Prirenor.BusinessEntities.Processes;
    using Prirenor.DataServices;
    using Prirenor.DataServices.Entities;
    using Prirenor.DataServices.Processes;
    using PrireNor.PAL;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Render.JQuery.Trace;

    /// <summary>
    /// Process the action for load start process method. 
    /// </summary>
    internal class LoadStartProcessProcessor : ActionHandler
    {
        /// <summary>
        ///     The log.
        /// </summary>
        private static RenderTrace log = new RenderTrace(typeof(LoadStartProcessProcessor));

        /// <summary>
        /// Data access method for process data.
        /// </summary>
        private ProcessesDataFacade processDataFacade;

        /// <summary>
        /// Data access method for entity data.
        /// </summary>
        private EntitiesDataFacade entityDataFacade;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LoadStartProcessProcessor" /> class.
        /// </summary>
        public LoadStartProcessProcessor() : base()
        {
            this.processDataFacade = DataContext.GetCustomDataContext().Processes;
            this.entityDataFacade = DataContext.GetCustomDataContext().Entities;
        }

        /// <summary>
        ///     Process the action for this current request info
        ///     Load the start form data for the given scope context.
        /// </summary>
        /// <param name="requestInfo">Request info</param>
        /// <returns>New request info image</returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("LoadStartProcessProcessor", new object[] { requestInfo });
            StartScopeContext startScopeContext = requestInfo.RequestContext.CurrentScopeContext as StartScopeContext;
            LoadStartFormRequestInfo loadStart = (LoadStartFormRequestInfo)requestInfo;
            
            // An explicitly requested form is kept; otherwise the start task of the active
            // workflow decides it.
            if (requestInfo.IdFormRequested == null)
            {
                Task task = this.processDataFacade.GetStartTaskFromActiveWorkflow(loadStart.IdProcess);
                // A task whose OfflineAsOnline is set opens its regular form instead of its start
                // form.
                requestInfo.IdFormRequested = task.OfflineAsOnline ? task.IdForm.ToString(): task.IdStartForm.ToString();
                loadStart.GuidTask = task.Guid;
            }
           
            // The "as" cast gives null for a non-start context, and this assignment then throws.
            startScopeContext.IdProcess = loadStart.IdProcess;
            // An entity guid already set is kept; the process's application entity is only looked
            // up when the guid is empty.
            if(startScopeContext.GuidEntity == System.Guid.Empty)
            {
                startScopeContext.GuidEntity = this.entityDataFacade.GetApplicationEntityFromWfClass(loadStart.IdProcess).Guid;
            }
            
            log.LogReturnValue("LoadStartProcessProcessor", requestInfo);
            
            // Return the request info ok
            return requestInfo;
        }
    }
}
