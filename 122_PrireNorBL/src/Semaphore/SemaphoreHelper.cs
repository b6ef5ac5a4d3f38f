using System;
using PrireNor.WFES;

namespace PrireNor.BL.Semaphore
{
    /// <summary>
    /// The due-date semaphore of a process (072's cases assembler): the process definition of a
    /// case decides where "today" ends. Members whose work is not known from the tree throw
    /// <see cref="NotImplementedException"/> (listed in the part's notes).
    /// </summary>
    public class SemaphoreHelper
    {
        /// <summary>
        /// Guid of the process definition with the given identifier.
        /// </summary>
        public Guid GetGuidWorkFlowById(int idWorkflow)
        {
            return CProcessDefinitionManager.GetExactProcessDefinition(idWorkflow).Guid;
        }

        /// <summary>
        /// End of the current day for the process definition (072 passes false as the second
        /// argument; what it selects is not shown by the tree).
        /// </summary>
        public DateTime GetEndDay(Guid guidWorkflow, bool option)
        {
            throw new NotImplementedException();
        }
    }
}
