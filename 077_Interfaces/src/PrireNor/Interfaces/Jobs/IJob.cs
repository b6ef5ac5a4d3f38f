using System;
using System.Collections.ObjectModel;

namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Represents a Prirenor Job
    /// </summary>
    public interface IJob
    {
        /// <summary>
        /// Job Identifier
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Job name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Job description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Job type (User or System)
        /// </summary>
        JobType Type { get; }

        /// <summary>
        /// Job creation date
        /// </summary>
        DateTime CreationDate { get; }

        /// <summary>
        /// Job state (enabled or disabled)
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// User id that creates the job
        /// </summary>
        int idCreatorUser { get; }

        /// <summary>
        /// Job success rule (rule id)
        /// 
        /// Deprecated
        /// </summary>
        int idSuccessRule { get; }

        /// <summary>
        /// Job failure rule (rule id)
        /// 
        /// Deprecated
        /// </summary>
        int idFailureRule { get; }

        /// <summary>
        /// Next execution date according to the job schedule
        /// </summary>
        DateTime NextRunTime { get; }

        /// <summary>
        /// Job steps
        /// </summary>
        ReadOnlyDictionary<string, IJobStep> Steps { get; }

        /// <summary>
        /// Job schedules
        /// </summary>
        ReadOnlyDictionary<string, IJobSchedule> Schedules { get; }

        /// <summary>
        /// Process id
        /// </summary>
        int ProcessId { get; }

        /// <summary>
        /// Workitem id
        /// </summary>
        long idWorkitem { get; }

        /// <summary>
        /// Data or Metadata
        /// </summary>
        JobContentType ContentType { get; }

        /// <summary>
        /// Job id (guid)
        /// </summary>
        Guid GuidJob { get; }

        /// <summary>
        /// Job success rule (guid rule id)
        /// </summary>
        Guid? GuidSuccessRule { get; }

        /// <summary>
        /// Job failure rule (guid rule id)
        /// </summary>
        Guid? GuidFailureRule { get; }
    }
}
