namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Define the source of a Job execution.
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// Databased triggered jobs
        /// </summary>
        DataTrigger = 1,

        /// <summary>
        /// Process triggered jobs
        /// </summary>
        ProcessTrigger = 2
    }
}
