using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.StartTimer;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Scheduler.JobsMetadataExecution.StartTimer
{
    /// <summary>
    /// Builds the start timers to reschedule and maps them to executable schedules.
    /// </summary>
    public interface IStartTimerMapper
    {
        /// <summary>
        /// Gets the start timers for updating their next execution date from job selected data and start timer data.
        /// </summary>
        /// <param name="startTimers">Start timers from metadata.</param>
        /// <param name="startTimersWithNextRunTime">Start timers from selected job data.</param>
        /// <returns>
        /// An object with all start timers to update.
        /// </returns>
        List<StartTimerJob> GetDeltaToUpdateNextRunTime(List<Prirenor.Metadata.Scheduler.Job> startTimers, List<StartTimerJob> startTimersWithNextRunTime);

        /// <summary>
        /// Maps a <see cref="List<StartTimerJob>"/> to a <see cref="List<Schedule>"/> to be executed by the scheduler.
        /// </summary>
        /// <param name="startTimersForExecution">The start timers for execution from job selected data and start timer data.</param>
        /// <returns>
        /// List of schedules to execute.
        /// </returns>
        List<Schedule> MapBusinessToExecutionObject(IEnumerable<StartTimerJob> startTimersForExecution);
    }
}
