using System;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe the Schedule of a Job
    /// </summary>
    public interface IJobSchedule
    {
        /// <summary>
        /// Gets the unique identifier for the CJobSchedule.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the unique identifier for the CJob.
        /// </summary>
        int idJob { get; }

        /// <summary>
        /// Gets the Schedule name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Is the job recurring.
        /// </summary>
        bool Recurring { get; set; }

        /// <summary>
        /// Gets the Schedule startDate.
        /// </summary>
        DateTime StartDate { get; }  

        /// <summary>
        /// Gets or sets the Schedule ocurrencies, this elements works with  ScheduleType.
        /// </summary>
        int Occurs { get; set; }

        /// <summary>
        /// Gets or sets the type of the Schedule.
        /// </summary>
        SchType ScheduleType { get; set; }

        /// <summary>
        /// Gets the type of the Schedule content.
        /// </summary>
        JobContentType ContentType { get; }

    }
}
