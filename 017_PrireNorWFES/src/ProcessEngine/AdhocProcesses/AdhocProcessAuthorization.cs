/*
 * Filters the live ad hoc processes down to those a given credential may see.
 * GetAuthorizedAdhocProcesses is the core: it keeps only processes that are not disabled and are
 * Publishing, Paused or Running, then checks each one's authorization list, and the two category
 * methods filter its result further. A process with no authorization entries is visible only to
 * its owner; otherwise the user must be listed directly or belong to a listed user group.
 * GetAuthorizedAdhocProcess applies the same rule to a single process and throws instead of
 * returning null, while the reports query relies on the collaboration service's report permission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Organization;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.AdhocProcesses;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class AdhocProcessAuthorization : IAdhocProcessAuthorization
    {
        private readonly IMetadataManager metadataManager;
        private readonly IUserGroupManager userGroup;
        private readonly ILiveProcessService liveProcessService;
        private readonly ILiveProcessCollaborationService collaborationService;

        public AdhocProcessAuthorization(IMetadataManager metadataManager, IUserGroupManager userGroup, ILiveProcessService liveProcessService, ILiveProcessCollaborationService collaborationService)
        {
            this.metadataManager = metadataManager;
            this.userGroup = userGroup;
            this.liveProcessService = liveProcessService;
            this.collaborationService = collaborationService;
        }

        public List<AdhocProcess> GetAdhocProcessesByCategory(Guid? categoryGuid, ICredential credential)
        {
            List<AdhocProcess> processes = new List<AdhocProcess>();
            // A null category yields an empty list rather than the uncategorised processes; those
            // come from GetAdhocProcessesWithoutCategory.
            if (categoryGuid.HasValue)
            {
                processes = GetAuthorizedAdhocProcesses(credential).Where(obj => obj.Category == categoryGuid).ToList();
            }

            return processes;
        }

        public List<AdhocProcess> GetAdhocProcessesWithoutCategory(ICredential credential)
        {
            return GetAuthorizedAdhocProcesses(credential).Where(obj => !obj.Category.HasValue).ToList();
        }

        public List<AdhocProcess> GetAuthorizedAdhocProcesses(ICredential credential)
        {
            List<AdhocProcess> authorizedProcesses = new List<AdhocProcess>();

            // Disabled processes and any state other than Publishing, Paused or Running are
            // dropped before any authorization lookup is made.
            foreach (AdhocProcess process in liveProcessService.GetAllProcesses().Where(
                process => 
                !process.Disabled && 
                (process.State == ProcessState.Publishing || process.State == ProcessState.Paused || process.State == ProcessState.Running)))
            {
                //Get authorization of process
                var authorization = liveProcessService.GetAuthorization(((MetadataObjectAdapter)process).Id.Value);

                // A missing, value-less or empty authorization means nobody was granted access
                // explicitly, so only the owner (per the collaboration service) sees the process;
                // for example, an empty list and a non-owner credential leaves the process out.
                if (authorization == null || authorization.Values == null || authorization.Values.Count == 0)
                {
                    if (collaborationService.IsOwner(credential, process))
                    {
                        authorizedProcesses.Add(process);
                    }
                }
                else if (this.isAuthorizedProcess(authorization, credential))
                {
                    authorizedProcesses.Add(process);
                }
            }

            return authorizedProcesses;
        }

        /// <summary>
        /// Only authorization is checked here; the Disabled flag and state filter used by the list
        /// method are not applied.
        /// </summary>
        public AdhocProcess GetAuthorizedAdhocProcess(Guid processId, ICredential credential)
        {
            var process = liveProcessService.GetProcess(processId);
            //Get authorization of process
            var authorization = liveProcessService.GetAuthorization(((MetadataObjectAdapter)process).Id.Value);

            if (authorization == null || authorization.Values == null || authorization.Values.Count == 0)
            {
                if (collaborationService.IsOwner(credential, process))
                {
                    return process;
                }
            }
            else if (isAuthorizedProcess(authorization, credential))
            {
                return process;
            }

            // Reached when the credential is neither the owner of an unrestricted process nor
            // covered by a user or group entry.
            throw new Exception("It is not authorized to view process information.");
        }


        /// <summary>
        /// Verify if the process is authorized with at least one user or usergroup type which currentcultureuser has.
        /// </summary>
        /// <param name="processAuth"></param>
        /// <returns></returns>
        private bool isAuthorizedProcess(AdhocAuthorization processAuth, ICredential credential)
        {
            //Verify if the process is authorized for at least one user
            var isAuthorizedUser = processAuth.Values.Exists(obj => obj.Type == AuthorizationType.User && obj.Value == credential.UserId);

            // The group check runs only when no direct user entry matches, so group membership is
            // queried only when needed.
            if (!isAuthorizedUser)
            {
                //Verify if the process is authorized for at least one of the users group that 
                isAuthorizedUser = processAuth.Values.Exists(obj => obj.Type == AuthorizationType.UserGroup && isCurrentUserInGroup(obj.Reference.Value, credential));
            }

            return isAuthorizedUser;
        }

        private bool isCurrentUserInGroup(Guid groupId, ICredential credential)
        {
            return this.userGroup.ExistUserInGroup(groupId, credential.UserId);
        }

        /// <summary>
        /// Comparing the nullable category with == means a null categoryId selects only processes
        /// without a category; access here comes from the report permission, not the authorization
        /// list.
        /// </summary>
        public IEnumerable<AdhocProcess> GetAuthorizedAdhocProcessesForReports(ICredential credential, Guid? categoryId)
        {
            return liveProcessService.
                GetAllProcesses().
                Where(p =>
                    p.Category == categoryId && (p.State == ProcessState.Paused || p.State == ProcessState.Running || p.State == ProcessState.Publishing)
                    && collaborationService.IsAllowedToGenerateReports(credential, p));
        }
    }
}
