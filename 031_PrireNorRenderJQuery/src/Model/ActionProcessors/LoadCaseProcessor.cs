/*
 * Loads the case whose id is held in the current case scope context and makes it that context's
 * process and current scope. The credential and workflow facade used for loading come from the
 * constructor, not from the request.
 */
using PrireNor.PAL;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using PrireNor.WFES;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Processor for load-case
    /// </summary>
    internal class LoadCaseProcessor : ActionHandler
    {
        private static readonly RenderTrace log = new RenderTrace(typeof(LoadCaseProcessor));
        private PrireNor.Render.JQuery.Facade.IWFEFacade _wfeFacade;
        private CCredential _credential;

        public LoadCaseProcessor(IWFEFacade wfeFacade, CCredential credential)
        {
            _wfeFacade = wfeFacade;
            _credential = credential;
        }
        #region IBaseActionProcessor Members

        /// <summary>
        /// Process the source entity
        /// </summary>
        /// <param name="requestInfo">Data for request</param>
        /// <returns>Request with the process information</returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("ProcessAction", requestInfo);
            // The hard cast throws InvalidCastException for any context type other than
            // CaseScopeContext.
            CaseScopeContext caseContext = (CaseScopeContext)requestInfo.RequestContext.CurrentScopeContext;
            if (!caseContext.IdCase.HasValue)
            {
                // A missing case id is handled as an expired session rather than as a bad
                // argument.
                ViewUtil.ThrowSessionExpiredException();
            }

            // Load the data
            CProcess caseInstance = ScopeFacade.LoadCase(caseContext.IdCase.Value, _wfeFacade, _credential);
            caseContext.Process = caseInstance;
            // The scope is built from the case alone, without a work item, and replaces any scope
            // the context held. The process is stored first so both refer to the same loaded
            // instance.
            caseContext.CurrentScope = ScopeableFactory.GetScopeable(caseInstance);

            log.LogReturnValue("ProcessAction", requestInfo);

            return requestInfo;
        }

        #endregion IBaseActionProcessor Members
    }
}
