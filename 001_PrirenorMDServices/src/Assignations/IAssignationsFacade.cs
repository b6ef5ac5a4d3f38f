using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Assignations;

namespace Prirenor.MD.Services.Assignations
{
    /// <summary>
    /// Define the Assignation facade contract.
    /// </summary>
    public interface IAssignationsFacade
    {
        /// <summary>
        /// Save the specified assignationPrecondition.
        /// </summary>
        /// <param name="assignationPrecondition">The instance to save.</param>
        void Save(AssignationPrecondition assignationPrecondition);

        /// <summary>
        /// Get the AssignationPrecondition instance by the activity guid.
        /// </summary>
        /// <param name="guidActivity">Activity's guid.</param>
        /// <returns>Persisted instance of AssignationPrecondition.</returns>
        List<AssignationPrecondition> Get(Guid guidActivity);

        /// <summary>
        /// Delete the specified AssignationPrecondition.
        /// </summary>
        /// <param name="guidAssignment">The current assignment's guid.</param>
        void Delete(Guid guidAssignment);
    }
}
