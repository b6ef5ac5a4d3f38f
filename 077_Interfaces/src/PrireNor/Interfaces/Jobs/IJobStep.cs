using System;

namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Represent a job step
    /// </summary>
    public interface IJobStep : IDisposable
    {        
        /// <summary>
        /// Step id
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Job id
        /// </summary>
        int idJob { get; }

        /// <summary>
        /// Execution order
        /// </summary>
        byte Order { get; }

        /// <summary>
        /// Step name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Step description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Rule id
        /// Deprecated: use GuidRule
        /// </summary>
        int idRule { get; }

        /// <summary>
        /// Step code. It is serialized as StepVO.Code alongside GuidRule.
        /// </summary>
        string Code { get; }

        /// <summary>
        /// User ID to execute the current step
        /// </summary>
        int idRunAsUser { get; }

        /// <summary>
        /// OnEndStep success value
        /// </summary>
        OnEndStep OnStepSuccess { get; }

        /// <summary>
        /// OnEndStep faliure value
        /// </summary>
        OnEndStep OnStepFailure { get; }

        /// <summary>
        /// Data or Metadata
        /// </summary>
        JobContentType ContentType { get; }

        /// <summary>
        /// Guid Rule id
        /// </summary>
        Guid GuidRule { get; }
    }
}
