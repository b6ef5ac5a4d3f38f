/*
 * Starts an ad hoc process case and describes what the starting user sees next. Start creates the
 * case through processEngineManager and passes -1 for both the origin task and the origin work
 * item to getCaseInfo. getCaseInfo loads the process instance, collects the open user-interaction
 * work items assigned to the user, and works out which case and workflow hold the global form. A
 * user counts for a work item when they are an assignee, or when any user who delegates to them
 * for the workflow class is one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using PrireNor.Web.Interfaces.BL;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class StartLiveProcessService : IStartLiveProcessService
    {
        private readonly IProcessEngineManager processEngineManager;
        private readonly PrireNor.Organization.UserDelegate.IUserDelegationManager userDelegationManager;
        private readonly ICaseManager caseManager;

        public StartLiveProcessService(
            IProcessEngineManager processEngineManager,
            PrireNor.Organization.UserDelegate.IUserDelegationManager userDelegationManager,
            ICaseManager caseManager)
        {
            this.processEngineManager = processEngineManager;
            this.userDelegationManager = userDelegationManager;
            this.caseManager = caseManager;
        }
        
        public AdhocProcessInfo Start(Guid processId, PrireNor.Defs.ICredential credential)
        {
            var process = processEngineManager.CreateAdhocProcessCase(processId, credential);
            // The credential is cast to CCredential through object, so any other ICredential
            // implementation throws InvalidCastException. The two -1 values mean there is no
            // origin, so MsgTask stays empty.
            var caseInfo = getCaseInfo((PrireNor.Authentication.CCredential)(object)credential, processId, process.Id, -1, -1);
            return new AdhocProcessInfo() { IdProcess = processId, CaseInfo = caseInfo };
        }


        private AdhocCaseInfo getCaseInfo(PrireNor.Authentication.CCredential credential, Guid processId, int idCase, int fromTask, long fromWorkItemId)
        {
            WFES.CProcess process = WFES.CProcessManager.getProcessInstance(credential, idCase);
            // The ad hoc process id is stored on the loaded instance before its work items are
            // read.
            process.IdAdhocProcess = processId;
            List<AdhocWorkitem> currentWorkItems = getCurrentWorkItems(process, credential);
            bool hasGlobalForm = process.ProcessDefinition.GlobalForm != Guid.Empty;
            var idCaseForGlobalForm = idCase;
            var idWorkFlow = process.ProcessDefinition.IdAdhocProcess;

            // When the process skips the subprocess global form, the case from GetParentParentCase
            // supplies the global form flag, the case id and the workflow id.
            if (process.SkipSubprocessGlobalForm)
            {
                idCaseForGlobalForm = caseManager.GetParentParentCase(credential, process.Id, process.RadicationNumber);
                var parentProcess = WFES.CProcessManager.getProcessInstance(credential, idCaseForGlobalForm);
                idWorkFlow = parentProcess.ProcessDefinition.IdAdhocProcess;
                hasGlobalForm = parentProcess.ProcessDefinition.GlobalForm != Guid.Empty;
            }

            string msgTask = string.Empty;

            // The after-process message is read only when the user has no open work item and an
            // origin is given; an origin task takes precedence over an origin work item.
            if ((currentWorkItems.Count == 0) && (fromTask != -1))
            {
                CTask currentTask = process.ProcessDefinition.getTask(fromTask);
                if (currentTask != null)
                {
                    msgTask = currentTask.TaskVO.MessageAfterProcess;
                }
            }
            else if ((currentWorkItems.Count == 0) && (fromWorkItemId != -1))
            {
                CWorkItem workItem = process.getWorkItemById(fromWorkItemId);
                // The task definition is resolved through the id of the work item's task.
                msgTask = process.ProcessDefinition.getTask(workItem.Task.TaskVO.Id).TaskVO.MessageAfterProcess;
            }
            
            // IdWorkFlow is read with Value, so the chosen definition must have IdAdhocProcess
            // set.
            return new AdhocCaseInfo()
            {
                IdCase = idCase,
                HasGlobalForm = hasGlobalForm,
                RadNumber = process.RadicationNumber,
                IdCaseForGlobalForm = idCaseForGlobalForm,
                MsgTask = msgTask,
                IdWorkFlow = idWorkFlow.Value,
                WorkItems = currentWorkItems,
            };
        }


        private List<AdhocWorkitem> getCurrentWorkItems(WFES.CProcess process, PrireNor.Authentication.CCredential credential)
        {
            List<AdhocWorkitem> workItems = new List<AdhocWorkitem>();

            // SkipSubprocessGlobalForm is passed through to the process's own work item lookup.
            var processWorkItems = process.getCurrentWorkItems(process.SkipSubprocessGlobalForm);

            foreach (CWorkItem workItem in processWorkItems)
            {
                if (isCurrentUserInWorkitem(workItem, credential))
                {
                    if ((workItem.Task.TaskType == PrireNor.Defs.ETaskType.UserInteraction)
                        || (workItem.Task.TaskType == PrireNor.Defs.ETaskType.UserInteraction)
                        || (workItem.Task.TaskType == PrireNor.Defs.ETaskType.UserInteraction)
                        || (workItem.Task.TaskType == PrireNor.Defs.ETaskType.UserInteraction)
                        || (workItem.Task.TaskType == PrireNor.Defs.ETaskType.UserInteraction)
                        || (workItem.Task.TaskType == PrireNor.Defs.ETaskType.UserInteraction))
                    {
                        // Completed work items are skipped; the rest are turned into AdhocWorkitem
                        // entries.
                        if (workItem.WorkItemState != PrireNor.Defs.EWorkItemState.Completed)
                        {
                            // The display name comes from the resource catalog metadata for the
                            // task's Guid, with the task's own DisplayName passed as the third
                            // argument.
                            var displayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(workItem.Task.Guid, "DisplayName", workItem.Task.DisplayName);

                            workItems.Add(
                                new AdhocWorkitem
                                {
                                    IdWorkflow = process.ProcessDefinition.IdAdhocProcess.Value,
                                    IdWorkitem = workItem.Id,
                                    IdCase = process.Id,
                                    IdTask = workItem.Task.Id,
                                    DisplayName = displayName,
                                    EstimatedSolutionDate = FormatDateTime(workItem.EstimatedSolutionDate),
                                    TaskType = workItem.Task.TaskType.ToString(),
                                });
                        }
                    }
                }
            }

            return workItems;
        }

        # region User / Substituted Rules Methods

        private bool isCurrentUserInWorkitem(PrireNor.WFES.CWorkItem workitem, PrireNor.Authentication.CCredential user)
        {
            // is current user assignee to the workitem
            bool result = isCurrentUserInWorkitem(workitem, user.UserId);

            // Direct assignment returns at once and skips the delegation lookup.
            if (result == true)
            {
                return true;
            }

            // is delegate of the current workitem
            if (isDelegateOfCurrentWorkItem(workitem, user))
            {
                result = true;
            }

            return result;
        }


        private static bool isCurrentUserInWorkitem(PrireNor.WFES.CWorkItem workitem, int idUser)
        {
            // Assignees are cast to CUser, so every entry must be one.
            return workitem.Assignees.Cast<PrireNor.Organization.CUser>().Any(assignee => assignee.Id == idUser);
        }


        private bool isDelegateOfCurrentWorkItem(PrireNor.WFES.CWorkItem workitem, PrireNor.Authentication.CCredential credential)
        {
            int workflowClassId = workitem.Process.ProcessDefinition.WorkflowClassId;
            // Fetches the users who delegate to this user for the workflow class of the work
            // item's process. For example, if user 7 delegates to user 12 and 7 is an assignee,
            // user 12 matches.
            var usersIds = userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, workflowClassId);
            return usersIds.Any(d => isCurrentUserInWorkitem(workitem, d));
        }

        private static string FormatDateTime(DateTime? date)
        {
            if (!date.HasValue)
            {
                return string.Empty;
            }

            var dateValue = date.Value;
            var culture = System.Globalization.CultureInfo.InvariantCulture;

            // The invariant culture patterns give MM/dd/yyyy HH:mm, with month first and a 24-hour
            // time; a null date returns an empty string.
            var formatedDate = dateValue.ToString(culture.DateTimeFormat.ShortDatePattern + " " +
                culture.DateTimeFormat.ShortTimePattern);
            return formatedDate;
        }

        #endregion
    }
}
