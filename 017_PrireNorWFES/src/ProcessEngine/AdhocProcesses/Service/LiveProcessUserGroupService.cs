/*
 * Manages the ad hoc user groups that live processes use: creating, renaming and deleting group
 * metadata, listing groups and their members, and adding or removing members with an audit entry.
 * Create, Update and Delete each run under their own static lock, validate or look up the group
 * first, and commit through liveProcessEngineClient.ExecuteChangeSet. Every lookup goes through
 * FindBy, which scans GetAll under a fourth lock. Before a group is deleted, qualifying processes
 * that reference it through authorizations or task assignation rules have those entries removed. A
 * catalog error about remaining references is turned into a localized message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog.Exceptions;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces.AdhocProcesses;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using Prirenor.Organization;
using Prirenor.Metadata.Organization;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Metadata.ProcessEngine.Assignations;
using Prirenor.Interfaces.MetadataManager;
using PrireNor.Commons.LinQExtensions;
using PrireNor.Defs;
using PrireNor.Organization.DA;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.Trace.Audit.Logs.Model.Business;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.ProcessEngine;
using Newtonsoft.Json;
using Vision.Util;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LiveProcessUserGroupService : ILiveProcessUserGroupService
    {
        /// <summary>
        /// IsCatalogException uses this type name and the message text below to recognise a catalog
        /// error about deleting referenced objects, without referencing that exception type
        /// directly.
        /// </summary>
        private const string NAME_CATALOG_SERVICE_EXCEPTION = "CatalogServiceException";

        private const string ERROR_CATALOG_DELETING_OBJECT_WITH_REFERENCES = "One or more objects can not be deleted because are referenced";

        /// <summary>
        /// The four static locks are shared by all instances, and each one guards a single kind of
        /// operation. Calls of the same kind are serialized against each other but not against
        /// calls of other kinds.
        /// </summary>
        static object FindObjectLock = new object();

        static object CreateObjectLock = new object();

        static object UpdateObjectLock = new object();

        static object DeleteObjectLock = new object();

        private readonly IUserGroupManager userGroupManager;

        private readonly IResourceCatalog resourceManager;
        private readonly CUserManagerDA userManagerDA;

        private readonly ILiveProcessEngineClient liveProcessEngineClient;
        private readonly ILiveProcessUserGroupRepository userGroupRepository;

        private readonly ILiveProcessService liveProcessService;
        private readonly ILiveProcessTaskService liveProcessTaskService;
        private readonly ILiveProcessAssignationService liveProcessAssignationService;
        private readonly IAdhocUserService adhocUserService;
        private readonly PrireNor.Organization.IUserManager userManager;

        public LiveProcessUserGroupService(IUserGroupManager userGroupManager, IResourceCatalog resourceManager, ILiveProcessEngineClient liveProcessEngineClient, ILiveProcessUserGroupRepository userGroupRepository, ILiveProcessService liveProcessService, ILiveProcessTaskService liveProcessTaskService, ILiveProcessAssignationService liveProcessAssignationService, IAdhocUserService adhocUserService, PrireNor.Organization.IUserManager userManager)
        {
            this.userGroupManager = userGroupManager;
            this.resourceManager = resourceManager;
            this.liveProcessEngineClient = liveProcessEngineClient;
            this.userGroupRepository = userGroupRepository;
            this.liveProcessService = liveProcessService;
            this.liveProcessTaskService = liveProcessTaskService;
            this.liveProcessAssignationService = liveProcessAssignationService;
            this.adhocUserService = adhocUserService;
            this.userManager = userManager;

            // Unlike the other dependencies, this data-access object is constructed here;
            // AddUserToGroup and RemoveUserFromGroup change membership through it directly.
            userManagerDA = new CUserManagerDA();
        }

        public Guid Create(AdhocUserGroupVO group)
        {
            lock (CreateObjectLock)
            {
                // Validation happens inside the lock, so the duplicate-name check and the create
                // that follows cannot interleave with another Create.
                ValidateDisplayName(group);

                var guidId = Guid.NewGuid();
                // The group belongs to the current workspace and is flagged IsAdhoc, which Update
                // and Delete both require. CatalogName is "LP_" plus the untrimmed display name
                // passed through CString.FormatName with 250, while DisplayName itself is stored
                // trimmed.
                var userGroup = new UserGroup()
                {
                    Id = guidId,
                    DeployOnParent = false,
                    IsAdhoc = true,
                    DisplayName = group.DisplayName.Trim(),
                    Description = group.Description,
                    ParentId = liveProcessEngineClient.GetWorkspaceId(),
                    CatalogName = "LP_" + CString.FormatName(group.DisplayName, 250),
                };

                liveProcessEngineClient.ExecuteChangeSet(() => userGroupRepository.Create(userGroup));

                return guidId;
            }
        }

        public void Update(AdhocUserGroupVO group)
        {
            lock (UpdateObjectLock)
            {
                ValidateDisplayName(group);

                // When no group has this Id, Update returns without changing anything.
                var userGroup = this.FindBy(ug => ug.Id == group.Id);

                if (userGroup != null)
                {
                    // A JSON round trip yields a separate object, so the edits below do not alter
                    // the instance returned by GetAll before the change set saves it.
                    userGroup = DeepClone(userGroup);

                    if (!userGroup.IsAdhoc)
                    {
                        throw new ArgumentException("Only Adhoc user groups can be updated");
                    }

                    userGroup.DisplayName = group.DisplayName.Trim();
                    userGroup.Description = group.Description;
                    // modify catalog name as it is being used to check duplicity
                    userGroup.CatalogName = "LP_" + CString.FormatName(group.DisplayName, 250);

                    liveProcessEngineClient.ExecuteChangeSet(() => userGroupRepository.Save(userGroup));
                }
            }
        }

        public void Delete(Guid groupId)
        {
            lock (DeleteObjectLock)
            {
                // An unknown id is ignored; a group that is not adhoc throws.
                var userGroup = this.FindBy(ug => ug.Id == groupId);

                if (userGroup != null)
                {
                    if (!userGroup.IsAdhoc)
                    {
                        throw new ArgumentException("Only Adhoc user groups can be deleted");
                    }

                    try
                    {
                        // Only processes outside the four states in IsActiveProcess are cleaned.
                        // References from processes in those states stay, and the repository
                        // delete below can then raise the catalog error handled in the catch.
                        var allProcesses = GetAllProcesessDependences(groupId);
                        if (allProcesses != null && allProcesses.Count() > 0)
                            DeleteReferences(allProcesses);

                        liveProcessEngineClient.ExecuteChangeSet(() => userGroupRepository.Delete(groupId));
                    }
                    catch (Exception e)
                    {
                        // The inner exception is checked too, so a wrapped catalog error is also
                        // turned into the localized message; any other exception is rethrown.
                        if (IsCatalogException(e) || IsCatalogException(e.InnerException))
                        {
                            throw new Exception(LocalizeKey("prirenor-quickprocess-message-group-used"));
                        }
                        else
                        {
                            throw e;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True for Stopped, Executing, Suspended and Draft; Delete skips processes in these states
        /// when removing references.
        /// </summary>
        private static bool IsActiveProcess(AdhocProcess process)
        {
            return process.State == ProcessState.Stopped ||
                process.State == ProcessState.Executing ||
                process.State == ProcessState.Suspended ||
                process.State == ProcessState.Draft;
        }

        private List<AdhocProcess> GetAllProcesessDependences(Guid groupId)
        {
            var allProcesses = liveProcessService.GetAllProcesses();
            // A null process list from liveProcessService yields an empty list.
            return allProcesses?.Where(p => !IsActiveProcess(p) && HasDependencies(p, groupId))?.ToList() ?? new List<AdhocProcess>();
        }

        private bool HasDependencies(AdhocProcess process, Guid groupId)
        {
            var guidProcess = process.Id.GetValueOrDefault();
            // A null process Id becomes Guid.Empty. The authorization check runs first and, when
            // true, skips the task scan.
            return HasGroupAuthorizationReference(guidProcess, groupId) || HasGroupTaskReference(guidProcess, groupId);
        }

        private bool HasGroupAuthorizationReference(Guid guidProcess, Guid groupId)
        {
            var authorization = liveProcessService.GetAuthorization(guidProcess);
            // A missing authorization or a null Values collection counts as no reference.
            return authorization?.Values?.Any(item => IsGroupAuthorizationReference(item, groupId)) ?? false;
        }

        private static bool IsGroupAuthorizationReference(AuthorizationItem item, Guid groupId)
        {
            return item.Type == AuthorizationType.UserGroup && item.Reference == groupId;
        }

        private bool HasGroupTaskReference(Guid guidProcess, Guid groupId)

        {
            // Loads the assignation of each task and returns true at the first precondition rule
            // whose Groups contains the id. For example, Groups [A, B] with groupId B returns
            // true.
            var tasks = liveProcessTaskService.GetTasksByProcess(guidProcess);

            foreach (var task in tasks)
            {
                var guid = task.Id.GetValueOrDefault();
                var assignations = liveProcessAssignationService.FindByIdTask(guid);

                if (assignations?.Preconditions?.Count > 0)
                {
                    foreach (var precondition in assignations.Preconditions)
                    {
                        var exist = precondition.Condition.Rules.Any(rule =>
                        {
                            return rule.Groups != null && rule.Groups.Any(group => group == groupId);
                        });

                        if (exist)
                            return true;
                    }
                }
            }

            return false;
        }

        private void DeleteReferences(List<AdhocProcess> allProcesses)
        {
            if (allProcesses != null && allProcesses.Count > 0)
            {
                // For each process, every assignation of every task and the process's whole
                // authorization are deleted, not only the entries that name the group.
                allProcesses.ToList().ForEach(proc =>
                {
                    DeleteDependencesFromTasks(proc);
                    liveProcessService.DeleteAuthorization(proc.Id.GetValueOrDefault());
                });
            }
        }

        private void DeleteDependencesFromTasks(AdhocProcess process)
        {
            var guidProcess = process.Id.GetValueOrDefault();
            var tasks = liveProcessTaskService.GetTasksByProcess(guidProcess);

            foreach (var task in tasks)
            {
                liveProcessAssignationService.DeleteByTask(task.Id.GetValueOrDefault());
            }
        }

        private static bool IsCatalogException(Exception ex)
        {
            // A null exception gives false, which makes the InnerException check in Delete
            // harmless when there is no inner exception.
            return ex is DeleteReferencedElementsException ||
               (ex != null && ex.GetType().Name.Equals(NAME_CATALOG_SERVICE_EXCEPTION) &&
                ex.Message.Contains(ERROR_CATALOG_DELETING_OBJECT_WITH_REFERENCES));
        }

        public IList<UserGroup> GetAll()
        {
            lock (FindObjectLock)
            {
                return userGroupRepository.GetAll();
            }
        }

        public List<int> GetUsersId(Guid groupId)
        {
            // Unknown or non-adhoc groups yield an empty list without calling userGroupManager.
            var userGroup = this.FindBy(ug => ug.Id == groupId && ug.IsAdhoc);

            if (userGroup == null)
            {
                return new List<int>();
            }

            return userGroupManager.GetIncludedUsers(groupId);
        }

        public void RemoveUserFromGroup(Guid groupId, int userId, ICredential credential)
        {
            // Membership changes bypass the change set. PurgeCategories runs after each change,
            // then an audit event records the group and the user.
            userManagerDA.RemoveUserGroup(userId, groupId);
            liveProcessEngineClient.PurgeCategories();
            AddToAuditLog(credential, EventSubType.PermissionChanges.LPRemoveGroupUser, groupId, userId);
        }

        public void AddUserToGroup(Guid groupId, int userId, ICredential credential)
        {
            userManagerDA.AddUserGroup(userId, groupId);
            liveProcessEngineClient.PurgeCategories();
            AddToAuditLog(credential, EventSubType.PermissionChanges.LPAddGroupUser, groupId, userId);
        }

        /// <summary>
        /// User group metadata getter filtered by delegate
        /// </summary>
        /// <returns>The User Groups that accomplish the delegate</returns>
        /// <param name="filter">Delegate for user group filter</param>
        public UserGroup FindBy(Func<UserGroup, bool> filter)
        {
            // Returns the first match in GetAll order, or null when nothing matches.
            return GetAll().Where(u => filter.Invoke(u)).FirstOrDefault();
        }

        private string LocalizeKey(string key)
        {
            // The key is resolved for the current thread's UI culture name.
            return resourceManager.GetResource(System.Threading.Thread.CurrentThread.CurrentUICulture.Name, key);
        }

        /// <summary>
        /// Validates the group
        /// </summary>
        /// <param name="group">Group data transfer object</param>
        private void ValidateDisplayName(AdhocUserGroupVO group)
        {
            // Null, empty and whitespace-only names are rejected before the duplicate check.
            if (string.IsNullOrWhiteSpace(group.DisplayName))
            {
                throw new ArgumentException("The user group display name can't be empty");
            }
            
            // FindBy returns a group or null, which is converted to an Option below, so IfSome
            // throws only when a conflicting group exists.
            var groupName = group.DisplayName.Trim();

            ((LanguageExt.Option<UserGroup>)FindBy(u => 
            {
                // Names are compared trimmed and case-insensitively, and a match on the group's
                // own Id is ignored so Update can keep the same name. For example, an existing
                // "Sales " conflicts with a new "sales" from any other group.
                if (u.DisplayName.Trim().Equals(groupName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return (u.Id != group.Id);
                }

                return false;
            })).IfSome(u => 
            {
                throw new ArgumentException(LocalizeKey("prirenor-liveprocess-message-user-group-name-exist"));
            });
        }

        private T DeepClone<T>(T toClone)
        {
            // The copy holds only what Json.NET serializes and deserializes for T.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(toClone));
        }

        public void AddToAuditLog(ICredential credential, EventSubType.PermissionChanges eventSubType, Guid groupId, int userIdAffected)
        {
            // The audit payload is the group id and the affected user id serialized as JSON; the
            // credential supplies the user name and domain.
            var data = new { GroupId = groupId, UserImpacted = userIdAffected };

            var dataToSave = JsonConvert.SerializeObject(data);

            var eventToLog = new PermissionChangesEvent(eventSubType, dataToSave, credential.UserName, credential.Domain);

            // The audit logger is resolved through the service locator on every call.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(eventToLog);
        }

        /// <summary>
        /// A single shared instance is returned for every group without members.
        /// </summary>
        private static readonly List<UserInfoGuidVO> EMPTY_LIST = new List<UserInfoGuidVO>();

        public List<UserInfoGuidVO> GetLiveProcessUsersByUserGroup(Guid groupId, bool includeUserPicture)
        {
            // Passing null for includeDisabledUsers leaves that choice to UserFilterVO and
            // adhocUserService.
            return GetLiveProcessUsersByUserGroup(groupId, includeUserPicture, null);
        }

        public List<UserInfoGuidVO> GetLiveProcessUsersByUserGroup(Guid groupId, bool includeUserPicture, bool? includeDisabledUsers)
        {
            var membersIds = GetUsersId(groupId);
            // GetUsersId returns an empty list for unknown or non-adhoc groups, which ends here
            // with EMPTY_LIST.
            if (!membersIds.Any())
            {
                return EMPTY_LIST;
            }

            // Member ids are widened from int to long into a hash set, which drops duplicates.
            var filter = new UserFilterVO(membersIds.ToHashSet(id => (long)id),
                includeUserPicture: includeUserPicture,
                includeDisabledUsers: includeDisabledUsers);
            return adhocUserService.GetUserInformationGuid(filter).ToList();
        }
    }
}
