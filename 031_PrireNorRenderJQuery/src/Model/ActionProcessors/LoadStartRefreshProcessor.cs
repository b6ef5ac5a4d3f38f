namespace PrireNor.Render.JQuery.Model.ActionProcessors {
    using Prirenor.DataServices;
    using Prirenor.DataServices.Processes;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Render.JQuery.Trace;

    /// <summary>
    /// Process the action for load start process method. 
    /// </summary>
    internal class LoadStartRefreshProcessor : ActionHandler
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
        ///     Initializes a new instance of the <see cref="LoadStartRefreshProcessor" /> class.
        /// </summary>
        public LoadStartRefreshProcessor() : base()
        {
            this.processDataFacade = DataContext.GetCustomDataContext().Processes;
        }
        /// <summary>
        ///     Process the action for this current request info
        ///     Load the start form for the given scope context.
        /// </summary>
        /// <param name="requestInfo">Request info</param>
        /// <returns>New request info image</returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("LoadStartRefreshProcessor", new object[] { requestInfo });
            StartScopeContext startScopeContext = requestInfo.RequestContext.CurrentScopeContext as StartScopeContext;
            RefreshControlRequestInfo controlRequestInfo = (RefreshControlRequestInfo)requestInfo;

            // Unlike the load step, this always uses the start form and ignores OfflineAsOnline.
            if (requestInfo.IdFormRequested == null)
            {
                // Depends on IdProcess being set on the start scope context by an earlier load
                // step.
                var task = this.processDataFacade.GetStartTaskFromActiveWorkflow(startScopeContext.IdProcess);
                requestInfo.IdFormRequested = task.IdStartForm.ToString();
                controlRequestInfo.GuidTask = task.Guid;
            }
            
            log.LogReturnValue("LoadStartRefreshProcessor", requestInfo);
            // Return the request info ok
            return requestInfo;
        }
    }
}
