using System;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using Prirenor.Metadata.ProcessEngine.Assignations;

namespace PrireNor.Web.Interfaces.AdhocProcesses
{
    /// <summary>
    /// Maintains the assignations of live process tasks, keyed by task GUID.
    /// </summary>
    public interface ILiveProcessAssignationService
    {
        /// <summary>
        /// Updates the specified assignation.
        /// </summary>
        /// <param name="assignation">The assignation.</param>
        void Update(AssignationVO assignation);

        /// <summary>
        /// Deletes the by task.
        /// </summary>
        /// <param name="taskId">The task identifier.</param>
        void DeleteByTask(Guid taskId);
        /// <summary>
        /// Returns the assignations of the given task.
        /// </summary>
        Assignations FindByIdTask(Guid taskId);
    }
}
