using PrireNor.Web.Interfaces.Plans;

namespace PrireNor.Render.JQuery.Model.ActionProcessors.Factory
{
    /// <summary>
    /// Class for create actions for NextWithoutValidationsAction
    /// </summary>
    internal class NextWithoutValidationsActionProcessorFactory : AbstractActionProcessorInstance
    {
        private Facade.IWFEFacade _wfeFacade;
        private Facade.IHistoryLogFacade _historyLogFacade;

        public NextWithoutValidationsActionProcessorFactory(IPlanManager planManager, Request.RequestInfo requestInfo, Facade.IWFEFacade wfeFacade, Facade.IHistoryLogFacade historyLogFacade)
            : base(planManager, requestInfo)
        {
            _wfeFacade = wfeFacade;
            _historyLogFacade = historyLogFacade;
        }

        /// <summary>
        /// Create actions for NextWithoutValidations action
        /// </summary>
        /// <returns></returns>
        public override IActionHandler Create()
        {
            // Create checkpoint
            this.baseAction = new CreateCheckPointProcessor();

            //1. Update the current ex/entity context to the current ex/entity scope
            this.nextAction = this.AddNextAction(this.baseAction, new UpdateDataContextProcessor());

            //2. Saves the data in the current scope
            this.nextAction = this.AddNextAction(this.nextAction, new SaveDataProcessor());

            //3. Commit the current scope
            this.nextAction = this.AddNextAction(this.nextAction, new CommitDataProcessor(_historyLogFacade));

            //4. Trigger publisher
            this.nextAction = this.AddNextAction(this.nextAction, new MobileNotificationProcessor());

            //5. Trigger Perform Activity
            this.nextAction = this.AddNextAction(this.nextAction, new PerformCaseProcessor(_wfeFacade, this.planExecutionService));

            return this.baseAction;
        }
    }
}
