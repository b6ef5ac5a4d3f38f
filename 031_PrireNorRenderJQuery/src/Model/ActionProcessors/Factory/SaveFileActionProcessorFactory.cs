namespace PrireNor.Render.JQuery.Model.ActionProcessors.Factory
{
    using PrireNor.Web.Interfaces.Plans;

    /// <summary>
    /// Class for create actions for Save action
    /// </summary>
    public class SaveFileActionProcessorFactory : AbstractActionProcessorInstance
    {
        private Facade.IWFEFacade _wfeFacade;
        private Facade.IHistoryLogFacade _historyLogFacade;

        public SaveFileActionProcessorFactory(IPlanManager planExecutionService, Request.RequestInfo requestInfo, Facade.IWFEFacade wfeFacade, Facade.IHistoryLogFacade historyLogFacade)
            : base(planExecutionService, requestInfo)
        {
            _wfeFacade = wfeFacade;
            _historyLogFacade = historyLogFacade;
        }
        /// <summary>
        /// Create actions for Save action
        /// </summary>
        /// <returns></returns>
        public override IActionHandler Create()
        {
            // Decontextualized plans only save into an emptied data context and skip checkpoint
            // and commit.
            if (IsDecontextualizedPlanByIdCase())
            {
                this.baseAction = new UpdateDataContextToEmptyProcessor();
                // The return value is unused because the chain has only two steps.
                this.AddNextAction(this.baseAction, new SaveDataProcessor());
            }
            else
            {
                // Create checkpoint
                this.baseAction = new CreateCheckPointProcessor();

                //1. Update the current ex/entity context to the current ex/entity scope
                this.nextAction = this.AddNextAction(this.baseAction, new UpdateDataContextProcessor());

                //2. Saves the data in the current scope
                this.nextAction = this.AddNextAction(this.nextAction, new SaveDataProcessor());

                //3. Commit the current scope
                this.nextAction = this.AddNextAction(this.nextAction, new CommitDataProcessor(_historyLogFacade));

            }


            return this.baseAction;
        }
    }
}
