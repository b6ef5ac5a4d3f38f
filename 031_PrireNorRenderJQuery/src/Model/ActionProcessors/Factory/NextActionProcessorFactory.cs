using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Web.Interfaces.Plans;

namespace PrireNor.Render.JQuery.Model.ActionProcessors.Factory
{
    /// <summary>
    /// This factory is used for building next action processors,
    /// next actions are requests for next, refresh and for
    /// cancel a work item.
    /// </summary>
    public class NextActionProcessorFactory : AbstractActionProcessorInstance
    {
        private IWFEFacade _wfeFacade;
        private IHistoryLogFacade _historyLogFacade;

        /// <summary>
        /// Constructor for next action processor factory
        /// </summary>
        /// <param name="planManager">Plan manager</param>
        /// <param name="requestInfo">Request parameters</param>
        /// <param name="wfeFacade">wfe facade for perform a case</param>
        public NextActionProcessorFactory(IPlanManager planManager, RequestInfo requestInfo, IWFEFacade wfeFacade, IHistoryLogFacade historyLogFacade)
            : base(planManager, requestInfo)
        {
            _wfeFacade = wfeFacade;
            _historyLogFacade = historyLogFacade;
        }

        /// <summary>
        /// Returns a new instance for next action processing
        /// </summary>
        /// <returns>Action processor instance</returns>
        public override IActionHandler Create()
        {
            // A plan opened by id with no context starts from an empty data context, skips
            // checkpoint, commit, validation and notification, and still performs the case after
            // saving.
            if (IsDecontextualizedPlanByIdCase())
            {
                baseAction = (new UpdateDataContextToEmptyProcessor());
                nextAction = AddNextAction(baseAction, new SaveDataProcessor());

                // The case is performed last so it runs only after the save step in this chain.
                AddNextAction(nextAction, new PerformCaseProcessor(_wfeFacade, planExecutionService));
            }
            else
            {
                // The checkpoint is created first, before the data context is updated, saved and
                // committed.
                baseAction = (new CreateCheckPointProcessor());

                nextAction = AddNextAction(baseAction, new UpdateDataContextProcessor());
                nextAction = AddNextAction(nextAction, new SaveDataProcessor());
                nextAction = AddNextAction(nextAction, new CommitDataProcessor(_historyLogFacade));
                // Server validation runs after the commit, using the validations and XPath context
                // taken from the request.
                nextAction = AddNextAction(nextAction, new ServerValidationProcessor(requestInfo.ServerValidations, requestInfo.XPathContext));
                // Next (post commit) actions 
                nextAction = AddNextAction(nextAction, new MobileNotificationProcessor());
                // Performing the case is the final link, after commit, validation and mobile
                // notification.
                AddNextAction(nextAction, new PerformCaseProcessor(_wfeFacade, planExecutionService));
            }
            // The head of the chain is returned; every later processor is reached only through
            // AddNextAction links.
            return baseAction;
        }
    }
}
