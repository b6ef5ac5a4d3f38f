/*
 * Runs the pipeline whose guid is the action's reference through the activity action manager, so a
 * pipeline action can start another pipeline.
 */
using Prirenor.Metadata.ProcessEngine.ActionEvents;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    public class PipelineEvent : IActionEvent
    {
        private readonly IActivityActionManager _activityActionManager;

        public PipelineEvent(IActivityActionManager activityActionManager)
        {
            _activityActionManager = activityActionManager;
        }

        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            _activityActionManager.ProcessPipeline(eventAction.Reference, apiWorkItem);
        }
    }
}
