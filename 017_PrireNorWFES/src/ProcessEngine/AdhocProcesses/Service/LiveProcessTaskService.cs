/*
 * Manages the tasks of an ad hoc process. It reads them through the task repository, edits single
 * tasks (reassignment flag, gateway successor expressions, alarms, email notification) and
 * synchronizes a process's tasks with a submitted diagram. Most single-task edits first resolve
 * the task with GetTaskWithValidation, which throws when the task is not in the process. They then
 * run the repository Update through liveProcessEngineClient.ExecuteChangeSet, passing PurgeAll for
 * the process as the third callback. Diagram sync saves each element with UpdateProcessTasks and
 * removes tasks that are absent with RemoveDeletedTasks. Removed Task, User and Email tasks are
 * only flagged as deleted, and their forms, notification and assignations are removed.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using PrireNor.WFES.ProcessEngine.AdhocProcesses.Repository;
using Expression = Prirenor.Metadata.Process.AdHoc.Expression;
using LanguageExt;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.ProcessEngine.Assignations;
namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    using Assignations = Prirenor.Metadata.ProcessEngine.Assignations.Assignations;
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class LiveProcessTaskService : ILiveProcessTaskService
    {
        private readonly ILiveProcessMultipleChildrenRepository<AdhocTask> taskRepository;

        private readonly ILiveProcessEmailService emailService;

        private readonly ILiveProcessEngineClient liveProcessEngineClient;

        /// <summary>
        /// Used by the alarm check and in its error message, where string.Join prints the names,
        /// giving "Task,User".
        /// </summary>
        private static readonly List<AdhocTaskType> TasksThatSupportAlarms = new List<AdhocTaskType>
        {
            AdhocTaskType.Task,
            AdhocTaskType.User
        };

        public LiveProcessTaskService(ILiveProcessMultipleChildrenRepository<AdhocTask> taskRepository,
            ILiveProcessEngineClient liveProcessEngineClient,
            ILiveProcessEmailService emailService)
        {
            this.taskRepository = taskRepository;
            this.emailService = emailService;
            this.liveProcessEngineClient = liveProcessEngineClient;
        }

        public AdhocTask GetTask(Guid processId, Guid taskId)
        {
            return taskRepository.Get(processId, taskId);
        }

        public AdhocTask GetTask(Guid taskId)
        {
            return taskRepository.GetTask(taskId);
        }

        public IList<AdhocTask> GetTasksByProcess(Guid processId)
        {
            return taskRepository.GetAll(processId);
        }

        /// <summary>
        /// Makes one client call per User or Task task to see whether at least one Form has that
        /// task as its parent.
        /// </summary>
        public IList<AdhocTask> GetTasksByProcessThatContainsForm(Guid processId)
        {
            return taskRepository.GetAll(processId)
                                 .Where(task => task.TaskType == AdhocTaskType.User ||
                                             task.TaskType == AdhocTaskType.Task)
                                 .Where(task => liveProcessEngineClient.GetByParentId<Form>(task.Id.Value)
                                                                       .Any())
                                 .ToList();
        }


        /// <summary>
        /// Every element is written with its own Update, and the process cache is purged once at
        /// the end.
        /// </summary>
        public void UpdateProcessTasks(ICredential credential, Guid idProcess, List<AdhocDiagramElement> newTasks)
        {
            newTasks.ForEach(task => SaveTask(idProcess, task));
            taskRepository.PurgeAll(idProcess);
        }
        public void UpdateProcessTasks(Guid processId, Guid taskId, AdhocTaskVO taskVo)
        {
            var task = GetTaskWithValidation(processId, taskId);

            task.AllowReassign = taskVo.AllowReassign;
            liveProcessEngineClient.ExecuteChangeSet(() => taskRepository.Update(task), 
                null,
                () => taskRepository.PurgeAll(processId));
        }
        /// <summary>
        /// Only ExclusiveGateway tasks are accepted, and the successor must already exist. If
        /// Successors is null it becomes an empty list, so the lookup then fails with "not found"
        /// instead of a null reference.
        /// </summary>
        public void SaveExpressionInAdhocTask(AdhocTaskExpressionVO expressionVO)
        {
            var task = GetTaskWithValidation(expressionVO.ProcessId, expressionVO.TaskId);

            if (task.TaskType != AdhocTaskType.ExclusiveGateway)
            {
                throw new ArgumentException("Only ExclusiveGateway tasks can contain expressions");
            }

            task.Successors = task.Successors ?? new List<Successor>();

            var successorToAdd = task.Successors.FirstOrDefault(s => s.Task == expressionVO.SuccessorTaskId);

            if (successorToAdd == null)
            {
                throw new Exception($"Successor task with id {expressionVO.SuccessorTaskId} not found");
            }

            successorToAdd.Expression = expressionVO.Expression;

            liveProcessEngineClient.ExecuteChangeSet(() => taskRepository.Update(task), 
                null,
                () => taskRepository.PurgeAll(expressionVO.ProcessId));
        }

        /// <summary>
        /// Unlike the editing methods, this one does not validate. It returns null if the task is
        /// missing, has no successors, or has no successor with that id.
        /// </summary>
        public Expression GetExpressionInSuccesorTask(Guid processId, Guid taskId, Guid successorId)
        {
            return GetTask(processId, taskId)
                   ?.Successors?.FirstOrDefault(s => s.Task == successorId)
                   ?.Expression;
        }

        /// <summary>
        /// Finds predecessors as the tasks whose Successors include taskId. Logically deleted tasks
        /// have their successors cleared, so they never match.
        /// </summary>
        public List<AdhocTask> GetPreviousAdhocTasks(Guid processId, Guid taskId)
        {
            return GetTasksByProcess(processId)
                   .Where(obj => obj.Successors != null && obj.Successors.Exists(tsk => tsk.Task.Equals(taskId)))
                   .ToList();
        }

        /// <summary>
        /// Only the first alarm is edited. When there is none, a new alarm with a fresh id replaces
        /// the whole Alarms list.
        /// </summary>
        public void UpdateOrCreateAlarm(AdhocTaskAlarmVO alarmToEdit)
        {
            var task = GetTaskWithValidation(alarmToEdit.ProcessId, alarmToEdit.TaskId);
            if (!TaskSupportAlarms(task.TaskType))
            {
                throw new Exception($"Only {string.Join(",", TasksThatSupportAlarms)} type tasks can contain alarms");
            }

            var existAlarm = task.Alarms?.FirstOrDefault();
            if (existAlarm == null)
            {
                existAlarm = new TaskAlarm
                {
                    Id = Guid.NewGuid()
                };
                task.Alarms = new List<TaskAlarm> {existAlarm};
            }

            existAlarm.LapseMode = alarmToEdit.LapseMode;
            existAlarm.Recipients = alarmToEdit.Recipients;

            // This compares against the stored value before it is overwritten below, so a change
            // to Enabled also evicts the task from the engine client's cache.
            if (existAlarm.Enabled != alarmToEdit.Enabled)
            {
                liveProcessEngineClient.RemoveTasksFromCache(alarmToEdit.TaskId);
            }

            existAlarm.Enabled = alarmToEdit.Enabled;

            liveProcessEngineClient.ExecuteChangeSet(() => taskRepository.Update(task), 
                null,
                () => taskRepository.PurgeAll(alarmToEdit.ProcessId));
        }

        public IEnumerable<TaskAlarm> GetAllAlarms(Guid processId, Guid taskId)
        {
            // Returns null when the task has no alarms, because Alarms is passed through as it is.
            return GetTaskWithValidation(processId, taskId).Alarms;
        }

        public void DeleteAlarm(Guid processId, Guid taskId)
        {
            var task = GetTaskWithValidation(processId, taskId);

            task.Alarms = null;
            liveProcessEngineClient.ExecuteChangeSet(() => taskRepository.Update(task), 
                null,
                () => taskRepository.PurgeAll(processId));
        }

        public void UpdateOrCreateNotification(AdhocEmailDefinitionVO emailVO)
        {

            // Only Email tasks may carry an email definition. The email service persists it
            // itself, without the task change set used elsewhere.
            if (GetTaskWithValidation(emailVO.ProcessId, emailVO.TaskId).TaskType != AdhocTaskType.Email)
            {
                throw new ArgumentException($"Only {AdhocTaskType.Email} task type can contain Email Definition");
            }
            emailService.Save(emailVO);
        }

        public Option<AdhocEmailDefinition> GetNotification(Guid taskId)
        {
            return emailService.GetByParentId(taskId);
        }

        private AdhocTask GetTaskWithValidation(Guid processId, Guid taskId)
        {
            var task = GetTask(processId, taskId);
            if (task == null)
            {
                throw new Exception($"The task with id {taskId} does not belong to the process {processId}");
            }

            return task;
        }

        /// <summary>
        /// Updates an existing task or creates one with the element's id. For example, an Email
        /// element with no DisplayName gets the display name "Email". The task id, and the task's
        /// Type through the interpolation, form CatalogName.
        /// </summary>
        private void SaveTask(Guid idProcess, AdhocDiagramElement element)
        {
            AdhocTask task = GetTask(idProcess, element.Id) ?? new AdhocTask
            {
                Id = element.Id
            };

            task.Duration = null;
            task.DurationInMinutes = element.DurationInMinutes;
            task.DeployOnParent = false;
            task.DisplayName = element.DisplayName ?? element.Type.ToString();
            task.CatalogName = $"{task.Type}_{task.Id}";
            task.TaskType = element.Type;
            task.GatewayDirection = GetGatewayDirection(element);
            // GetSuccessors reads the task's current successors, so it must run before this
            // assignment to carry over existing expressions.
            task.Successors = GetSuccessors(element, task);
            task.ParentId = idProcess;

            taskRepository.Update(task);
        }

        /// <summary>
        /// Returns null instead of an empty list when the element has no successors.
        /// </summary>
        private List<Successor> GetSuccessors(AdhocDiagramElement element, AdhocTask newTask)
        {
            var successors = new List<Successor>();

            element.Successors?.ForEach(CreateSuccesors(element, newTask, successors));

            return successors.Count > 0 ? successors : null;
        }

        /// <summary>
        /// Gateways with more than one predecessor are Mixed. One predecessor, or a null list,
        /// gives Diverging. Elements that are not gateways get null.
        /// </summary>
        private GatewayDirectionType? GetGatewayDirection(AdhocDiagramElement element)
        {
            GatewayDirectionType? gatewayDirection = null;
            if (IsGatewayElement(element.Type))
            {
                gatewayDirection = element.Predecessors?.Count > 1 ? GatewayDirectionType.Mixed : GatewayDirectionType.Diverging;
            }
            return gatewayDirection;
        }

        /// <summary>
        /// Builds the callback used for each successor id of the element. Else flags and
        /// expressions are set only when the task already had successors. A rule that targets this
        /// id with the expression "else" marks the successor IsElse. Otherwise the expression is
        /// copied from the old successor with the same task id. A newly created task therefore gets
        /// bare successors.
        /// </summary>
        private Action<Guid> CreateSuccesors(AdhocDiagramElement element, AdhocTask newTask,
            ICollection<Successor> successors)
        {
            return successorId =>
            {
                var successor = new Successor
                {
                    Task = successorId
                };

                var existingSuccessors = newTask.Successors;
                if (existingSuccessors != null)
                {
                    // if condition is else
                    if (element.Rules.FirstOrDefault(x => x.Target == successorId && x.Expression == "else") != null)
                    {
                        successor.IsElse = true;
                    }
                    else
                    {
                        successor.Expression = existingSuccessors.Find(s => s.Task == successor.Task)?.Expression;
                    }
                }

                successors.Add(successor);
            };
        }

        /// <summary>
        /// Gateway types are detected by their enum name, for example ExclusiveGateway.
        /// </summary>
        private bool IsGatewayElement(AdhocTaskType type)
        {
            return type.ToString().Contains("Gateway");
        }

        public void RemoveDeletedTasks(ICredential credential, Guid idProcess, List<AdhocDiagramElement> newTasks)
        {
            // Keeps tasks whose Id matches no new element. A task with a null Id never compares
            // true, so it counts as removed.
            var oldTasks = GetTasksByProcess(idProcess)
                .Where(x => !newTasks.Any(l => x.Id?.Equals(l.Id) == true));

            if (oldTasks != null)
            {
                foreach (var oldTask in oldTasks)
                {
                    if (oldTask.Deleted)
                    {
                        continue;
                    }

                    // Task, User and Email tasks stay as records flagged Deleted, and their
                    // dependent data is removed. Other types, such as gateways, are deleted
                    // through the repository using their parent process id.
                    if (oldTask.TaskType == AdhocTaskType.Task ||
                        oldTask.TaskType == AdhocTaskType.User ||
                        oldTask.TaskType == AdhocTaskType.Email)
                    {
                        LogicalDelete(oldTask);
                    }
                    else
                    {
                        taskRepository.Delete(oldTask.ParentId.Value, oldTask.Id.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The task is saved first, flagged and with its successors and alarms cleared. Then its
        /// forms, email definition and assignations, all found by task id, are removed one kind at
        /// a time.
        /// </summary>
        private void LogicalDelete(AdhocTask oldTask)
        {
            oldTask.Deleted = true;
            oldTask.Successors = null;
            oldTask.Alarms = null;
            taskRepository.Update(oldTask);
            var taskId = oldTask.Id.Value;
            DeleteForm(taskId);
            DeleteNotification(taskId);
            DeleteAssignation(taskId);
        }

        private void DeleteForm(Guid taskId)
        {
            // Each form is deleted by its own client call. A null result from the lookup is
            // skipped.
            liveProcessEngineClient.GetByParentId<Form>(taskId)?.ForEach(form => { liveProcessEngineClient.DeleteForm(form); } );
        }

        private void DeleteNotification(Guid taskId)
        {
            emailService.DeleteByParentWithOperationalChangeSet(taskId);
        }

        private void DeleteAssignation(Guid taskId)
        {
            liveProcessEngineClient.GetByParentId<Assignations>(taskId)?.ForEach(a => { liveProcessEngineClient.DeleteAssignation(a); } );
        }

        private bool TaskSupportAlarms(AdhocTaskType taskType)
        {
            return TasksThatSupportAlarms.Contains(taskType);
        }

        public void Purge(Guid processId)
        {
            taskRepository.PurgeAll(processId);
        }
    }
}
