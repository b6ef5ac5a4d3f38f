namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Runs the jobs that are currently due. Callers can check IsEnabled first to find out whether
    /// this executor is switched on.
    /// </summary>
    public interface IJobExecution
    {
        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsEnabled { get; }

        /// <summary>
        /// Runs the current jobs.
        /// </summary>
        void RunCurrentJobs();
    }
}
