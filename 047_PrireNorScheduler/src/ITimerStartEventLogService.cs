using System;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// Provides the logging functions used by timer start event tasks
    /// </summary>
    internal interface ITimerStartEventLogService
    {
        /// <summary>
        /// The message is optional, so an execution can be logged without text.
        /// </summary>
        void AddToExecutionLog(Schedule sched, string logMessage = null);
        void AddToExecutionLog(Schedule sched, Exception ex);
    }
}
