using System;

namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Read-only view of a job schedule. Occurs applies only when Recurring is true.
    /// </summary>
    public interface IJobSchedule
    {
        /// <summary>
        /// Scheduling Identifier
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Job id
        /// </summary>
        int idJob { get; }

        /// <summary>
        /// Schedule name
        /// Deprecated: use GuidJob
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Is recurring or occurs once?
        /// </summary>
        bool Recurring { get; }

        /// <summary>
        /// Initial date of the job
        /// </summary>
        DateTime StartDate { get; }

        /// <summary>
        /// number of times that a recurring schedule can happen
        /// </summary>
        int Occurs { get; }

        /// <summary>
        /// Scheduling Type
        /// </summary>
        SchType ScheduleType { get; }

        /// <summary>
        /// Data or Metadata
        /// </summary>
        JobContentType ContentType { get; }
    }
}
