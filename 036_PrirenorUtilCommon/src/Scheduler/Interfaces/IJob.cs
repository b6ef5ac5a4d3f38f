using System;
using System.Collections.ObjectModel;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe a Job
    /// </summary>
    public interface IJob
    {
        /// <summary>
        /// Gets the unique identifier for the job.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the job name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the job description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the job type.
        /// </summary>
        JobType Type { get; }

        /// <summary>
        /// Gets the job creation date.
        /// </summary>
        DateTime CreationDate { get; } 

        /// <summary>
        /// Is the job enabled.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Gets the unique identifier for the userCreator.
        /// </summary>
        int idCreatorUser { get; }

        /// <summary>
        /// Gets the unique identifier from the onSucces rule.
        /// </summary>
        int idSuccessRule { get; }

        /// <summary>
        /// Gets the unique identifier from the onFailure rule.
        /// </summary>
        int idFailureRule { get; }

        /// <summary>
        /// Gets the unique identifier for the nextRunTime.
        /// </summary>
        DateTime NextRunTime { get; }

        /// <summary>
        /// Gets the job step instances.
        /// </summary>
        ReadOnlyDictionary<string, IJobStep> Steps { get; }

        /// <summary>
        /// Gets the job schedule instances.
        /// </summary>
        ReadOnlyDictionary<string, IJobSchedule> Schedules { get; }

        /// <summary>
        /// Gets the process id if is a bot job.
        /// </summary>
        int ProcessId { get; } 

        /// <summary>
        /// Gets the work item id if is a bot job.
        /// </summary>
        long idWorkitem { get;  } 

        /// <summary>
        /// Gets the type of the job content.
        /// </summary>
        JobContentType ContentType { get; }

        /// <summary>
        /// Gets the unique identifier for the job.
        /// </summary>
        Guid GuidJob { get; }

        /// <summary>
        /// Gets the unique identifier for the rule job successful.
        /// </summary>
        Guid? GuidSuccessRule { get; }

        /// <summary>
        /// Gets the unique identifier for the rule job failure.
        /// </summary>
        Guid? GuidFailureRule { get; }
    }
}
