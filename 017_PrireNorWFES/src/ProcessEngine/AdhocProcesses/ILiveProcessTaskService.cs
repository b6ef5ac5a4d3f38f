using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using System;
using System.Collections.Generic;
using LanguageExt;
using Expression = Prirenor.Metadata.Process.AdHoc.Expression;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    /// <summary>Defines adhoc-task related operations</summary>
    public interface ILiveProcessTaskService
    {
        /// <summary>Gets all adhoc-tasks associated with a process, by now the task only always
        /// exists one, however, the idea is to expand the this condition in the future.</summary>
        /// <param name="processId">The process that retrieving the operation is processing</param>
        /// <param name="taskId">Adhoc-task identifier to search</param>
        /// <returns>An AdhocTask instance or Null if the adhoc-task couldn't be located</returns>
        AdhocTask GetTask(Guid processId, Guid taskId);

        /// <summary>
        /// Looks up a task by its own id, without knowing the process.
        /// </summary>
        AdhocTask GetTask(Guid taskId);

        /// <summary>
        /// Returns the expression on the transition from the task to the given successor task.
        /// </summary>
        Expression GetExpressionInSuccesorTask(Guid processId, Guid taskId, Guid successorId);

        /// <summary>Gets all ad-hoc tasks defined within the process</summary>
        /// <param name="processId">The process that retrieving the operation is processing</param>
        /// <returns>All tasks defined within the process</returns>
        IList<AdhocTask> GetTasksByProcess(Guid processId);

        /// <summary>
        /// Returns only those tasks of the process that have a form.
        /// </summary>
        IList<AdhocTask> GetTasksByProcessThatContainsForm(Guid processId);

        /// <summary>
        /// Brings the task set of the process in line with the task elements of the diagram.
        /// </summary>
        void UpdateProcessTasks(ICredential credential, Guid idProcess, List<AdhocDiagramElement> newTasks);
        void SaveExpressionInAdhocTask(AdhocTaskExpressionVO expressionVO);

        /// <summary>Update (or create) an alarm element within a given task</summary>
        /// <param name="taskAlarm">Value object element that contains alarm information to update</param>
        void UpdateOrCreateAlarm(AdhocTaskAlarmVO taskAlarm);

        /// <summary>Gets all alarms configured for a given task</summary>
        /// <param name="processId">Process identifier where the task resides</param>
        /// <param name="taskId">Adhoc-task identifier that contains the alarms</param>
        /// <returns>A set of alarms.</returns>
        IEnumerable<TaskAlarm> GetAllAlarms(Guid processId, Guid taskId);

        /// <summary>This method deletes an alarm definition fromg a given task. This method
        /// will only delete the task if the previous task existed (only one definition is
        /// allowed per task)</summary>
        /// <param name="processId">Process identifier where the task resides</param>
        /// <param name="taskId">Adhoc-task identifier that contains the alarm definition</param>
        void DeleteAlarm(Guid processId, Guid taskId);

        /// <summary>Update (or create) a notification element within a given task</summary>
        /// <param name="emailVO">Value object element that contains notification information</param>
        void UpdateOrCreateNotification(AdhocEmailDefinitionVO emailVO);

        /// <summary>
        /// Returns None when the task has no notification configured.
        /// </summary>
        Option<AdhocEmailDefinition> GetNotification(Guid taskId);

        /// <summary>
        /// Returns the tasks that come before the given task in the process.
        /// </summary>
        List<AdhocTask> GetPreviousAdhocTasks(Guid processId, Guid taskId);

        /// <summary>
        /// Removes all tasks that belong to the process.
        /// </summary>
        void Purge(Guid processId);

        /// <summary>
        /// Saves changes to a single task, identified by process and task id.
        /// </summary>
        void UpdateProcessTasks(Guid processId, Guid taskId, AdhocTaskVO task);
        /// <summary>Remove tasks that has been deleted from diagram</summary>
        /// <param name="credential">User credentials</param>
        /// <param name="idProcess">Id process</param>
        /// <param name="newTasks">New Tasks</param>
        void RemoveDeletedTasks(ICredential credential, Guid idProcess, List<AdhocDiagramElement> newTasks);
    }
}
