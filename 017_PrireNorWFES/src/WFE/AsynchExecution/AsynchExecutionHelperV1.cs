using System;
using Prirenor.Diagnostics.Collector.Attributes;

namespace PrireNor.WFES.WFE.AsynchExecution
{
    /// <summary>
    /// ST Version of wrapper for enabling asynch executions.
    /// </summary>
    [CollectStatistics]
    public class AsynchExecutionHelperV1 : IAsynchExecutionHelper
    {
        /// <summary>
        /// Enables asynch execution when background scheduler picks it
        /// </summary>
        /// <param name="idAsynchWorkitem">Id Asynch Workitem row</param>
        public void EnableAsynchExecution(long idAsynchWorkitem)
        {
            // This marks the workitem so the scheduled task poller picks it up, without creating
            // any background job.
            CWorkItemManager.enableAsynchExecutions(idAsynchWorkitem);
        }

        /// <summary>
        /// Enables asynch execution when background scheduler picks it
        /// </summary>
        /// <param name="idCase">Id Case</param>
        /// <param name="idWorkitem">Id WorkItem</param>
        public void EnableAsynchExecution(int idCase, long idWorkitem)
        {
            // The process instance is loaded only to map the workitem id to its asynch execution.
            CProcess processManager = CProcessManager.getProcessInstance(null, idCase);
            CAsynchExecution asynchExecution = processManager.getAsynchExecutionByWorkitem(idWorkitem);
            asynchExecution.enableAsynchWorkitem();
        }

        /// <summary>
        /// Enables asynch executions when background scheduler picks it
        /// </summary>
        /// <param name="idWfClass">Id WfClass</param>
        /// <param name="idTask">Id Task</param>
        public void EnableAsynchExecutions(int idWfClass, int idTask)
        {
            // This enables every pending asynch workitem for the given class and task in one call.
            CWorkItemManager.enableAsynchExecutions(idWfClass, idTask);
        }
    }
}
