/*
 * Works out which users a workitem's task should be assigned to and returns them as user objects.
 * GetAssignees reads the task's assignation metadata through the cache. When going back, it
 * replays earlier assignees from the assignation log; otherwise it evaluates preconditions through
 * the PreconditionManager. If nothing matched, it falls back to the current user, the process
 * credential user, a per-process default, a configured default group or the domain admin system
 * user. A task-allocation push notification is sent with that list. The list may then be replaced
 * for a configured test user or for a skipped-assignation development process, and it is logged
 * unless an Everyone precondition produced it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Authentication.Service;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Web.Interfaces.BusinessRules;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Entities.UserProperties;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.ProcessEngine.Assignations;
using Prirenor.Metadata.Settings;
using PrireNor.Organization;
using PrireNor.WFES.ProcessEngine.Adapter;
using PrireNor.WFES.ProcessEngine.Data;
using PrireNor.WFES.ProcessEngine.Settings;
using PrireNor.WFES.ProcessEngine.Users;
using Prirenor.MD.BusinessEntities.ProcessExecution;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using PrireNor.Interop.PushNotifications.Contracts;
using PrireNor.Web.Interfaces.Interop.PushNotifications;
using IUserManager = PrireNor.WFES.ProcessEngine.Users.IUserManager;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class AssignationManager : IAssignationManager
    {
        private readonly IMetadataManager _metadataManager;
        private readonly PreconditionManager _preconditionManager;
        private readonly IUserManager _userManager;
        private readonly ILogger _logger;
        private readonly ISettings _settings;
        private readonly ICacheManager _cacheManager;
        private readonly IDataFacade _dataFacade;
        private readonly IRuleManager _ruleManager;
        private readonly IAssignationRuleManagerFactory _assignationRuleManagerFactory;
        private readonly AssignationMethodManager _assignationMethodManager;
        private readonly IPushNotificationFacade _pushNotificationFacade;
        private readonly ISettingsFactory _prirenorSettings;
        private readonly IAuthenticationService _authenticationService;
        private readonly IBusinessEnvironmentService _businessEnvironmentService;
        private readonly IMessageFactory _messageFactory;
        private readonly IPayloadFactory _payloadFactory;
        private readonly IResourceFactory _resourceFactory;

        /// <summary>
        /// Sentinel meaning "no user to skip". GetUsersId forces it whenever any precondition uses
        /// Everyone, which turns off both clearing current assignees and removing the releasing
        /// user from defaults.
        /// </summary>
        private readonly int _idUserToSkipEmpty = -1;

        public AssignationManager(ILogger logger, IUserManager userManager, IMetadataManager metadataManager, IDataFacade dataFacade,
                                  ISettings settings, ICacheManager cacheManager, IRuleManager ruleManager, ITimeZoneManager timeZoneManager, IAssignationRuleManagerFactory assignationRuleManagerFactory,
                                  IPushNotificationFacade pushNotificationFacade, ISettingsFactory prirenorSettings, IAuthenticationService authenticationService,
                                  IBusinessEnvironmentService businessEnvironmentService, IMessageFactory messageFactory, IPayloadFactory payloadFactory,
                                  IResourceFactory resourceFactory)
        {
            _logger = logger;
            _metadataManager = metadataManager;
            _userManager = userManager;
            _dataFacade = dataFacade;
            _settings = settings;
            _cacheManager = cacheManager;
            _ruleManager = ruleManager;
            // Both helper managers are built here rather than injected, sharing this instance's
            // rule manager, data facade, logger, user manager and the time zone manager.
            _preconditionManager = new PreconditionManager(_ruleManager, _dataFacade, _logger, _userManager, timeZoneManager, assignationRuleManagerFactory);
            _assignationMethodManager = new AssignationMethodManager(_logger, dataFacade, _userManager, timeZoneManager);
            _pushNotificationFacade = pushNotificationFacade;
            _prirenorSettings = prirenorSettings;
            _authenticationService = authenticationService;
            _businessEnvironmentService = businessEnvironmentService;
            _messageFactory = messageFactory;
            _payloadFactory = payloadFactory;
            _resourceFactory = resourceFactory;
        }

        /// <summary>
        /// Gets the assignees.
        /// </summary>
        /// <param name="idWorkitem">The workflowclassid.</param>
        /// <param name="process">The idprocess.</param>
        /// <param name="task">The idtask.</param>
        /// <param name="apiWorkItem">The workitem.</param>
        /// <param name="idSkipUser">id user to skip</param>
        /// <returns>List user assigned</returns>
        public List<CUser> GetAssignees(long idWorkitem, Process process, Task task, ICAPIWorkItem apiWorkItem, int idSkipUser, bool isBack)
        {
            // Set through ref only on the non-back path, so a replay from the log never counts as
            // Everyone and is always eligible for logging.
            bool isEveryOne = false;
            var assignedUsersId = new List<int>();

            assignedUsersId = GetUsersId(process, task, isBack, apiWorkItem, idSkipUser, ref isEveryOne);
            // This runs after GetUsersId has already sent the push notification, so the
            // notification uses the unfiltered ids while the returned and logged list is the
            // filtered one.
            assignedUsersId = FilterIdsByEnvironment(assignedUsersId, process);
            // Logged only when there is at least one id and the result did not come from an
            // Everyone precondition. For example, 3 ids with isEveryOne false are logged, while an
            // Everyone precondition returning 50 ids is not. The isBack path reads its ids back
            // from this log.
            if (ShouldAddToAssignationLog(assignedUsersId.Count, isEveryOne))
            {
                _logger.AddToAssignationLog(process.ProcessDefinition.Id, process.Id, task.Id,
                    idWorkitem, assignedUsersId, DateTime.Now, EAssignationLogType.UserList);
            }
            return _userManager.GetUsers(assignedUsersId);
        }

        public List<CUser> GetActiveAssignees(CWorkItem workItem, bool isBack, int idCurrentUser)
        {
            // Same candidates as the ArrayList overload, narrowed to users that are both Enabled
            // and EnabledForAssignation. The current user id is passed on as the id to skip.
            return GetUsersEnabledForAssignation(GetUsersForAssignation(workItem, isBack, idCurrentUser));
        }

        private static List<CUser> GetUsersEnabledForAssignation(IEnumerable<CUser> assignedUsers)
        {
            // The null-conditional returns null rather than an empty list when the input is null.
            return assignedUsers?.Where(u => u.Enabled && u.EnabledForAssignation).ToList();
        }

        public ArrayList GetAssignees(CWorkItem workItem, bool isBack, int idSkipUser)
        {
            return new ArrayList(GetUsersForAssignation(workItem, isBack, idSkipUser));
        }

        private List<CUser> GetUsersForAssignation(CWorkItem workItem, bool isBack, int idSkipUser)
        {
            // The workitem's Id becomes the workitem id written to the assignation log, and its
            // process and task are converted through EntitiesAdapter.
            return GetAssignees(workItem.Id, EntitiesAdapter.ConvertTo(workItem.Process), EntitiesAdapter.ConvertTo(workItem.Task), workItem.APIWorkItem, idSkipUser, isBack);
        }


        public Prirenor.Metadata.ProcessEngine.Assignations.Assignations GetAssignationRules(Guid guidTask)
        {
            // Read through the cache manager. Callers treat a null result, or null Preconditions,
            // as having no preconditions.
            return _metadataManager.FindAssignationsByTask(_cacheManager, guidTask);
        }

        /// <summary>
        /// Mutates and returns the list passed in. A non-zero per-process default is added alone.
        /// Otherwise, members of the default group are appended, and the admin system user is added
        /// only if the whole list is still empty. Example: list [7] and an empty group gives [7],
        /// with no admin added.
        /// </summary>
        public List<int> GetUserIdsByDefault(int wfclassid, int organizationId, List<int> assignedIds)
        {
            var idDefaultAssignedToProcess = _dataFacade.IdDefaultAssignedToProcess(wfclassid, organizationId);
            if (idDefaultAssignedToProcess != 0)
            {
                assignedIds.Add(idDefaultAssignedToProcess);
            }
            else
            {
                var defaultUsersId = GetDefaultUserIds();
                assignedIds.AddRange(defaultUsersId);
                if (assignedIds.Count == 0)
                {
                    assignedIds.Add(_userManager.GetDomainAdmonSystemUserId());
                }
            }
            return assignedIds;
        }

        public bool GetSkippedAssignationsFlag(int processId)
        {
            // The flag counts only in a DEVELOPMENT environment; elsewhere this returns false
            // without querying the data facade.
            var isDesignerOrigin = _businessEnvironmentService.GetCurrentEnvironment().EnvType ==
                                   Defs.EnvironmentType.DEVELOPMENT;
            return isDesignerOrigin && _dataFacade.HasSkippedAssignationsFlag(processId);
        }

        public bool RegisterFlagIfAssignationsSkipped(int creatorUserId, int processId, int processDefId, int parentProcessId)
        {
            var isDesignerOrigin = _businessEnvironmentService.GetCurrentEnvironment().EnvType == Defs.EnvironmentType.DEVELOPMENT;
            if (!isDesignerOrigin) return false;

            // Child processes inherit the parent's flag, checked recursively through
            // GetSkippedAssignationsFlag. Top-level processes take it from the creator's
            // CreatedCasesSkipAssigRules setting.
            var isSkipped = parentProcessId > 0 ? GetSkippedAssignationsFlag(parentProcessId) : _userManager.GetUser(creatorUserId).CreatedCasesSkipAssigRules;
            if (isSkipped)
            {
                // No task or workitem applies here, so -1 is written for both, and the creator is
                // the only listed user.
                _logger.AddToAssignationLog(processDefId, processId, _idUserToSkipEmpty, -1, new List<int>{ creatorUserId }, DateTime.Now, EAssignationLogType.ProcessWithoutAssignations);
            }
            return isSkipped;
        }

        private List<int> GetUsersId(Process process, Task task, bool isBack, ICAPIWorkItem apiWorkItem, int idUserToSkip, ref bool isEveryOne)
        {
            var assignations = _metadataManager.FindAssignationsByTask(_cacheManager, task.Guid);
            // An Everyone precondition anywhere in the list resets the skip id to the sentinel, so
            // the releasing user is neither removed nor cleared from current assignees.
            if (assignations != null && assignations.Preconditions != null && assignations.Preconditions.Any(precondition => precondition.Method == AssignationMethod.Everyone))
                idUserToSkip = _idUserToSkipEmpty;

            // Going back reuses the assignees logged for this process and task and bypasses
            // precondition evaluation entirely.
            var assignedUsersId = isBack
                ? _logger.GetAssigneesIdsFromLog(process.Id, task.Id)
                : GetAssignedUsersId(process, task, assignations, apiWorkItem, idUserToSkip, ref isEveryOne);

            if (assignedUsersId.Count == 0)
            {
                // Plan workitems and fixed-phase tasks get the current user first. This makes the
                // list non-empty before the default lookups below.
                if (apiWorkItem.IsPlan || task.Phase.Type.Equals(PhaseType.Fixed))
                {
                    assignedUsersId.Add(apiWorkItem.CurrentUser);
                }
                // With no preconditions and nothing to skip, only the process credential user is
                // added, and no default lookup happens.
                if ((assignations == null || assignations.Preconditions == null || assignations.Preconditions.Count == 0) && idUserToSkip == _idUserToSkipEmpty)
                {
                    if (!assignedUsersId.Contains(process.Credential.UserId))
                    {
                        assignedUsersId.Add(process.Credential.UserId);
                    }
                }
                else
                {
                    // Defaults are appended to whatever is already in the list, such as the
                    // current user added above.
                    assignedUsersId = GetUserIdsByDefault(process.ProcessDefinition.WorkflowClassId, process.Organization.Id,
                        assignedUsersId);
                    // The releasing user is removed only when there are several candidates, so a
                    // single default stays even if it is that user. Example: [5, 9] with skip 9
                    // and CanRelease gives [5], but [9] stays [9].
                    if (assignedUsersId.Count > 1)
                    {
                        // Throws a ConfigurationError exception when a user to skip is set but the
                        // workitem cannot be released.
                        assignedUsersId = SkipUserDefaultByRelease(assignedUsersId, apiWorkItem, idUserToSkip);
                    }
                    // If removing the skipped user emptied the list, the process credential user
                    // becomes the assignee.
                    if (assignedUsersId.Count == 0 && !assignedUsersId.Contains(process.Credential.UserId))
                    {
                        assignedUsersId.Add(process.Credential.UserId);
                    }
                }
            }

            // Sent on every call, including the back path and lists built only from fallbacks.
            SendPushNotification(apiWorkItem, assignedUsersId);

            return assignedUsersId;
        }

        /// <summary>
        /// Push notification
        /// </summary>
        /// <param name="workitem"></param>
        /// <param name="assignedIds"></param>
        private void SendPushNotification(ICAPIWorkItem workitem, List<int> assignedIds)
        {
            // A supplier is passed instead of a built message, so users, resource and payload are
            // loaded only when the notification manager invokes it.
            _pushNotificationFacade.NotificationManager.SendTaskAllocation(workitem.Task.TaskType, TaskAllocationMessageSupplier(workitem, assignedIds, _userManager.GetUsers));
        }

        private Func<ITaskMessage> TaskAllocationMessageSupplier(ICAPIWorkItem workitem, List<int> assignedIds, Func<List<int>, List<CUser>> userProvider)
        {
            return () =>
            {
                // Recipients are the UserGuid values of assigned users who have NotifByMessenger
                // set.
                var emails = _userManager.GetUsers(assignedIds).Where(u => u.NotifByMessenger).Select(u => u.UserGuid).ToList();
                var resource = _resourceFactory.Create(workitem.Task.Guid, workitem.Task.DisplayName);
                // The payload carries the workitem id, case id and case number together with the
                // task resource built from its Guid and display name.
                var payload = _payloadFactory.CreateAllocation(workitem.Id, workitem.IdCase, workitem.Case.CaseNumber, resource);
                return _messageFactory.CreateAllocation(workitem.Id, payload, emails);
            };
        }

        private List<int> FilterIdsByEnvironment(List<int> assignedIds, Process process)
        {
            // A positive test assignation user id replaces every candidate and takes precedence
            // over the development skip rule below.
            var idTestAssignationUser = _settings.GetTestAssignationUserId();
            if (idTestAssignationUser > 0)
            {
                assignedIds.Clear();
                assignedIds.Add(idTestAssignationUser);
            }
            else if (_settings.GetCurrentEnvironmentType() == Defs.EnvironmentType.DEVELOPMENT && process.AssignationsSkipped)
            {
                // In development, processes marked AssignationsSkipped are assigned only to their
                // creator.
                assignedIds.Clear();
                assignedIds.Add(process.Creator.Id);
            }
            return assignedIds;
        }

        private List<int> GetAssignedUsersId(Process process, Task task, Prirenor.Metadata.ProcessEngine.Assignations.Assignations assignations, ICAPIWorkItem apiWorkItem, int idUserToSkip, ref bool isEveryOne)
        {
            var usersIdPrecondition = new List<int>();

            // Current assignees are cleared only when a real user is being skipped and the
            // workitem can be released. This happens before any precondition is evaluated.
            if (idUserToSkip != _idUserToSkipEmpty && apiWorkItem.CanRelease)
            {
                _dataFacade.ClearCurrentAssignees(apiWorkItem.Id);
            }

            if (assignations != null && assignations.Preconditions != null)
            {
                // Ad hoc processes evaluate a single chosen precondition. Other processes evaluate
                // every precondition and concatenate the results without removing duplicates.
                if (process.IsAdhocProcess)
                {
                    GetAssignedUserInLiveProcess(process, task, assignations, apiWorkItem, idUserToSkip, usersIdPrecondition);
                }
                else
                {
                    foreach (var precondition in assignations.Preconditions)
                    {
                        var usersIdByPrecondition = _preconditionManager.GetPreconditionUserIds(precondition, process, task, apiWorkItem, idUserToSkip);

                        // Overwritten on each iteration, so only the last precondition decides.
                        // Example: [Everyone returning 4 ids, Users] ends with false.
                        isEveryOne = (precondition.Method == AssignationMethod.Everyone) && (usersIdByPrecondition.Count >= 1);

                        usersIdPrecondition.AddRange(usersIdByPrecondition);
                    }
                }
            }

            return usersIdPrecondition;
        }

        /// <summary>
        /// Gets the preconditions.
        /// </summary>
        /// <param name="process">The idprocess.</param>
        /// <param name="task">The idtask.</param>
        /// <param name="assignations">The assignations.</param>
        /// <param name="apiWorkItem"></param>
        /// <param name="idUserToSkip"></param>
        /// <param name="usersIdPrecondition">The list assignations id to return.</param>
        private void GetAssignedUserInLiveProcess(Process process, Task task, Prirenor.Metadata.ProcessEngine.Assignations.Assignations assignations, ICAPIWorkItem apiWorkItem, int idUserToSkip, List<int> usersIdPrecondition)
        {
            var usersIdByPrecondition = new List<int>();

            // Metadata with exactly one precondition uses it regardless of SelectedPerformerType.
            if (IsOldAssignationsMetadata(assignations))
            {
                usersIdByPrecondition = _preconditionManager.GetPreconditionUserIds(assignations.Preconditions[0], process,
                    task, apiWorkItem, idUserToSkip);
                usersIdPrecondition.AddRange(usersIdByPrecondition);
            }
            else
            {
                // Otherwise the precondition whose Type equals SelectedPerformerType is used. If
                // none matches, nothing is added.
                var precondition = FindPreconditionSelected(assignations);
                if (precondition == null)
                    return;

                usersIdByPrecondition = _preconditionManager.GetPreconditionUserIds(precondition, process, task, apiWorkItem, idUserToSkip);

                // A Users-type precondition that yields nobody falls back to the process owner,
                // through a synthetic precondition.
                if (ValidateAssignedsInLiveProcesses(usersIdByPrecondition, precondition))
                {
                    usersIdByPrecondition = GetOwnerProcess(process, task, apiWorkItem, idUserToSkip);
                }

                usersIdPrecondition.AddRange(usersIdByPrecondition);
            }
        }

        private bool ValidateAssignedsInLiveProcesses(List<int> preconditionUserIds, Precondition precondition)
        {
            return precondition.Type == PerformersType.Users && !preconditionUserIds.Any();
        }

        private List<int> GetOwnerProcess(Process process, Task task, ICAPIWorkItem apiWorkItem, int idUserToSkip)
        {
            return _preconditionManager.GetPreconditionUserIds(GetDefaultPreconditionLiveProcess(), process, task,
                apiWorkItem, idUserToSkip);
        }

        /// <summary>
        /// Creates a default AssignationPrecondition in Metadata, this preconditions is from a LiveProcess
        /// </summary>
        private Precondition GetDefaultPreconditionLiveProcess()
        {
            // Builds an Everyone/Owner precondition with one UserProperty rule, Equal on the
            // UserId property. The empty rule list created first is replaced two statements later.
            var precondition = new Precondition
            {
                Method = AssignationMethod.Everyone,
                Type = PerformersType.Owner
            };

            precondition.Condition = new Condition
            {
                Operator = Prirenor.Metadata.ProcessEngine.Assignations.Operator.Or,
                Rules = new List<AssignationRule>()
            };

            precondition.Condition.Rules = new List<AssignationRule> { new AssignationRule() { Type = AssignationRuleType.UserProperty, Operator = RuleOperator.Equal, Property = GetUserPropertyUserId() } };

            return precondition;
        }

        /// <summary>
        /// Gets the UserId property
        /// </summary>
        /// <returns> The id of the UserId user property </returns>
        public Guid? GetUserPropertyUserId()
        {
            // Cached under "ADHOCPROC"/"UserId". A null cached value is treated as a miss, so a
            // missing property is looked up in metadata again on every call.
            var userProperty = _cacheManager.GetData<Guid?>("ADHOCPROC", "UserId");
            if (userProperty != null)
                return userProperty.Value;
            userProperty = (_metadataManager.GetByName<UserProperty>("UserId"))?.Id;
            _cacheManager.Add("ADHOCPROC", "UserId", userProperty);
            return userProperty;
        }

        private Precondition FindPreconditionSelected(Prirenor.Metadata.ProcessEngine.Assignations.Assignations assignations)
        {
            // List.Find returns the first matching precondition, or null when none matches.
            return assignations.Preconditions.Find(f => f.Type == assignations.SelectedPerformerType);
        }

        private bool IsOldAssignationsMetadata(Prirenor.Metadata.ProcessEngine.Assignations.Assignations assignations)
        {
            return assignations.Preconditions.Count == 1;
        }

        private List<int> GetDefaultUserIds()
        {
            var assignedIds = new List<int>();
            // Guid.Empty means no default group is configured, and the method then returns an
            // empty list.
            var idGroup = _settings.GetGuidDefaultAssignationUserGroup();
            var empty = Guid.Empty;
            if (!empty.Equals(idGroup))
            {
                var defaultUsersId = _userManager.GetIdUsersByGroup(idGroup);
                assignedIds.AddRange(defaultUsersId);
            }
            return assignedIds;
        }

        /// <summary>
        /// Skip the user default
        /// IF the case is releasing and only has one assignee (The user making the release) the user default is not skip.
        /// </summary>
        private List<int> SkipUserDefaultByRelease(List<int> usersIdPrecondition, ICAPIWorkItem apiWorkItem, int idUserToSkip)
        {
            var canReleaseCase = apiWorkItem.CanRelease;

            // Skip the user default
            if (idUserToSkip != _idUserToSkipEmpty)
            {
                // Removing the releasing user requires a releasable workitem; otherwise the
                // exception message is the ConfigurationError enum name.
                if (canReleaseCase)
                {
                    // Removes every occurrence of the skipped id, not just the first.
                    usersIdPrecondition = usersIdPrecondition.FindAll(id => id != idUserToSkip).ToList();
                }
                else
                {
                    throw new Exception(ReleaseActivityResponseType.ConfigurationError.ToString());
                }
            }

            return usersIdPrecondition;
        }

        public int GetWorkItemAllAssigneesCount(long workItemId)
        {
            return _dataFacade.GetWorkItemAllAssigneesCount(workItemId);
        }

        private bool ShouldAddToAssignationLog(int numberOfAssigness, bool isEveryOne)
        {
            return numberOfAssigness >= 1 && !isEveryOne;
        }
    }
}
