/*
 * Base class for factories that build a chain of action handlers for one request. The constructor
 * stores the plan manager and the request, then reads the case id from a case scope context, so
 * subclasses can call IsDecontextualizedPlanByIdCase inside Create. Create links handlers with
 * AddNextAction and returns the head of the chain. AddNextAction casts its first argument to
 * ActionHandler, so every handler it links from must derive from that class.
 */
using System;

namespace PrireNor.Render.JQuery.Model.ActionProcessors.Factory
{
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Web.Interfaces.Plans;

    /// <summary>
    /// Description for AbstractActionProcessorInstance.
    /// </summary>
    public abstract class AbstractActionProcessorInstance
    {
        protected Request.RequestInfo requestInfo;
        protected IPlanManager planExecutionService;
        /// <summary>
        /// baseAction holds the head that Create returns, and nextAction holds the tail that the
        /// next step is linked to.
        /// </summary>
        protected IActionHandler baseAction, nextAction;
        /// <summary>
        /// This stays null when the current scope context is not a case scope, and
        /// IsDecontextualizedPlanByIdCase then returns false without asking the plan manager.
        /// </summary>
        protected Nullable<int> idCase;
        /// <summary>
        /// Create actions
        /// </summary>
        /// <returns></returns>
        public abstract IActionHandler Create();
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="planExecutionService"></param>
        /// <param name="requestInfo"></param>
        protected AbstractActionProcessorInstance(IPlanManager planExecutionService, Request.RequestInfo requestInfo)
        {
            this.requestInfo = requestInfo;
            this.planExecutionService = planExecutionService;
            LoadIdCase();
        }

        private void LoadIdCase()
        {
            CaseScopeContext context = requestInfo.RequestContext.CurrentScopeContext as CaseScopeContext;
            if (context != null)
            {
                idCase = context.IdCase;
                if (!idCase.HasValue)
                {
                    // A case scope context with no case id stops construction, so no factory
                    // exists for it.
                    throw new System.ApplicationException("Invalid Case ID");
                }
            }
        }

        /// <summary>
        /// Checks if the case are decontextualized
        /// </summary>
        /// <returns></returns>
        protected bool IsDecontextualizedPlanByIdCase()
        {
            return idCase.HasValue && this.planExecutionService.IsDecontextualizedPlanByIdCase(idCase.Value);
        }
        /// <summary>
        /// Add a new processor action
        /// </summary>
        /// <param name="action"></param>
        /// <param name="nextAction"></param>
        /// <returns></returns>
        protected IActionHandler AddNextAction(IActionHandler action, IActionHandler nextAction)
        {
            ((ActionHandler)action).NextAction = nextAction;
            // The appended handler is returned so the caller can store it in nextAction and link
            // the following step to it.
            return nextAction;
        }
    }
}
