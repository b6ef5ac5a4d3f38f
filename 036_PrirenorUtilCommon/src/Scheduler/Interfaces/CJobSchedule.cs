using System;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe the Schedule of a Job
    /// </summary>
    public interface CJobSchedule: IJobSchedule, IDisposable
    {
        /// <summary>
        /// Gets or sets the dply job schedule.
        /// </summary>
        /// <value>
        /// The dply job schedule.
        /// </value>
        int DplyJobSchedule { get; set; }

        /// <summary>
        ///     Saves all the changes made to all the schedule properties.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if successful and <c>false</c> if an error occurs.
        /// </returns>
        bool Update();

        /// <summary>
        ///     Deletes the current schedule instance.
        /// </summary>
        bool Delete();
    }
}
