/*
 * Builds a CAsynchExecutionDTO summary of one asynchronous execution, either from a database row
 * plus its process or from an already built CAsynchExecution. Both overloads fill the same fields.
 * Each falls back to -1, null or "OffLineAsynchTask" when the process or the task is missing.
 */
using PrireNor.Defs;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.VOs;
using System.Data;
using System;

namespace PrireNor.WFES
{
    public class AsynchBuilder {

        public static CAsynchExecutionDTO BuildDTO(DataRow drAsynchExecution, CProcess process)
        {
            // A null idWorkitem or idTask column becomes -1. The task lookup below then receives
            // -1, and a null result gives the OffLineAsynchTask display name.
            var idWorkitemVal = !UtilCommons.IsNull(drAsynchExecution["idWorkitem"]) ? Convert.ToInt64(drAsynchExecution["idWorkitem"]) : -1;
            var idTask = !UtilCommons.IsNull(drAsynchExecution["idTask"]) ? Convert.ToInt32(drAsynchExecution["idTask"]) : -1;
            // When process is null, the null-conditional skips the lookup and task stays null, so
            // every process-dependent field below takes its fallback value.
            var task = process?.ProcessDefinition.getTask(idTask);
            // Unlike the two ids, awCurrentRetries is converted without a null check, so the row
            // must carry a value in that column.
            var currentRetries = Convert.ToInt32(drAsynchExecution["awCurrentRetries"]);

            return new CAsynchExecutionDTO
            {
                IdCase = process != null ? process.Id: -1,
                RadicationNumber = process != null ? process.RadicationNumber : null,
                IdWorkitem = idWorkitemVal,
                IdTask = idTask,
                TaskDisplayName = task != null ? task.DisplayName: "OffLineAsynchTask",
                WfClassDisplayName = process != null ? process.ProcessDefinition.DisplayName: "OffLineAsynchTask",
                IdWorkflowDefinition = process != null ? process.ProcessDefinition.ProcDefClassId: -1,
                CurrentRetries = currentRetries
            };
        }

        /// <summary>
        /// Maps the same fields as the row overload, but the task id is read from the resolved
        /// AsynchTask. An execution whose task was not found therefore reports -1 as its task id.
        /// </summary>
        public static CAsynchExecutionDTO BuildDTO(CAsynchExecution me)
        {
            return new CAsynchExecutionDTO
            {
                IdCase = me.Process != null ? me.Process.Id: -1,
                RadicationNumber = me.Process != null ? me.Process.RadicationNumber : null,
                IdWorkitem = me.IdWorkitem,
                IdTask = me.AsynchTask != null ? me.AsynchTask.Id : -1,
                TaskDisplayName = me.AsynchTask != null ? me.AsynchTask.DisplayName: "OffLineAsynchTask",
                WfClassDisplayName = me.Process != null ? me.Process.ProcessDefinition.DisplayName: "OffLineAsynchTask",
                IdWorkflowDefinition = me.Process != null ? me.Process.ProcessDefinition.ProcDefClassId : -1,
                CurrentRetries = me.CurrentRetries
            };
        }
    }
}
