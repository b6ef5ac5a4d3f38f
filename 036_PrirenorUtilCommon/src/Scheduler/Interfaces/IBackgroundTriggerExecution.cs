using Prirenor.UtilCommon.Scheduler.VO;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Interface describer of background Trigger Execution
    /// </summary>
    public interface IBackgroundTriggerExecution
    {
        /// <summary>
        /// Executes the trigger.
        /// </summary>
        /// <param name="triggerInfo">The trigger information.</param>
        void ExecuteTrigger(Trigger triggerInfo);
    }
}
