/*
 * Declares the single method that executes the work of one Trigger.
 */
namespace Prirenor.Interfaces.Scheduler.Triggers
{
    public interface IBackgroundTriggerExecution
    {
        void ExecuteTrigger(Trigger triggerInfo);
    }
}
