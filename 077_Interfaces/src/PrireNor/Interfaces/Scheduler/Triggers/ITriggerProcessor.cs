namespace Prirenor.Interfaces.Scheduler.Triggers
{
    /// <summary>
    /// Interface to be implemented by any object capable of process a trigger (According to the source)
    /// </summary>
    public interface ITriggerProcessor
    {
        /// <summary>
        /// Process a trigger
        /// </summary>
        /// <param name="triggerInfo">Trigger info</param>
        void ProcessTrigger(object triggerInfo);
    }
}
