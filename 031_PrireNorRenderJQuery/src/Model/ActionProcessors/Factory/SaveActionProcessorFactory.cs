using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Web.Interfaces.Plans;

namespace PrireNor.Render.JQuery.Model.ActionProcessors.Factory
{
    /// <summary>
    /// This factory is used for building save action processors,
    /// save actions are requests to save forms without affect
    /// the process in an actual case.
    /// </summary>
    public class SaveActionProcessorFactory : AbstractActionProcessorInstance
    {
        private IWFEFacade _wfeFacade;
        private IHistoryLogFacade _historyLogFacade;

        /// <summary>
        /// Save action Processor Factory constructor
        /// </summary>
        public SaveActionProcessorFactory(IPlanManager planExecutionService, RequestInfo requestInfo, IWFEFacade wfeFacade, IHistoryLogFacade historyLogFacade)
            : base(planExecutionService, requestInfo)
        {
            _wfeFacade = wfeFacade;
            _historyLogFacade = historyLogFacade;
        }

        /// <summary>
        /// Returns a new instance for save action processing, 
        /// the initial action is a update session object
        /// </summary>
        /// <returns>Action processor instance</returns>
        public override IActionHandler Create()
        {
            // A plan opened by id with no context only clears the data context and saves it, with
            // no checkpoint, commit or case save.
            if (IsDecontextualizedPlanByIdCase())
            {
                baseAction = (new UpdateDataContextToEmptyProcessor());
                AddNextAction(baseAction, new SaveDataProcessor());
            }
            else
            {
                // The order is checkpoint, context update, save, commit, then forms cache cleanup.
                baseAction = (new CreateCheckPointProcessor());

                nextAction = AddNextAction(baseAction, new UpdateDataContextProcessor());
                nextAction = AddNextAction(nextAction, new SaveDataProcessor());
                nextAction = AddNextAction(nextAction, new CommitDataProcessor(_historyLogFacade));
                // The forms cache is cleaned after the commit so later renders read the committed
                // data.
                nextAction = AddNextAction(nextAction, new CleanFormsCacheProcessor());

                // The case is saved only when the current scope is a case; other scopes stop after
                // the cache cleanup.
                if (requestInfo.RequestContext.CurrentScopeContext is CaseScopeContext)
                {
                    AddNextAction(nextAction, new SaveCaseProcessor(_wfeFacade));
                }
            }

            return baseAction;
        }
    }
}
