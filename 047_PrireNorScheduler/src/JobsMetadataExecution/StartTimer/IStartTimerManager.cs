using Prirenor.Metadata.Scheduler.StartTimer;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Scheduler;

namespace PrireNor.Scheduler.JobsMetadataExecution.StartTimer
{
    /// <summary>
    /// Combines start-timer metadata with stored job data to decide which timers run and when.
    /// </summary>
    public interface IStartTimerManager
    {
        /// <summary>
        /// Gets all start timers to update their next run time.
        /// </summary>
        /// <returns>List of start timers without next run time or with a next run time lower than the current datetime.</returns>
        List<Schedule> GetStartTimersToUpdateNextRunTime();

        /// <summary>
        /// Gets all start timers for running.
        /// </summary>
        /// <returns>List of scheduled start timers from metadata.</returns>
        List<Schedule> GetStartTimersForRunning();

        /// <summary>
        /// Initializes an instance of type <see cref="Schedule"/> using the given <paramref name="id"/>. 
        /// </summary>
        /// <param name="id">Id of the start timer business object.</param>
        /// <returns>
        /// An instance of type <see cref="Schedule"/>.
        /// </returns>
        Schedule GetBussinessObject(Guid id, Prirenor.Metadata.Scheduler.Job metadata = null);
    }
}
