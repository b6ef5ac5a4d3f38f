namespace PrireNor.Scheduler
{
    using System;

    /// <summary>
    /// Parameters for a maintenance task
    /// </summary>
    public sealed class MaintenanceTaskData
    {
        /// <summary>
        /// Time-of-day window the maintenance task may run in.
        /// </summary>
        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }
    }

    /// <summary>
    /// Result for a maintenance task execution
    /// </summary>
    public sealed class MaintenanceTaskResult
    {
        public bool Success { get; set; }
    }
}
