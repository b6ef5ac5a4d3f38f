using System;

namespace PrireNor.WFES.WFE.AsynchExecution
{
    /// <summary>
    /// Marks asynchronous work items as ready for processing.
    /// </summary>
    public interface IAsynchExecutionHelper
    {
        /// <summary>
        /// Enables asynch workitem when status is "Processed" o "Awaiting result"
        /// </summary>
        void EnableAsynchExecution(int idCase, Int64 idWorkitem);

        /// <summary>
        /// Marks the asynchronous workitems as ready for processing.
        /// </summary>
        void EnableAsynchExecutions(int idWfClass, int idTask);

        /// <summary>
        /// Enables one asynchronous work item by its own id.
        /// </summary>
        void EnableAsynchExecution(Int64 idAsynchWorkitem);
    }
}
