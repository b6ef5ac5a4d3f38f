/*
 * Saves the case behind the current work item. It reloads the process and the work item named by
 * the case scope context and attaches a freshly built scope to the work item. It then saves
 * through ScopeFacade, stores the returned process on the context and finally persists the scope.
 */
using PrireNor.PAL;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine.PlanBoard;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Processor to save case
    /// </summary>
    internal class SaveCaseProcessor : ActionHandler
    {
        /// <summary>
        /// The wfe facade
        /// </summary>
        private IWFEFacade _wfeFacade;

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveCaseProcessor"/> class.
        /// </summary>
        /// <param name="wfeFacade">The wfe facade.</param>
        internal SaveCaseProcessor(IWFEFacade wfeFacade)
        {
            _wfeFacade = wfeFacade;
        }

        #region IBaseActionProcessor Members

        /// <summary>
        /// Process the source entity
        /// </summary>
        /// <param name="requestInfo">Data for request</param>
        /// <returns>Request with the process information</returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            // Load contextual stuff
            CaseScopeContext caseContext = requestInfo.RequestContext.CurrentScopeContext as CaseScopeContext;
            // The process is fetched again by the context's process id rather than reused from the
            // context. A missing IdWorkItem is passed to GetWorkItem as 0.
            CProcess caseInstance = CProcessManager.getProcessInstance(requestInfo.Credential, caseContext.Process.Id);
            CWorkItem workitem = _wfeFacade.GetWorkItem(requestInfo.Credential, caseInstance.Id, caseContext.IdWorkItem.GetValueOrDefault());

            // Set the current scope
            IScopeable scopeEntity = ScopeableFactory.GetScopeable(caseInstance, workitem);
            // The scope is attached to the work item before SaveCase receives it. Persist runs
            // only after SaveCase returns, so a save that throws leaves the scope unpersisted.
            workitem.Scope = scopeEntity;

            CProcess process = ScopeFacade.SaveCase(workitem, _wfeFacade);
            caseContext.Process = process;
            scopeEntity.Persist();

            return requestInfo;
        }

        #endregion IBaseActionProcessor Members
    }
}
