using System;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe the step of a job.
    /// </summary>
    public interface IJobStep : IDisposable
    {
        /// <summary>
        /// Gets the unique identifier for the CJobStep.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the unique identifier for the CJob.
        /// </summary>
        int idJob { get; }

        /// <summary>
        /// Gets the job step order.
        /// </summary>
        byte Order { get; }

        /// <summary>
        /// Gets the job step name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the job step description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the Rule id of the job step.
        /// </summary>
        int idRule { get; }

        /// <summary>
        /// Gets the Code of the job step.
        /// </summary>
        string Code { get; }

        /// <summary>
        /// Gets the user id of who runs the job.
        /// </summary>
        int idRunAsUser { get; }

        ///  <summary>
        ///  Describe what to do when the step is success
        ///  </summary>
        OnEndStep OnStepSuccess { get; }

        ///  <summary>
        ///  Describe what to do when the step is failure
        ///  </summary>
        OnEndStep OnStepFailure { get; }

        /// <summary>
        /// Gets the type of the job content.
        /// </summary>
        JobContentType ContentType { get; } 

        /// <summary>
        /// Gets the unique identifier for the ruleJobStep.
        /// </summary>
        Guid GuidRule { get; }
    }
}
