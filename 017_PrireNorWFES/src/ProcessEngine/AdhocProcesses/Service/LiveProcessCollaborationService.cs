/*
 * Decides who may view, change or report on an ad hoc process, and stores the per-process
 * collaboration record: owner, collaborators, report users and report groups. Rights come from
 * that record when one exists, otherwise from the process creator, plus an administrator check.
 * ValidateAction also gates each LiveProcessAction by the process state. Save paths validate
 * first, then load the stored record or build a new one. They write a permission-change audit
 * entry comparing the old and new lists, then persist through the engine client's change set,
 * whose failure callback purges the ad hoc caches. An owner change also purges the category
 * caches.
 */
using PrireNor.Defs;
using PrireNor.Organization;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Organization;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LiveProcessCollaborationService : ILiveProcessCollaborationService
    {
        /// <summary>
        /// Collaboration records are fetched through this repository by the process id.
        /// </summary>
        private readonly ILiveProcessSingleChildrenRepository<AdhocCollaboration> collaborationRepository;
        private readonly ILiveProcessEngineClient liveProcessEngineClient;
        private readonly IUserManager userManager;
        private readonly IUserGroupManager userGroupManager;

        public LiveProcessCollaborationService(
            ILiveProcessSingleChildrenRepository<AdhocCollaboration> collaborationRepository,
            ILiveProcessEngineClient liveProcessEngineClient,
            IUserManager userManager,
            IUserGroupManager userGroupManager)
        {
            this.collaborationRepository = collaborationRepository;
            this.liveProcessEngineClient = liveProcessEngineClient;
            this.userManager = userManager;
            this.userGroupManager = userGroupManager;
        }

        /// <summary>
        /// A stored owner wins over the creator. Once a record exists, the creator is no longer
        /// owner unless named as Owner in it. Example: creator 4 and record owner 7 means user 4
        /// gets false.
        /// </summary>
        public bool IsOwner(ICredential credential, AdhocProcess process)
        {
            AdhocCollaboration collaboration = this.GetCollaboration(process.Id.Value);
            if (collaboration != null)
            {
                if (collaboration.Owner == credential.UserId)
                    return true;
                else
                    return false;
            }
            else
                return process.UserCreatorId == credential.UserId;
        }

        /// <summary>
        /// Returns false when there is no record or no collaborator list. The owner is not implied
        /// here.
        /// </summary>
        private bool IsCollaborator(ICredential credential, AdhocProcess process)
        {
            AdhocCollaboration collaboration = this.GetCollaboration(process.Id.Value);
            if (collaboration != null && collaboration.Collaborators != null)
                return collaboration.Collaborators.Contains(credential.UserId);
            return false;
        }

        /// <summary>
        /// Group membership replaces the direct list. If the report groups expand to at least one
        /// user, only those users count and Reports is ignored; with no group users, Reports
        /// decides. Example: groups expand to [3,4] and Reports=[8], so user 8 gets false and user
        /// 3 gets true. Duplicates across groups are harmless because only Contains is used. No
        /// record means false.
        /// </summary>
        private bool CanGenerateReport(ICredential credential, Guid processId)
        {
            var canGenerateReport = false;
            AdhocCollaboration collaboration = this.GetCollaboration(processId);
            if (collaboration != null)
            {
                var users = new List<int>();
                if (collaboration.ReportUserGroups != null)
                {
                    foreach (var groupId in collaboration.ReportUserGroups)
                    {
                        List<int> grupoUsers = this.userGroupManager.GetIncludedUsers(groupId);
                        if (grupoUsers != null && grupoUsers.Count > 0)
                        {
                            users.AddRange(grupoUsers);
                        }
                    }
                }
                canGenerateReport = users.Count > 0 ? users.Contains(credential.UserId) : (collaboration.Reports?.Contains(credential.UserId) ?? false);
            }
            return canGenerateReport;
        }

        /// <summary>
        /// User id 1 or the BAAdministrator role counts as administrator for every check in this
        /// class.
        /// </summary>
        private bool IsAdmon(ICredential credential)
        {
            return credential.UserId == 1 || credential.IsInRole("BAAdministrator");
        }

        public bool IsAllowedToGenerateReports(ICredential credential, AdhocProcess process)
        {
            // The record is fetched twice here, once in CanGenerateReport and again in IsOwner.
            return this.CanGenerateReport(credential, process.Id.Value) || this.IsOwner(credential, process) || this.IsAdmon(credential);
        }

        public bool CanUpdateProcess(ICredential credential, AdhocProcess process)
        {
            return this.IsOwner(credential, process) || this.IsCollaborator(credential, process) || this.IsAdmon(credential);
        }

        public bool IsOwnerOrAdmon(ICredential credential, AdhocProcess process)
        {
            return this.IsOwner(credential, process) || this.IsAdmon(credential);
        }

        /// <summary>
        /// Two gates run in order: access (owner, collaborator or administrator), then state. An
        /// action missing from the switch leaves flag false and is always rejected. Example:
        /// PromoteToPilot on a Pilot process passes the first gate, sets flag to false, and throws
        /// with the process name, state and action.
        /// </summary>
        public void ValidateAction(ICredential credential, AdhocProcess process, LiveProcessAction action)
        {
            if (!this.CanUpdateProcess(credential, process))
                throw new ArgumentException("The user " + credential.UserName + " doesn't has access to process " + process.DisplayName);
            ProcessState state = process.State;
            bool flag = false;
            switch (action)
            {
                case LiveProcessAction.UpdateProcess:
                case LiveProcessAction.DeleteProcess:
                    flag = state == ProcessState.Draft || state == ProcessState.Pilot;
                    break;
                case LiveProcessAction.ReturnToDraft:
                case LiveProcessAction.PromoteToPublished:
                    flag = state == ProcessState.Pilot;
                    break;
                case LiveProcessAction.PromoteToPilot:
                case LiveProcessAction.UpdateObjectsRelatedToTheDiagram:
                    flag = state == ProcessState.Draft;
                    break;
                case LiveProcessAction.UpdateAuthorization:
                case LiveProcessAction.UpdateCollaboration:
                case LiveProcessAction.DropCollaborator:
                case LiveProcessAction.CopyProcess:
                    // Collaboration, authorization and copy actions are allowed in all four listed
                    // states.
                    flag = state == ProcessState.Draft || state == ProcessState.Pilot || state == ProcessState.Published || state == ProcessState.Disabled;
                    break;
                case LiveProcessAction.VersionProcess:
                    flag = state == ProcessState.Published;
                    break;
                case LiveProcessAction.DisableProcess:
                    flag = state == ProcessState.Pilot || state == ProcessState.Published || state == ProcessState.Disabled;
                    break;
            }
            if (!flag)
                throw new ArgumentException(string.Format("The process {0} is in state {1}, the action {2} is not allowed in this state", process.DisplayName, state, action));
        }

        public AdhocCollaboration GetCollaboration(Guid processId)
        {
            return this.collaborationRepository.Get(processId);
        }

        /// <summary>
        /// When nothing is stored, returns an unsaved record with only Owner set to the creator.
        /// UpdateCollaboration must first pass ValidateAction.
        /// </summary>
        public AdhocCollaboration GetCollaborationOrDefault(ICredential credential, AdhocProcess process)
        {
            this.ValidateAction(credential, process, LiveProcessAction.UpdateCollaboration);
            return this.GetCollaboration(process.Id.Value) ?? new AdhocCollaboration()
            {
                Owner = process.UserCreatorId
            };
        }

        /// <summary>
        /// Same fallback, but without any access or state check.
        /// </summary>
        public AdhocCollaboration GetCollaborationOrDefault(AdhocProcess process)
        {
            return this.GetCollaboration(process.Id.Value) ?? new AdhocCollaboration()
            {
                Owner = process.UserCreatorId
            };
        }

        /// <summary>
        /// On an owner transfer, the new owner leaves the collaborator list and the previous owner
        /// joins it. Example: stored owner 5, incoming owner 7 and incoming collaborators [7,9]
        /// give [9,5]; the owner becomes 7, then the category caches are purged. Only Owner and
        /// Collaborators are taken from rawCollab.
        /// </summary>
        public void SaveCollaboration(ICredential credential, AdhocProcess process, AdhocCollaboration rawCollab)
        {
            AdhocCollaboration newCollaboration = this.ValidateActionAndGetCollaboration(credential, process);
            if (newCollaboration.Owner != rawCollab.Owner)
            {
                rawCollab.Collaborators = rawCollab.Collaborators ?? new List<int>();
                rawCollab.Collaborators.Remove(rawCollab.Owner);
                rawCollab.Collaborators.Add(newCollaboration.Owner);
                newCollaboration.Owner = rawCollab.Owner;
                this.liveProcessEngineClient.PurgeCategories();
            }
            // The audit subtype is chosen by list size only. Nothing stored, or more incoming
            // collaborators than stored, logs an add; an equal or smaller count logs a remove. The
            // entry is logged before the save runs.
            EventSubType.PermissionChanges eventSubType = newCollaboration.Collaborators == null || (newCollaboration.Collaborators.Count < (rawCollab.Collaborators?.Count ?? 0)) ? EventSubType.PermissionChanges.LPAddCollaborator : EventSubType.PermissionChanges.LPRemoveCollaborator;
            this.AddToAuditLog(credential, eventSubType, process.Id, newCollaboration.Collaborators, rawCollab.Collaborators);
            newCollaboration.Collaborators = rawCollab.Collaborators;
            this.SaveCollaboration(process.Id.Value, newCollaboration);
        }

        /// <summary>
        /// Incoming report users arrive as user Guids and are mapped to integer ids before storing.
        /// Report groups are stored as given.
        /// </summary>
        public void SaveColaboratorsReports(ICredential credential, AdhocProcess process, AdhocCollaborationGuid collaborationGuid)
        {
            AdhocCollaboration newCollaboration = this.ValidateActionAndGetCollaboration(credential, process);
            var reports = this.GetIdUsers(collaborationGuid.Reports);
            // An add is logged when nothing was stored, or when the report user count or the group
            // count grows; otherwise a remove is logged.
            EventSubType.PermissionChanges eventSubType = (newCollaboration.Reports == null || (newCollaboration.Reports.Count < collaborationGuid.Reports.Count || (newCollaboration.ReportUserGroups != null && newCollaboration.ReportUserGroups.Count < collaborationGuid.ReportUserGroups.Count))) ? EventSubType.PermissionChanges.LPAddUserReport : EventSubType.PermissionChanges.LPRemoveUserReport;
            this.AddToAuditLog(credential, eventSubType, process.Id, newCollaboration.Reports, reports, newCollaboration.ReportUserGroups, collaborationGuid.ReportUserGroups);
            newCollaboration.Reports = reports;
            newCollaboration.ReportUserGroups = collaborationGuid.ReportUserGroups;
            this.SaveCollaboration(process.Id.Value, newCollaboration);
        }

        /// <summary>
        /// Makes one userManager lookup per Guid. Order is preserved and duplicates are kept.
        /// </summary>
        private List<int> GetIdUsers(List<Guid> reports)
        {
            var idUsers = new List<int>();
            foreach (Guid userUuid in reports)
            {
                idUsers.Add(this.userManager.getUser(userUuid).Id);
            }
            return idUsers;
        }

        /// <summary>
        /// Builds an unsaved record tied to the process: a fresh Id, ParentId set to the process
        /// id, DeployOnParent false, a catalog name built from the process id, and the creator as
        /// owner.
        /// </summary>
        public AdhocCollaboration GetNewCollaboration(AdhocProcess process)
        {
            return new AdhocCollaboration()
            {
                Id = new Guid?(Guid.NewGuid()),
                ParentId = process.Id,
                DeployOnParent = new bool?(false),
                CatalogName = string.Format("Collaboration_{0}", process.Id),
                Owner = process.UserCreatorId
            };
        }

        /// <summary>
        /// Lets a collaborator remove themselves. After ValidateAction, IsCollaborator guarantees
        /// the record and its list exist, so the Remove below has a non-null list. An owner who is
        /// not also in the list is refused.
        /// </summary>
        public void DropProcessCollaborator(ICredential credential, AdhocProcess process)
        {
            this.ValidateAction(credential, process, LiveProcessAction.DropCollaborator);
            if (!this.IsCollaborator(credential, process))
                throw new ArgumentException("The user " + credential.UserName + " can't drop access to the process because he is not a collaborator");
            AdhocCollaboration collab = this.GetCollaboration(process.Id.Value);
            collab.Collaborators.Remove(credential.UserId);
            this.liveProcessEngineClient.ExecuteChangeSet(() => this.collaborationRepository.Save(collab), null, () => this.collaborationRepository.PurgeAll());
        }

        /// <summary>
        /// Shared precondition for the save methods. UpdateCollaboration must pass, and the caller
        /// must be owner or administrator, so a plain collaborator cannot edit the record. Returns
        /// the stored record or a new unsaved one.
        /// </summary>
        private AdhocCollaboration ValidateActionAndGetCollaboration(ICredential credential, AdhocProcess process)
        {
            this.ValidateAction(credential, process, LiveProcessAction.UpdateCollaboration);
            if (!this.IsOwnerOrAdmon(credential, process))
                throw new ArgumentException("The user " + credential.UserName + " can't update the collaboration definition");
            return this.GetCollaboration(process.Id.Value) ?? this.GetNewCollaboration(process);
        }

        private void SaveCollaboration(Guid processId, AdhocCollaboration collab)
        {
            // The save runs inside a change set. On failure, every ad hoc cache entry and the
            // category caches are purged.
            this.liveProcessEngineClient.ExecuteChangeSet(() => this.collaborationRepository.Save(collab), null, () => this.collaborationRepository.PurgeAll());
        }

        /// <summary>
        /// Serializes the ids into one JSON payload with keys ProcessId, OldUsers, CurrentUsers,
        /// OldGroups and CurrentGroup. It logs the payload with the caller's user name and domain
        /// through the audit logger obtained from the service locator.
        /// </summary>
        public void AddToAuditLog(
          ICredential credential,
          EventSubType.PermissionChanges eventSubType,
          Guid? processId,
          List<int> oldUsers,
          List<int> currentUsers,
          List<Guid> oldGroups = null,
          List<Guid> currentGroups = null)
        {
            EventSubType.PermissionChanges eventSubType1 = eventSubType;
            var permissionChangesEvent = new PermissionChangesEvent(eventSubType1, JsonConvert.SerializeObject(new
            {
                ProcessId = processId,
                OldUsers = oldUsers,
                CurrentUsers = currentUsers,
                OldGroups = oldGroups,
                CurrentGroup = currentGroups
            }), credential.UserName, credential.Domain);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log<EventSubType.PermissionChanges>((ILogEvent<EventSubType.PermissionChanges>)permissionChangesEvent);
        }
    }
}
