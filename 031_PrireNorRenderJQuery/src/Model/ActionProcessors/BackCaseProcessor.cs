namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using PrireNor.Authentication;
    using PrireNor.Defs.EntityManager.Entities;
    using PrireNor.PAL;
    using PrireNor.Render.JQuery.Facade;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.WFES;
    using PrireNor.WFES.ProcessEngine.Entities;
    using PrireNor.PAL.Util;

    /// <summary>
    /// Moves a case back in the process engine scenario.
    /// </summary>
    internal class BackCaseProcessor : ActionHandler
    {
        /// <summary>
        /// The wfe facade.
        /// </summary>
        private IWFEFacade _wfeFacade;

        /// <summary>
        /// Initializes a new instance of the <see cref="BackCaseProcessor"/> class.
        /// </summary>
        /// <param name="wfeFacade">
        /// The wfe facade.
        /// </param>
        internal BackCaseProcessor(IWFEFacade wfeFacade)
        {
            this._wfeFacade = wfeFacade;
        }

        /// <summary>
        /// Process the action for this current request info.
        /// Moves back the case of the work item in the scope context.
        /// </summary>
        /// <param name="requestInfo">
        /// Request info
        /// </param>
        /// <returns>
        /// New request info image
        /// </returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            // The "as" cast gives null for any other scope context, and the next line then throws,
            // so this processor must only run on a case scope.
            var startScopeContext = requestInfo.RequestContext.CurrentScopeContext as CaseScopeContext;

            // The process returned by the engine replaces the one in the context, so later steps
            // see the case after it has been moved back.
            startScopeContext.Process = ScopeFacade.BackCase(startScopeContext.Workitem,_wfeFacade);

            return requestInfo;
        }
    }
}
