using PrireNor.Web.Interfaces.Plans;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery.Model.ActionProcessors.Factory
{
    /// <summary>
    /// Class for create actions for LoadFormAction
    /// </summary>
    public class LoadFormActionProcessorFactory : AbstractActionProcessorInstance
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="planExecutionService"></param>
        /// <param name="requestInfo"></param>
        public LoadFormActionProcessorFactory(IPlanManager planExecutionService, Request.RequestInfo requestInfo)
            : base(planExecutionService, requestInfo)
        {

        }

        /// <summary>
        /// Create actions for LoadForm action
        /// </summary>
        /// <returns></returns>
        public override IActionHandler Create()
        {
            // Decontextualized plans load with a no-op handler and no rollback.
            if (IsDecontextualizedPlanByIdCase())
            {
                this.baseAction = new EmptyProcessor();
            }
            else if (ViewUtil.AppliesScopeRollback(requestInfo))
            {
                this.baseAction = new RollBackAllProcessor();
            }

            // Null when neither condition holds; callers must accept having no handler.
            return this.baseAction;
        }
    }
}
