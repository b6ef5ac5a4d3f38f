using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PrireNor.Authentication.Cache;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.DTO;
using PrireNor.Defs.Organization;
using PrireNor.EntityManager;
using PrireNor.Organization.DA;
using PrireNor.Organization.Exceptions;
using PrireNor.Organization.Resources;
using PrireNor.Organization.SCIM.Comparer;
using PrireNor.Organization.UserDelegate;
using PrireNor.Organization.UserSync;
using PrireNor.Organization.Users;
using PrireNor.Defs.WorkflowEngine.Attributes;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.MD.Services.Organizations;
using Prirenor.Organization;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.Util.Rest.QueryFilter;
using Prirenor.UtilCommon.Logger.EventLogCore;
using static System.Convert;
using static Prirenor.UtilCommon.UtilCommons;
using LanguageExt;

namespace PrireNor.Organization
{
    /// <summary>
    ///   User Manager
    /// </summary>
    [System.Obsolete("User management should be done via Scopes")]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class CUserManager : IUserManager, IBasicUserManager, IDisposable
    {
        public const int DomainAdmonSystemUSerId = 1;
        private readonly CUserManagerDA _userManagerDa;
        private IUserDelegationManager _userDelegationManager;
        private IEventLogService _eventLogService;
        private bool _disposed;

        private IUserDelegationManager UserDelegationManager => _userDelegationManager ?? (_userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service);
        /// <summary>
        /// A reflexive strongly typed service locating method using service locator.
        /// use this method instead of directly referencing the service
        /// </summary>
        public IEventLogService EventLogService => _eventLogService ?? (_eventLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service);

        public CUserManager()
        {
            _userManagerDa = new CUserManagerDA();
        }

        /// <summary>
        /// Modifies a user
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        /// <param name="sFullName">User full name</param>
        /// <param name="sUserName">User name</param>
        /// <param name="sDomain">User domain</param>
        /// <param name="sEmail">User email</param>
        /// <param name="iPositionId">Postition identifier</param>
        /// <param name="iAreaId">Area identifier</param>
        /// <param name="iLocationId">Location identifier</param>
        /// <param name="bIsEnabled">true if the user is enabled</param>
        /// <param name="iBossId">Boss user identifier</param>
        /// <param name="sContactEmail">Contact email</param>
        public CUser modifyUser(int iUserId, string sFullName, string sUserName, string sDomain,
                                string sEmail, int iPositionId, int iAreaId, int iLocationId,
                                bool bIsEnabled, int iBossId, string sContactEmail)
        {
            // This overload passes no delegate (0) and disabled delegation. It reuses bIsEnabled
            // as the enabled-for-assignation flag.
            return modifyUser(iUserId, sFullName, sUserName, sDomain, sEmail, iPositionId, iAreaId, iLocationId, bIsEnabled, iBossId, sContactEmail, 0, bIsEnabled, false);
        }

        /// <summary>
        /// Modifies a user
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        /// <param name="sFullName">User full name</param>
        /// <param name="sUserName">User name</param>
        /// <param name="sDomain">User domain</param>
        /// <param name="sEmail">User email</param>
        /// <param name="iPositionId">Postition identifier</param>
        /// <param name="iAreaId">Area identifier</param>
        /// <param name="iLocationId">Location identifier</param>
        /// <param name="bIsEnabled">true if the user is enabled</param>
        /// <param name="iBossId">Boss user identifier</param>
        /// <param name="sContactEmail">Contact email</param>
        /// <param name="iDelegateId">Delegated user identifier</param>
        /// <param name="bIsEnabledForAssignation">Has this user been enabled for assignation?</param>
        /// <param name="bDelegateEnabled">Has the delegation been enabled?</param>
        /// <returns>CUser</returns>
        public CUser modifyUser(int iUserId, string sFullName, string sUserName, string sDomain,
                                string sEmail, int iPositionId, int iAreaId, int iLocationId,
                                bool bIsEnabled, int iBossId, string sContactEmail, int iDelegateId, bool bIsEnabledForAssignation, bool bDelegateEnabled)
        {
            //Check if the user already exists.
            CUser user = getUser(sDomain, sUserName);

            // Delegates are read before the update so refreshUser can still evict the cache
            // entries of users this user delegated to before the change.
            List<int> oldDelegates = UserDelegationManager.GetUsersDelegatedByUser(iUserId, SourceFunctionalityType.Undefined);
            // A match on domain and username that belongs to another id means the rename would
            // collide with an existing account. A match on the same id is the user being edited
            // and is allowed.
            if (user != null && iUserId != user.Id)
            {
                throw new Exception(CResources.GetResourceString("CUserMgrDA_AlreadyExists", "User Already Exists") + ": " + sUserName);
            }

            _userManagerDa.modifyUser(iUserId, sFullName, sUserName, sDomain, sEmail, iPositionId, iAreaId, iLocationId, bIsEnabled, iBossId, sContactEmail, iDelegateId, bIsEnabledForAssignation, bDelegateEnabled);

            // The user is not new, so the refresh also evicts the entity-instance and UAUTH
            // entries for this id.
            user = refreshUser(iUserId, false, oldDelegates);

            return user;
        }

        /// <summary>
        /// Activates the user notification by messenger 
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        public void ActivateNotifByMessenger(int iUserId)
        {
            _userManagerDa.UpdateNotifByMessenger(iUserId, true);
            // The "USR" entry is dropped before reloading. Otherwise getUser would return the
            // cached object with the old messenger flag.
            CCacheManager.GlobalCache.Remove("USR", iUserId.ToString());
            // This call reloads the user from the database and caches it again. The result is
            // discarded.
            getUser(iUserId);
        }

        /// <summary>
        /// Deactivates the user notification by messenger.
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        public void DeactivateNotifByMessenger(int iUserId)
        {
            _userManagerDa.UpdateNotifByMessenger(iUserId, false);
            CCacheManager.GlobalCache.Remove("USR", iUserId.ToString());
            getUser(iUserId);
        }

        /// <summary>
        /// Refreshes a User
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        /// <returns>User refreshed</returns>
        public CUser refreshUser(int iUserId)
        {
            return refreshUser(iUserId, false);
        }

        /// <summary>
        /// Refreshes a User
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        /// <param name="bNewUser">User NEW</param>
        /// <returns>User refreshed</returns>
        public CUser refreshUser(int iUserId, bool bNewUser)
        {
            return refreshUser(iUserId, bNewUser, new List<int>());
        }

        /// <summary>
        /// Refreshes a User
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        /// <param name="bNewUser">User NEW</param>
        /// <param name="oldDelegates">Old inbox's delegates</param>
        /// <returns>User refreshed</returns>
        public CUser refreshUser(int iUserId, bool bNewUser, List<int> oldDelegates)
        {
            // The cache entries of current delegates, current delegators and former delegates are
            // evicted, because each of them holds delegation data that mentions this user.
            foreach (int delegateId in UserDelegationManager.GetUsersDelegatedByUser(iUserId, SourceFunctionalityType.Undefined))
            {
                CCacheManager.GlobalCache.Remove("USR", delegateId.ToString());
            }

            foreach (int delegatorId in UserDelegationManager.GetUsersWhoDelegateToUser(iUserId))
            {
                CCacheManager.GlobalCache.Remove("USR", delegatorId.ToString());
            }

            foreach (int delegateId in oldDelegates)
            {
                CCacheManager.GlobalCache.Remove("USR", delegateId.ToString());
            }

            // getUser must run after the "USR" evictions above. The caller may have changed the
            // row, so the value it reads here can still be stale until CleanAllUserCache removes
            // it. If the id does not exist, user is null and the next line throws.
            CUser user = getUser(iUserId);

            // This call evicts the "USR" entry again, keyed by id and by guid. The returned object
            // is the one read above, so callers get the post-update row whenever the cache missed.
            CleanAllUserCache(user.Domain, user.UserName, iUserId.ToString(), user.UserGuid);

            UserDelegationManager.ClearCache(iUserId, oldDelegates);

            // The entity is looked up by name to get its id. That id is part of the entity-cache
            // keys cleared below.
            CEntity currentEntity = CEntityManager.GetEntity("WFUSER");

            CCacheManager.GlobalCache.Remove("ET", currentEntity.Id.ToString());
            // "*" clears every entry under the prefix. Workflow-class and "AE" caches are shared
            // across users, so all of them are dropped.
            CCacheManager.GlobalCache.Remove("WFCLS", "*");
            CCacheManager.GlobalCache.Remove("AE", "*");

            // Remove cache selected authorized items.
            string cacheKey = string.Format("AuthorizedItems-{0}", iUserId);
            // The prefix itself carries the user id. The whole bucket for this user is cleared.
            CCacheManager.GlobalCache.Remove(cacheKey, "*");

            // A new user has no entity instance yet. The instance lookup and its cache keys only
            // apply to existing users.
            if (!bNewUser)
            {
                currentEntity = CEntityManager.GetEntity("WFUSER", iUserId);

                // The instance is evicted from both the operation cache and the global cache. If
                // either copy survived, later reads would see stale data.
                CCacheManager.OperationCache.Remove("EI", string.Format("{0}-{1}", currentEntity.Id, currentEntity.SurrogateKeyValue));
                CCacheManager.GlobalCache.Remove("EIR", string.Format("{0}-{1}", currentEntity.Id, currentEntity.SurrogateKeyValue));
                CCacheManager.GlobalCache.Remove("EI", string.Format("{0}-{1}", currentEntity.Id, currentEntity.SurrogateKeyValue));

                CCacheManager.GlobalCache.Remove("UAUTH", iUserId.ToString());
            }

            // Writing "USGRP"/"ALL" looks like a flag telling user-group consumers that they must
            // rebuild. It is written, not removed.
            CCacheManager.GlobalCache.Add("USGRP", "ALL", "1");
            WFUserFactsCache.Remove();

            // Linking to the stakeholder happens last, after all cache eviction, so it works
            // against fresh data.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeholderHelper>.Service.LinkUserToStakeholder(iUserId);

            return user;
        }

        /// <summary>
        /// Adds the position.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="positionGuid">The position unique identifier.</param>
        public void AddPosition(int userId, Guid positionGuid)
        {
            _userManagerDa.AddPosition(userId, positionGuid);
            refreshUser(userId);
        }

        /// <summary>
        /// Removes the position.
        /// </summary>
        /// <param name="iUserId">The user identifier.</param>
        /// <param name="positionGuid">The position unique identifier.</param>
        public void RemovePosition(int iUserId, Guid positionGuid)
        {
            _userManagerDa.RemovePosition(iUserId, positionGuid);
            refreshUser(iUserId);
        }

        /// <summary>
        /// adds the UserGroup
        /// </summary>
        /// <param name="userId">The user identifier</param>
        /// <param name="userGroupGuid">The user group unique identifier</param>
        public void AddUserGroup(int userId, Guid userGroupGuid)
        {
            _userManagerDa.AddUserGroup(userId, userGroupGuid);
            refreshUser(userId);
        }

        /// <summary>
        /// Removes the user group.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="userGroupGuid">The user group unique identifier.</param>
        public void RemoveUserGroup(int userId, Guid userGroupGuid)
        {
            _userManagerDa.RemoveUserGroup(userId, userGroupGuid);
            refreshUser(userId);
        }

        /// <summary>
        /// When doRefresh is false, the caller must refresh the user itself, for example after a
        /// batch. Unlike the other overload, this one never clears the authentication cache.
        /// </summary>
        public void AddOrganization(int userId, Guid organizationGuid, bool doRefresh)
        {
            _userManagerDa.AddOrganization(userId, organizationGuid);
            if (doRefresh)
            {
                refreshUser(userId);
            }
        }

        /// <summary>
        /// Adds the organization.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="organizationGuid">The organization unique identifier.</param>
        public void AddOrganization(int userId, Guid organizationGuid)
        {
            _userManagerDa.AddOrganization(userId, organizationGuid);
            refreshUser(userId);
            // Organization membership feeds authentication data, so the credential caches are
            // cleared too. This must come after refreshUser so getUser reloads the current row.
            CleanAuthenticationCache(userId);
        }

        private void CleanAuthenticationCache(int userId)
        {
            // If the id does not exist, getUser returns null and this line throws.
            var user = getUser(userId);
            CleanAuthenticationCache(user.Domain, user.UserName, user.UserGuid);
        }

        /// <summary>
        /// Removes the organization.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="organizationGuid">The organization unique identifier.</param>
        public void RemoveOrganization(int userId, Guid organizationGuid)
        {
            _userManagerDa.RemoveOrganization(userId, organizationGuid);
            refreshUser(userId);
            CleanAuthenticationCache(userId);
        }


        /// <summary>
        /// Get all user already exists and domain user is not external.
        /// </summary>
        /// <param name="allUserSyncRecords">user to evaluate</param>
        /// <returns></returns>
        public DataTable GetUsersAlreadyExistsUserSyncByDomainAndUsernameAsync(IEnumerable<UserSyncRecord> allUserSyncRecords)
        {
            return GetUsersAlreadyExistsUserSyncAsync(allUserSyncRecords, false);
        }

        /// <summary>
        /// Get all user already exists and domain user is not external.
        /// </summary>
        /// <param name="allUserSyncRecords">user to evaluate</param>
        /// <returns></returns>
        public DataTable GetUsersAlreadyExistsUserSyncByGuidUserAsync(IEnumerable<UserSyncRecord> allUserSyncRecords)
        {
            return GetUsersAlreadyExistsUserSyncAsync(allUserSyncRecords, true);
        }
        /// <summary>
        /// Get all user already exists and domain user is not external.
        /// </summary>
        /// <param name="allUserSyncRecords">user to evaluate</param>
        /// <param name="useGuidUser">flag to indicate a filter by user guid</param>
        /// <returns></returns>
        private DataTable GetUsersAlreadyExistsUserSyncAsync(IEnumerable<UserSyncRecord> allUserSyncRecords, bool useGuidUser)
        {
            try
            {
                // Distinct uses UserSyncRecord's own equality, not the UserSyncRecordComparer used
                // elsewhere.
                List<UserSyncRecord> usersSyncRecordsDistinct = allUserSyncRecords.Distinct().ToList();
                if (useGuidUser)
                {
                    return _userManagerDa.GetUsersAlreadyExistsByUserGuid(usersSyncRecordsDistinct);
                }

                return _userManagerDa.GetUsersAlreadyExistsByDomainAndUsername(usersSyncRecordsDistinct);
            }
            catch (Exception e)
            {
                // "throw e" resets the stack trace to this frame.
                throw e;
            }
        }

        /// <summary>
        /// Creates user base on UserSync record
        /// </summary>
        /// <param name="allUserSyncRecords">Array of users to create</param>
        /// <param name="userSync">user sync object for config</param>
        /// <param name="usersExist"></param>
        /// <returns>UserSyncResponse</returns>
        public async Task<UserSyncResponse> CreateUserForSyncMassivelyAsync(IEnumerable<UserSyncRecord> allUserSyncRecords, UserSynchronization userSync, DataTable usersExist)
        {
            UserSyncResponse response = new UserSyncResponse();
            // The table starts empty, so callers get a non-null table even when nothing is created
            // or an error occurs.
            response.CreatedUsers = new DataTable();  // it's used in external insert
            var userSyncRecordsWithoutDuplicates = new List<UserSyncRecord>();
            try
            {
                // Excluded users that are already on the platform
                if (usersExist != null && usersExist.Rows.Count > 0)
                {
                    // create the comparer object to filter items already exists
                    var comparer = new UserSyncRecordComparer();

                    // This is a nested scan, so the cost is records × existing rows. The match is
                    // case-insensitive on both domain and username.
                    foreach (var rowUserSync in allUserSyncRecords)
                    {
                        DataRow rowFromDatabase = null;

                        //Find user by domain and username
                        foreach (DataRow rowExistInDatabase in usersExist.Rows)
                        {
                            if (rowUserSync.Domain.Equals(rowExistInDatabase["domain"].ToString(), StringComparison.InvariantCultureIgnoreCase)
                                    && rowUserSync.UserName.Equals(rowExistInDatabase["userName"].ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                rowFromDatabase = rowExistInDatabase;
                                break;
                            }
                        }
                        // If there are not users the exists to create.
                        if (rowFromDatabase == null
                            && !userSyncRecordsWithoutDuplicates.Contains(rowUserSync, comparer))
                        {
                            userSyncRecordsWithoutDuplicates.Add(rowUserSync);
                        }
                    }
                }
                else
                {
                    // No existing rows means nothing is filtered, including duplicates within the
                    // input.
                    userSyncRecordsWithoutDuplicates = allUserSyncRecords.ToList();
                }

                if (userSyncRecordsWithoutDuplicates.Count() > 0)
                {
                    response.CreatedUsers = await _userManagerDa.CreateUsersForSyncMassively(userSyncRecordsWithoutDuplicates, userSync);
                }
                // Get the number of created user and Set the User to response
                response.NumberOfUsersCreated = userSyncRecordsWithoutDuplicates.Count();

            }
            //Exception for user not update.
            catch (UserSyncAddUserException usauex)
            {
                // A UserSyncAddUserException marks every input record as failed, including the
                // ones that already existed and were filtered out.
                response.NumberOfUsersWithError += allUserSyncRecords.Count();
                response.Errors.Add(UserSyncErrors.ErrorAddingUsers(usauex.Message, allUserSyncRecords.Select(x => x.Domain + @"\" + x.UserName)));
            }
            // General response for any failure in the method UserSaymc
            catch (Exception ex)
            {
                // The generic handler counts only the de-duplicated records. It is empty if the
                // failure happened before they were built.
                var usersName = userSyncRecordsWithoutDuplicates.Select(x => x.Domain.Trim() + "\\" + x.UserName.Trim());
                // Get the number of User with Error
                response.NumberOfUsersWithError += usersName.Count();

                response.Errors.Add(UserSyncErrors.GenericError("Method: UserSyncAsync - Exception: " + ex.Message, usersName));
            }
            return response;
        }

        /// <summary>
        /// Creates user base on UserSync record
        /// </summary>
        /// <param name="user">User to create</param>
        /// <param name="userSync">user sync object for config</param>
        /// <returns>UserSyncRecord</returns>
        public async Task<UserSyncRecord> CreateUserForSyncAsync(UserSyncRecord user, UserSynchronization userSync)
        {
            //Create profile user
            return await _userManagerDa.CreateUsersForSync(user, userSync);
        }

        /// <summary>
        /// Update user sync object using guid user lookup
        /// </summary>
        /// <param name="allUserSyncRecords">Object with users data to update</param>
        /// <param name="userSync">config properties for user sync method</param>
        /// <returns>User sync response object</returns>
        public async Task<UserSyncResponse> UpdateUserSyncByGuidUserMassivelyAsync(IEnumerable<UserSyncRecord> allUserSyncRecords, UserSynchronization userSync)
        {
            return await UpdateUserSyncMassivelyAsync(allUserSyncRecords, userSync, true);
        }

        /// <summary>
        /// Update user sync object using domain and username lookup
        /// </summary>
        /// <param name="allUserSyncRecords">Object with users data to update</param>
        /// <param name="userSync">config properties for user sync method</param>
        /// <returns>User sync response object</returns>
        public async Task<UserSyncResponse> UpdateUserSyncByDomainAndUsernameMassivelyAsync(IEnumerable<UserSyncRecord> allUserSyncRecords, UserSynchronization userSync)
        {
            return await UpdateUserSyncMassivelyAsync(allUserSyncRecords, userSync, false);
        }

        /// <summary>
        /// update the users for sync massively. (Call oblinary only for Inset, Update and Partial Synchronization)
        /// Guid user used for lookup
        /// </summary>
        /// <param name="allUserSyncRecords">List of all user sync records to update</param>
        /// <param name="userSync">object of user synchronization configuration information</param>
        /// <param name="useGuidUser">flag for user by guid user for lookup</param>
        /// <returns>response object</returns>
        private async Task<UserSyncResponse> UpdateUserSyncMassivelyAsync(IEnumerable<UserSyncRecord> allUserSyncRecords, UserSynchronization userSync, bool useGuidUser)
        {
            UserSyncResponse response = new UserSyncResponse();
            var allUsersnames = Enumerable.Empty<string>();
            response.UpdatedUsers = new DataTable();
            try
            {
                // Remove duplicate user records from users list before evaluate online/external.
                var userSyncRecordsWithoutDuplicates = allUserSyncRecords.Distinct().ToList();

                // Get list of the users to log the error.
                allUsersnames = userSyncRecordsWithoutDuplicates.Select(x => x.Domain + "\\" + x.UserName.Trim());

                // Change the flow for update using guid user as lookup include Domain and Username together inside
                if (allUserSyncRecords.Count() > 0 & useGuidUser)
                {
                    response.UpdatedUsers = await _userManagerDa.UpdateUsersMassivelyByGuidUser(allUserSyncRecords, userSync);
                }
                else if (allUserSyncRecords.Count() > 0 && !useGuidUser)
                {
                    response.UpdatedUsers = await _userManagerDa.UpdateUsersMassivelyByDomainAndUsername(allUserSyncRecords, userSync);
                }
                // Setting the number of Users Updated
                response.NumberOfUsersUpdated = allUserSyncRecords.Count();
            }
            //Exception for user not update.
            catch (UserSyncAddUserException usauex)
            {
                response.NumberOfUsersWithError += allUserSyncRecords.Count();
                response.Errors.Add(UserSyncErrors.ErrorAddingUsers(usauex.Message, allUserSyncRecords.Select(x => x.Domain + @"\" + x.UserName)));
            }
            // General response for any failure in the method UserSaymc
            catch (Exception ex)
            {
                // Get the number of User with Error
                response.NumberOfUsersWithError += allUsersnames.Count();

                response.Errors.Add(UserSyncErrors.GenericError("Method: UserSyncAsync - Exception: " + ex.Message, allUsersnames));
            }

            return response;
        }

        /// <summary>
        /// Creates, or update, the user sync massively.
        /// </summary>
        /// <param name="allUserSyncRecords">All user sync records.</param>
        /// <param name="userSync">The user synchronization parameter.</param>
        /// <returns>Asynchronous Task of module response.</returns>
        public async Task<UserSyncResponse> CreateOrUpdateUserSyncMassivelyAsync(IEnumerable<UserSyncRecord> allUserSyncRecords, UserSynchronization userSync)
        {
            UserSyncResponse response = new UserSyncResponse();
            var usersForAdd = new List<UserSyncRecord>();
            var usersForUpdate = new List<UserSyncRecord>();
            var usersDuplicates = new List<UserSyncRecord>();

            try
            {
                // A null input returns an empty response. Further down, a null would make the
                // generic catch handler throw.
                if (allUserSyncRecords == null)
                {
                    return response;
                }

                // The lookup always uses domain and username, never the guid path.
                var usersExist = this.GetUsersAlreadyExistsUserSyncByDomainAndUsernameAsync(allUserSyncRecords);

                // Exclude existing users and duplicates
                if (usersExist != null && usersExist.Rows.Count > 0)
                {
                    var comparer = new UserSyncRecordComparer();

                    foreach (var userRecord in allUserSyncRecords)
                    {
                        DataRow rowUserExist = null;

                        // user's evaluation
                        foreach (DataRow row in usersExist.Rows)
                        {
                            if (userRecord.Domain.Equals(row["domain"].ToString(), StringComparison.InvariantCultureIgnoreCase) && userRecord.UserName.Equals(row["userName"].ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                rowUserExist = row;
                                break;
                            }
                        }

                        // Each record goes to exactly one list. New records go to add, existing
                        // ones to update. A record that was already placed in its list by the
                        // comparer counts as a duplicate.
                        if (rowUserExist == null && !usersForAdd.Contains(userRecord, comparer))
                        {
                            usersForAdd.Add(userRecord);
                        }
                        else if (rowUserExist != null && !usersForUpdate.Contains(userRecord, comparer))
                        {
                            usersForUpdate.Add(userRecord);
                        }
                        else if (!usersDuplicates.Contains(userRecord, comparer))
                        {
                            usersDuplicates.Add(userRecord);
                        }
                    }
                }
                else
                {
                    // With no existing rows, every record is added, and duplicates within the
                    // input are not reported.
                    usersForAdd = allUserSyncRecords.ToList();
                }

                // When there is no user to update or create skip this step
                if (usersForAdd.Count() > 0)
                {
                    await _userManagerDa.CreateUsersForSyncMassively(usersForAdd, userSync);
                }

                // Setting the number of Users Created
                response.NumberOfUsersCreated = usersForAdd.Count();

                if (usersForUpdate.Count() > 0)
                {
                    var usersUpdated = await _userManagerDa.UpdateUsersMassivelyByDomainAndUsername(usersForUpdate, userSync);

                    // Fewer returned rows than submitted counts as a partial failure. Example: 10
                    // sent and 7 returned gives 3 errors. A null result counts as no error.
                    if (usersUpdated != null && usersUpdated.Rows.Count < usersForUpdate.Count())
                    {
                        response.NumberOfUsersWithError += usersForUpdate.Count() - usersUpdated.Rows.Count;
                        // The error names every user in the update batch, because the data layer
                        // does not say which ones failed.
                        response.Errors.Add(UserSyncErrors.ErrorUpdatingUsers("Method: UserSyncAsync - Error: " + (usersForUpdate.Count() - usersUpdated.Rows.Count) + " users could not be updated."
                            , usersForUpdate.Select(x => x.Domain + @"\" + x.UserName)));
                    }
                }

                // Setting the number of Users Updated
                response.NumberOfUsersUpdated = usersForUpdate.Count();

                if (usersDuplicates.Count > 0)
                {
                    // Duplicates are counted as errors but nothing is written for them.
                    response.NumberOfUsersWithError += usersDuplicates.Count;
                    response.Errors.Add(UserSyncErrors.GenericError($"Method: UserSyncAsync - Warning: {usersDuplicates.Count} users are duplicated, these users were ignored in the synchronization", usersDuplicates.Select(x => x.Domain + @"\" + x.UserName)));
                }
            }
            //Exception for user not update.
            catch (UserSyncAddUserException usauex)
            {
                // An add failure marks the whole add batch as failed. An update failure marks the
                // whole update batch. Neither touches the other batch's counters.
                response.NumberOfUsersWithError += usersForAdd.Count();
                response.Errors.Add(UserSyncErrors.ErrorAddingUsers(usauex.Message, usersForAdd.Select(x => x.Domain + @"\" + x.UserName)));
            }
            // Exception for user not update.
            catch (UserSyncUpdateUserException usuuex)
            {
                response.NumberOfUsersWithError += usersForUpdate.Count();
                response.Errors.Add(UserSyncErrors.ErrorUpdatingUsers(usuuex.Message, usersForUpdate.Select(x => x.Domain + @"\" + x.UserName)));
            }
            // General response for any failure in the method UserSaymc
            catch (Exception ex)
            {
                // The names are lower-cased, trimmed and de-duplicated, so "A\x" and "a\X " count
                // once.
                var usersName = allUserSyncRecords.Select(x => x.Domain.ToLower().Trim() + "\\" + x.UserName.ToLower().Trim()).Distinct().ToList();
                // Get the number of User with Error
                response.NumberOfUsersWithError += usersName.Count();

                response.Errors.Add(UserSyncErrors.GenericError("Method: UserSyncAsync - Exception: " + ex.Message, usersName));
            }

            return response;
        }

        /// <summary>
        /// Enables the user.
        /// </summary>
        /// <param name="iUserId">The user identifier.</param>
        public CUser enableUser(int iUserId)
        {
            return enableDisableUser(iUserId, true);
        }

        /// <summary>
        /// Disables the user.
        /// </summary>
        /// <param name="iUserId">The user identifier.</param>
        public CUser disableUser(int iUserId)
        {
            return enableDisableUser(iUserId, false);
        }

        /// <summary>
        /// Enables or disables the user.
        /// </summary>
        /// <param name="iUserId">The user identifier.</param>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
        private CUser enableDisableUser(int iUserId, bool bEnable)
        {
            // The "USR" cache entry is cleared, so getUser reloads the state after the change.
            _userManagerDa.enableDisableUser(iUserId, bEnable);
            CCacheManager.GlobalCache.Remove("USR", iUserId.ToString());
            return getUser(iUserId);
        }

        /// <summary>
        /// Adds the list of roles
        /// </summary>
        /// <param name="iUserId">The user identifier.</param>
        /// <param name="alRoles">The list of role identifiers.</param>
        public void setRoles(int iUserId, ArrayList alRoles)
        {
            // The existing roles are removed first, so the call replaces them rather than merging.
            // An empty or null list leaves the user with no roles.
            clearRoles(iUserId);

            if (alRoles != null)
            {
                foreach (object roleGuid in alRoles)
                {
                    // Each element is parsed through ToString into a Guid. An element that is not
                    // a Guid throws midway, leaving the roles partly set. No cache refresh happens
                    // here.
                    _userManagerDa.AddRole(iUserId, new Guid(roleGuid.ToString()));
                }
            }
        }

        /// <summary>
        /// Clears the roles.
        /// </summary>
        /// <param name="iUserId">The user identifier.</param>
        public void clearRoles(int iUserId)
        {
            _userManagerDa.clearRoles(iUserId);
        }

        /// <summary>
        /// Adds the role.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="roleGuid">The role unique identifier.</param>
        public void AddRole(int userId, Guid roleGuid)
        {
            _userManagerDa.AddRole(userId, roleGuid);
            refreshUser(userId);
        }

        /// <summary>
        /// Removes the role.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="roleGuid">The role unique identifier.</param>
        public void RemoveRole(int userId, Guid roleGuid)
        {
            _userManagerDa.RemoveRole(userId, roleGuid);
            refreshUser(userId);
        }

        /// <summary>
        /// Sets the skills.
        /// </summary>
        /// <param name="iUserId">The user identifier.</param>
        /// <param name="alSkills">The list of skill identifiers.</param>
        public void setSkills(int iUserId, ArrayList alSkills)
        {
            clearSkills(iUserId);

            if (alSkills != null)
            {
                foreach (object roleGuid in alSkills)
                {
                    // Like setRoles, this replaces the skills. A bad Guid leaves the skills partly
                    // set, and no cache refresh happens.
                    _userManagerDa.AddSkill(iUserId, new Guid(roleGuid.ToString()));
                }
            }
        }

        /// <summary>
        /// Clears the skills.
        /// </summary>
        /// <param name="iUserId">The user identifier.</param>
        public void clearSkills(int iUserId)
        {
            _userManagerDa.clearSkills(iUserId);
        }

        /// <summary>
        /// Adds the skill.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="skillGuid">The skill unique identifier.</param>
        public void AddSkill(int userId, Guid skillGuid)
        {
            _userManagerDa.AddSkill(userId, skillGuid);
            refreshUser(userId);
        }

        /// <summary>
        /// Removes the skill.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="skillGuid">The skill unique identifier.</param>
        public void RemoveSkill(int userId, Guid skillGuid)
        {
            _userManagerDa.RemoveSkill(userId, skillGuid);
            refreshUser(userId);
        }

        /// <summary>
        /// Modifies a user
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        /// <param name="sFullName">User full name</param>
        /// <param name="sUserName">User name</param>
        /// <param name="sDomain">User domain</param>
        /// <param name="sEmail">User email</param>
        /// <param name="iPositionId">Postition identifier</param>
        /// <param name="iAreaId">Area identifier</param>
        /// <param name="iLocationId">Location identifier</param>
        /// <param name="bIsEnabled">true if the user is enabled</param>
        /// <param name="iBossId">Boss user identifier</param>
        public CUser modifyUser(int iUserId, string sFullName, string sUserName, string sDomain,
                                string sEmail, int iPositionId, int iAreaId, int iLocationId,
                                bool bIsEnabled, int iBossId)
        {
            // This overload uses the login email as the contact email.
            return modifyUser(iUserId, sFullName, sUserName, sDomain, sEmail, iPositionId, iAreaId, iLocationId, bIsEnabled, iBossId, sEmail);
        }

        /// <summary>
        /// Deletes all user data from the database, includes:
        /// Users, WFUsers, Additional Columns (ADC...), 
        /// Permissions in Tables and Views,
        /// Relations in GrpMembAssoc, GrpRoleAssoc,
        /// Workflow Entities and some details from SOLAR 
        /// WorkflowUsers
        /// 
        /// </summary>
        /// <param name="prefix">a prefix string like 'ADUser_' used to delete samples or testing users</param>
        /// <param name="domain">The Domain of the users to delete</param>
        /// <returns>response with deleted users count</returns>
        public MassUserDeletionResponse MassDeleteUsers(Option<string> prefix, Option<string> domain)
        {
            // The platform ships a separate deletion script for each provider. Any other provider
            // is rejected.
            if (CConfiguration.DefaultConfiguration.ProviderType.Equals(EProviderType.SqlServer))
            {
                return MassDeleteUsersSQLServer(prefix, domain);
            }
            else if (CConfiguration.DefaultConfiguration.ProviderType.Equals(EProviderType.Oracle))
            {
                return MassDeleteUsersOracle(prefix, domain);
            }
            else
            {
                throw new Exception("DB not supported");
            }
        }

        private MassUserDeletionResponse MassDeleteUsersSQLServer(Option<string> prefix, Option<string> domain)
        {
            string script = UserGroupResource.MassUserDeletionScript;

            // A missing option becomes an empty string and is substituted into the SQL Server
            // script as is.
            var prefix_ = prefix.IfNone("");
            var domain_ = domain.IfNone("");

            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                try
                {
                    // The values are inlined into the script text. Doubling the single quotes
                    // keeps each one inside its SQL string literal.
                    script = script.Replace("{param0}", prefix_.Replace("'", "''"));
                    script = script.Replace("{param1}", domain_.Replace("'", "''"));
                    // The timeout is large because the script deletes across many tables in one
                    // call.
                    provider.CommandTimeout = 30000;
                    // The script returns the deleted-user count as a scalar. It goes back as the
                    // Message text.
                    object rowsAffected = provider.RunQueryScalar(script);
                    return new MassUserDeletionResponse { Message = rowsAffected.ToString() };
                }
                catch(Exception e)
                {
                    // Failures are logged and returned in the response, not thrown. Callers must
                    // check Exception.
                    EventLogService.WriteErrorInEventLog($"Mass user deletion failure, encountered error: {e.Message}\n{e.StackTrace}");                    
                    return new MassUserDeletionResponse { Exception = e };
                }
            }
        }

        /// <summary>
        /// Executes the MassUserDeletion procedure, responses with the number of 
        /// affected rows because the procedure does not have a select instruction
        /// </summary>        
        /// <param name="prefix">users with prefix</param>
        /// <param name="domain">users with domain</param>
        private MassUserDeletionResponse MassDeleteUsersOracle(Option<string> prefix, Option<string> domain)
        {
            string script = UserGroupResource.MassUserDeletionScriptOracle;
            // The Oracle path passes "_EMPTY_" instead of an empty string for a missing option.
            // The script is expected to treat that value as "not supplied".
            var prefix_ = prefix.IfNone("_EMPTY_");
            var domain_ = domain.IfNone("_EMPTY_");
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                try
                {
                    provider.CommandTimeout = 30000;

                    provider.AddParameter("PrefixUserstoDelete", EDataType.VarChar, 100, prefix_);
                    provider.AddParameter("DomainUserstoDelete", EDataType.VarChar, 50, domain_);

                    // Oracle returns the count through a ref cursor. It is read from the first
                    // cell of the table filled by RunQuery.
                    provider.AddRefCursorParameter("totalUsersDeletedCursor", EParamDirection.Output);

                    var rowsAffected = ToInt32(provider.RunQuery(script, "TOTAL_USERS_TABLE").Tables[0].Rows[0].ItemArray[0]);
                    return new MassUserDeletionResponse { Message = rowsAffected.ToString() };
                }
                catch(Exception e)
                {
                    EventLogService.WriteErrorInEventLog($"Mass user deletion failure, encountered error: {e.Message}\n{e.StackTrace}");
                    return new MassUserDeletionResponse { Exception = e };
                }
            }
        }

        /// <summary>
        /// Create a Position with (iUserId, sPositionName, iParentPositionId)
        /// </summary>
        /// <returns>position id</returns>
        public int createPosition(string sPositionName, int iParentPositionId, string sGuidPosition)
        {
            return _userManagerDa.createPosition(sPositionName, iParentPositionId, sGuidPosition);
        }

        /// <summary>
        /// Update user with with Position(iPositionId, sPositionName, iParentPositionId)
        /// </summary>
        /// <exception cref="CInvalidUserPositionException">Invalid user position information</exception>
        public void updatePosition(int iPositionId, string sPositionName, int iParentPositionId, string sGuidPosition)
        {
            _userManagerDa.updatePosition(iPositionId, sPositionName, iParentPositionId, sGuidPosition);
        }

        /// <summary>
        /// Create an Area with (sAreaName)
        /// </summary>
        public int createArea(string sAreaName, string sGuidArea)
        {
            return _userManagerDa.createArea(sAreaName, sGuidArea);
        }

        /// <summary>
        /// Create an Area with (sAreaName)
        /// </summary>
        public void updateArea(int iAreaId, string sAreaName, string sGuidArea)
        {
            _userManagerDa.updateArea(iAreaId, sAreaName, sGuidArea);
        }

        /// <summary>
        /// Create a new Location with (iUserId, sLocationName, iParentLocationId)
        /// </summary>
        public int createLocation(string sLocationName, int iParentLocationId, string sGuidLocation)
        {
            return _userManagerDa.createLocation(sLocationName, iParentLocationId, sGuidLocation);
        }

        /// <summary>
        /// Create a new Location with (iUserId, sLocationName, iParentLocationId)
        /// </summary>
        public void updateLocation(int iLocationId, string sLocationName, int iParentLocationId, string sGuidLocation)
        {
            _userManagerDa.updateLocation(iLocationId, sLocationName, iParentLocationId, sGuidLocation);
        }

        /// <summary>
        /// Creates a new role. Returns the role id or 0 if it fails
        /// </summary>
        /// <returns></returns>
        public int createRole()
        {
            return 1;
        }

        /// <summary>
        /// Updates a role.
        /// Parameters not specified will always be null
        /// </summary>
        public void updateRole()
        {
        }

        /// <summary>
        /// Creates a new skill. Returns the skill id or 0 if it fails
        /// </summary>
        public int createSkill()
        {
            return 1;
        }

        /// <summary>
        /// Updates a skill
        /// </summary>
        public void updateSkill()
        {
        }

        /// <summary>
        /// Gets a ArrayList of all users
        /// </summary>
        /// <returns></returns>
        public ArrayList GetUsers(string domain = null)
        {
            DataTable dtUsers = _userManagerDa.GetUsers(domain);
            return BuildUserInstances(dtUsers);
        }

        /// <summary>
        /// Gets a ArrayList of enabled users
        /// </summary>
        /// <returns></returns>
        public ArrayList GetActiveUsers(string domain = null)
        {
            DataTable dtUsers = _userManagerDa.GetUsers(domain, true);
            return BuildUserInstances(dtUsers);
        }

        private ArrayList BuildUserInstances(DataTable dtUsers)
        {
            var userList = new ArrayList();

            foreach (DataRow dr in dtUsers.Rows)
            {
                userList.Add(BuildUserInstance(dr));
            }

            return userList;
        }

        /// <summary>
        /// Gets the users count.
        /// </summary>
        /// <returns></returns>
        public int getUsersCount()
        {
            return _userManagerDa.getUsersCount();
        }

        /// <summary>
        /// Gets the active users count.
        /// </summary>
        /// <returns></returns>
        public int getActiveUsersCount()
        {
            return _userManagerDa.getActiveUsersCount();
        }

        /// <summary>
        /// Gets all the users with a domain and username
        /// </summary>
        /// <param name="sDomain">Domain (no caseSensitive)</param>
        /// <param name="sUserName">User name(no case sensitive)</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList getUsersByUserName(string sDomain, string sUserName)
        {
            return getUsersByUserName(sDomain, sUserName, null);
        }

        public IEnumerable<SimpleUserDataVO> GetEnabledUsersByUserNameForAuth(string sUserName)
        {
            // The query is deferred. Each enumeration builds new value objects from the same
            // table.
            return _userManagerDa.GetEnabledUsersByUserNameForAuth(sUserName).Rows.Cast<DataRow>().Select(row => new SimpleUserDataVO
            {
                UserName = row["userName"].ToString(),
                Domain = row["domain"].ToString()
            });
        }

        /// <summary>
        /// Gets all the ACTIVE users with domain, user name or full name
        /// </summary>
        /// <param name="sDomain">Domain (no caseSensitive)</param>
        /// <param name="sUserName">User name(no case sensitive)</param>
        /// <param name="sUserFullName">User full name (no case sensitive)</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList getEnabledUsersByUserName(string sDomain, string sUserName, string sUserFullName)
        {
            ArrayList allUsers = getUsersByUserName(sDomain, sUserName, sUserFullName);

            var userList = new ArrayList();

            foreach (CUser user in allUsers)
            {
                if (user.Enabled)
                {
                    userList.Add(user);
                }
            }

            return userList;
        }

        /// <summary>
        /// Gets all the users with domain, user name or full name
        /// </summary>
        /// <param name="sDomain">Domain (no caseSensitive)</param>
        /// <param name="sUserName">User name(no case sensitive)</param>
        /// <param name="sUserFullName">User full name (no case sensitive)</param>
        /// <param name="Areas">Users Areas</param>
        /// <param name="Locations">Users Locations</param>
        /// <param name="Roles">Users Roles</param>
        /// <param name="Skills">Users Skills</param>
        /// <param name="Positions">Users Positions</param>
        /// <param name="idBossUser">Id of the boss user</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList GetUsers(string sDomain, string sUserName, string sUserFullName,
            ArrayList Areas, ArrayList Locations, ArrayList Roles,
            ArrayList Skills, ArrayList Positions, int idBossUser)
        {
            // Only enabled users that match the name filters are candidates. The DA query below
            // then narrows them by area, location, role, skill, position and boss.
            ArrayList allUsers = getEnabledUsersByUserName(sDomain, sUserName, sUserFullName);

            var finalUsers = new ArrayList();

            if (allUsers.Count > 0)
            {
                // Each list becomes a comma-joined string of ids. A null list throws in
                // GetStringFromArrayList.
                string sAreas = GetStringFromArrayList(Areas);
                string sLocations = GetStringFromArrayList(Locations);
                string sRoles = GetStringFromArrayList(Roles);
                string sSkills = GetStringFromArrayList(Skills);
                string sPositions = GetStringFromArrayList(Positions);

                DataTable dtUsers = _userManagerDa.GetUsers(sAreas, sLocations,
                                                            sRoles, sSkills, sPositions, idBossUser);

                if (dtUsers.Rows.Count == 0)
                {
                    return new ArrayList();
                }

                foreach (DataRow dr in dtUsers.Rows)
                {
                    int userId = Convert.ToInt32(dr["idUser"]);

                    // The result is the intersection of the two sets, in the DA result order. The
                    // nested scan is rows × candidates.
                    foreach (CUser user in allUsers)
                    {
                        if (user.Id == userId)
                        {
                            finalUsers.Add(user);
                            break;
                        }
                    }
                }
            }

            return finalUsers;
        }

        /// <summary>
        /// Gets a list of users for Scim, Query, Pagination, Order
        /// </summary>
        /// <param name="where">Object Where Query for User Scim</param>
        /// <param name="pageIndex">Current page</param>
        /// <param name="pageSize">Size of the user list per page</param>
        /// <param name="orderBy">Order By sorted</param>
        /// <param name="orderDirection">Order Direction</param>
        /// <param name="totalResources">Total resources return for GetUser</param>
        /// <returns>List C Users for Scim</returns>
        public List<CUser> GetUsersForScim(ParametrizedSQL where, int pageIndex, int pageSize, string orderBy, string orderDirection, out int totalResources)
        {
            var users = new List<CUser>();
            totalResources = 0;
            var allUsers = _userManagerDa.GetUsersForScim(where, pageIndex, pageSize, orderBy, orderDirection);

            if (allUsers != null)
            {
                if (allUsers.Rows.Count > 0)
                {
                    // Every row carries the total, so it is read from the first row. If it does
                    // not parse, it stays 0.
                    int.TryParse(allUsers.Rows[0]["TotalCount"].ToString(), out totalResources);
                }

                foreach (DataRow drUser in allUsers.Rows)
                {
                    users.Add(BuildUserInstance(drUser));
                }
            }

            return users;
        }

        /// <summary>
        /// Gets a list of Roles with Scim, Query, Pagination, Order
        /// </summary>
        /// <param name="where">Object Where Query for User Scim</param>
        /// <param name="pageIndex">Current page</param>
        /// <param name="pageSize">Size of the user list per page</param>
        /// <param name="orderBy">Order By sorted</param>
        /// <param name="orderDirection">Order Direction</param>
        /// <param name="totalResources">Total resources return for GetUser</param>
        /// <returns>List C Roles for Scim</returns>
        public List<CRole> GetRolesForScim(ParametrizedSQL where, int pageIndex, int pageSize, string orderBy, string orderDirection, out int totalResources)
        {
            var roles = new List<CRole>();
            totalResources = 0;
            var allRoles = _userManagerDa.GetRolesForScim(where, pageIndex, pageSize, orderBy, orderDirection);

            if (allRoles != null)
            {
                if (allRoles.Rows.Count > 0)
                {
                    int.TryParse(allRoles.Rows[0]["TotalCount"].ToString(), out totalResources);
                }

                foreach (DataRow drRoles in allRoles.Rows)
                {
                    var role = new CRole(Convert.ToInt32(drRoles["idRole"]), drRoles["roleName"].ToString(), drRoles["roleDisplayName"].ToString(), drRoles["guidRole"].ToString());
                    roles.Add(role);
                }
            }

            return roles;
        }

        /// <summary>
        /// Gets all the users with domain and username, use like operator
        /// </summary>
        /// <param name="sDomain">Domain (no caseSensitive)</param>
        /// <param name="sUserName">User name(no case sensitive)</param>
        /// <param name="sUserFullName">User full name (no case sensitive)</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList getUsersByUserName(string sDomain, string sUserName, string sUserFullName)
        {
            return getUsersByUserName(sDomain, sUserName, sUserFullName, null);
        }

        /// <summary>
        /// Gets all the users with domain and username, use like operator
        /// </summary>
        /// <param name="sDomain">Domain (no caseSensitive)</param>
        /// <param name="sUserName">User name(no case sensitive)</param>
        /// <param name="sUserFullName">User full name (no case sensitive)</param>
        /// <param name="sOrganizationName">Organization name (no case sensitive)</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList getUsersByUserName(string sDomain, string sUserName, string sUserFullName, string sOrganizationName)
        {
            // sOrganizationName is passed on. The final overload receives null for the ids.
            return getUsersByUserName(sDomain, sUserName, sUserFullName, sOrganizationName, null);
        }

        /// <summary>
        /// Gets the users by user name.
        /// </summary>
        /// <param name="sDomain">The s domain.</param>
        /// <param name="sUserName">Name of the s user.</param>
        /// <param name="sUserFullName">Full name of the s user.</param>
        /// <param name="sOrganizationName">Name of the s organization.</param>
        /// <param name="sOrganizationIds">The s organization ids.</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList getUsersByUserName(string sDomain, string sUserName, string sUserFullName, string sOrganizationName, string sOrganizationIds)
        {
            var users = new ArrayList();

            // The two false flags mean no filtering on enabled or enabled-for-assignation.
            DataTable dt = _userManagerDa.getUsersByUserName(sDomain, sUserName, sUserFullName, sOrganizationName, sOrganizationIds, false, false);

            foreach (DataRow dr in dt.Rows)
            {
                CUser user = BuildUserInstance(dr);
                users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// Gets the users by position.
        /// </summary>
        /// <param name="positionId">The position unique identifier.</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList GetUsersByPosition(Guid positionId)
        {
            var users = new ArrayList();

            DataTable dtUsers = _userManagerDa.GetUsersByPosition(positionId);

            foreach (DataRow dr in dtUsers.Rows)
            {
                CUser user = BuildUserInstance(dr);
                users.Add(user);
            }

            return users;
        }
        /// <summary>
        /// Gets the users by position.
        /// </summary>
        /// <param name="positionId">The position unique identifier.</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList GetUsersByPosition(int positionId)
        {
            var users = new ArrayList();

            DataTable dtUsers = _userManagerDa.GetUsersByPosition(positionId);

            foreach (DataRow dr in dtUsers.Rows)
            {
                CUser user = BuildUserInstance(dr);
                users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// Gets all users filtered by a role
        /// </summary>
        /// <param name="roleId">Role unique identifier</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList GetUsersByRole(Guid roleId)
        {
            var users = new ArrayList();

            DataTable dtUsers = _userManagerDa.GetUsersByRole(roleId);

            foreach (DataRow dr in dtUsers.Rows)
            {
                CUser user = BuildUserInstance(dr);
                users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// Gets all users filtered by a skill
        /// </summary>
        /// <param name="skillId">Skill unique identifier</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList GetUsersBySkill(Guid skillId)
        {
            var users = new ArrayList();

            DataTable dtUsers = _userManagerDa.GetUsersBySkill(skillId);

            foreach (DataRow dr in dtUsers.Rows)
            {
                CUser user = BuildUserInstance(dr);
                users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// Gets the users by organization.
        /// </summary>
        /// <param name="organizationId">The organization unique identifier.</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList GetUsersByOrganization(Guid organizationId)
        {
            var users = new ArrayList();

            DataTable dtUsers = _userManagerDa.GetUsersByOrganization(organizationId);

            foreach (DataRow dr in dtUsers.Rows)
            {
                CUser user = BuildUserInstance(dr);
                users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// Gets the users which belong to a user group (Inherits Users from other groups)
        /// </summary>
        /// <param name="userGroupId">The user group unique identifier</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList GetUsersByUserGroup(Guid userGroupId)
        {
            var users = new ArrayList();

            IUserGroupManager ugManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserGroupManager>.Service;
            var usersId = new ArrayList(ugManager.GetIncludedUsers(userGroupId));

            foreach(int userId in usersId)
            {
                // Each id goes through getUser, so cached users are reused. An unknown id adds a
                // null entry.
                users.Add(getUser(userId));
            }

            return users;
        }

        /// <summary>
        /// Gets the users which belong to a user group included by condition.
        /// This differs from the GetUsersByUserGroup method which uses GetIncludedUsers()
        /// </summary>
        /// <param name="userGroupId">The user group unique identifier</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList GetUsersByUserGroupIncludedByCondition(Guid userGroupId)
        {
            var users = new ArrayList();

            IUserGroupManager ugManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserGroupManager>.Service;
            var usersId = new ArrayList(ugManager.GetIncludedUsersByCondition(userGroupId));

            foreach (int userId in usersId)
            {
                users.Add(getUser(userId));
            }

            return users;
        }

        /// <summary>
        /// Gets the information about the user
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        /// <returns>Information about the user</returns>
        public CUser getUser(int iUserId)
        {
            // Check it on cache
            CUser user = (CUser)CCacheManager.GlobalCache.GetData("USR", iUserId.ToString());

            // On a miss the user is loaded and cached under its id. An id with no row returns null
            // and caches nothing.
            if (user == null)
            {
                // Objeto Usuario 
                DataTable dt = _userManagerDa.getUser(iUserId);

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    user = BuildUserInstance(dr);
                    // Add to cache 
                    if (!string.IsNullOrEmpty(CSettingsFactory.Settings["EXPCACHE_USERS"]))
                    {
                        CCacheManager.GlobalCache.Add("USR", iUserId.ToString(), user, DateTime.Now.AddMinutes(CUserPreference.UserCacheExpiration), CacheItemPriority.Normal);
                    }
                    else
                    {
                        CCacheManager.GlobalCache.Add("USR", iUserId.ToString(), user);
                    }
                }
            }

            return user;
        }

        /// <summary>
        /// Get user as DataTable
        /// </summary>
        /// <param name="iUserId">User id related to current user</param>
        public DataTable getUserAsDataTable(int iUserId)
        {
            return _userManagerDa.getUser(iUserId);

        }

        /// <summary>
        /// Gets the information about the user
        /// </summary>
        /// <param name="guidUser">GuidUser from users table</param>
        /// <returns>Information about the user</returns>
        public CUser getUser(Guid guidUser)
        {

            try
            {
                // Check it on cache
                CUser user = (CUser)CCacheManager.GlobalCache.GetData("USR", guidUser.ToString());

                // The cache key is the guid string. It shares the "USR" prefix with id keys, which
                // is why cleanup removes both forms.
                if (user == null)
                {
                    // Objeto Usuario 
                    DataTable dt = _userManagerDa.getUser(guidUser);

                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        user = BuildUserInstance(dr);
                        // Add to cache 

                        if (!string.IsNullOrEmpty(CSettingsFactory.Settings["EXPCACHE_USERS"]))
                        {
                            CCacheManager.GlobalCache.Add("USR", guidUser.ToString(), user, DateTime.Now.AddMinutes(CUserPreference.UserCacheExpiration), CacheItemPriority.Normal);
                        }
                        else
                        {
                            CCacheManager.GlobalCache.Add("USR", guidUser.ToString(), user);
                        }
                    }
                }
                return user;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the information about the user.
        /// </summary>
        /// <param name="sDomain">The s domain.</param>
        /// <param name="sUserName">Name of the s user.</param>
        /// <returns>Information about the user</returns>
        public CUser getUser(string sDomain, string sUserName)
        {
            CUser user = null;

            // The check passes if either part is non-empty. If the other part is null, ToLower
            // throws.
            if (!string.IsNullOrEmpty(sDomain) || !string.IsNullOrEmpty(sUserName))
            {
                // Check it on cache
                string userId = (string)CCacheManager.GlobalCache.GetData("UNI", sDomain.ToLower() + sUserName.ToLower());

                if (userId != null)
                {
                    user = (CUser)CCacheManager.GlobalCache.GetData("USR", userId);
                }
            }

            if (user == null)
            {
                // Objeto Usuario 
                DataTable dt = _userManagerDa.getUser(sDomain, sUserName);

                //Check if the user was found
                if (dt.Rows.Count > 0)
                {
                    //Create a user from the first create
                    user = BuildUserInstance(dt.Rows[0]);

                    // Several rows with the same name are resolved in favour of an enabled one. If
                    // none is enabled, the first row is kept. More than one enabled row is
                    // ambiguous and throws.
                    if (dt.Rows.Count > 1)
                    {
                        int enabledUsers = 0;
                        foreach (DataRow item in dt.Rows)
                        {
                            if (Convert.ToBoolean(NullToBool(item["enabled"])))
                            {
                                user = BuildUserInstance(item);
                                enabledUsers++;
                            }
                        }

                        if (enabledUsers > 1)
                        {
                            string culture = "";
                            var errorMessage = new UserNameDuplicateException(sDomain + "\\" + sUserName, ref culture);
                            throw errorMessage;
                        }
                    }

                    if (!string.IsNullOrEmpty(CSettingsFactory.Settings["EXPCACHE_USERS"]))
                    {
                        // The user is cached under both its id and its name key, so later lookups
                        // by either one avoid the database.
                        CCacheManager.GlobalCache.Add("USR", user.Id.ToString(), user, DateTime.Now.AddMinutes(CUserPreference.UserCacheExpiration), CacheItemPriority.Normal);
                        CCacheManager.GlobalCache.Add("UNI", sDomain.ToLower() + sUserName.ToLower(), user.Id.ToString(), DateTime.Now.AddMinutes(CUserPreference.UserCacheExpiration), CacheItemPriority.Normal);
                    }
                    else
                    {
                        CCacheManager.GlobalCache.Add("USR", user.Id.ToString(), user);
                        CCacheManager.GlobalCache.Add("UNI", sDomain.ToLower() + sUserName.ToLower(), user.Id.ToString());
                    }
                }
            }

            return user;
        }

        /// <summary>
        /// Gets the information about the user and look by contact mail
        /// </summary>
        /// <param name="email">User Email</param>
        /// <returns>Information about the user</returns>
        public CUser getUserByEmail(string email)
        {
            CUser user = null;

            if (!string.IsNullOrEmpty(email))
            {
                // Check it on cache
                string userId = (string)CCacheManager.GlobalCache.GetData("UNI", email.ToLower());

                if (userId != null)
                {
                    user = (CUser)CCacheManager.GlobalCache.GetData("USR", userId);
                }
            }

            if (user == null)
            {
                // Objeto Usuario 
                DataTable dt = _userManagerDa.getUserByEmail(email);

                //Check if the user was found
                if (dt.Rows.Count == 0)
                {
                    string errorMessage = "";
                    string domain = AuthenticationTools.ExtractDomain(email);
                    string username = AuthenticationTools.ExtractUsername(email);
                    throw new UserNotFoundException(domain, username, ref errorMessage);
                }

                //Create a user from the first created
                user = BuildUserInstance(dt.Rows[0]);

                // This applies the same rule as the name lookup. One enabled row wins, several
                // enabled rows throw EmailDuplicateException.
                if (dt.Rows.Count > 1)
                {
                    int enabledUsers = 0;
                    foreach (DataRow item in dt.Rows)
                    {
                        if (Convert.ToBoolean(NullToBool(item["enabled"])))
                        {
                            user = BuildUserInstance(item);
                            enabledUsers++;
                        }
                    }

                    if (enabledUsers > 1)
                    {
                        string culture = "";
                        string domain = AuthenticationTools.ExtractDomain(email);
                        string username = AuthenticationTools.ExtractUsername(email);
                        var errorMessage = new EmailDuplicateException(domain, username, email, ref culture);
                        throw errorMessage;
                    }
                }

                if (!string.IsNullOrEmpty(CSettingsFactory.Settings["EXPCACHE_USERS"]))
                {
                    CCacheManager.GlobalCache.Add("USR", user.Id.ToString(), user, DateTime.Now.AddMinutes(CUserPreference.UserCacheExpiration), CacheItemPriority.Normal);
                    CCacheManager.GlobalCache.Add("UNI", email.ToLower(), user.Id.ToString(), DateTime.Now.AddMinutes(CUserPreference.UserCacheExpiration), CacheItemPriority.Normal);
                }
                else
                {
                    CCacheManager.GlobalCache.Add("USR", user.Id.ToString(), user);
                    CCacheManager.GlobalCache.Add("UNI", email.ToLower(), user.Id.ToString());
                }
                
            }

            return user;
        }

        /// <summary>
        /// Gets the information about the user and look by user Name
        /// </summary>
        /// <param name="userName">User Name</param>
        /// <returns>Information about the user</returns>
        public CUser getUserByUserName(string userName)
        {
            CUser user = null;

            if (!string.IsNullOrEmpty(userName))
            {
                // Check it on cache
                string userId = (string)CCacheManager.GlobalCache.GetData("UNI", userName.ToLower());

                if (userId != null)
                {
                    user = (CUser)CCacheManager.GlobalCache.GetData("USR", userId);
                }
            }

            if (user == null)
            {
                // Objeto Usuario 
                DataTable dt = _userManagerDa.getUserByUserName(userName);

                //Check if the user was found
                if (dt.Rows.Count > 0)
                {
                    string domain = AuthenticationTools.ExtractDomain(userName);
                    string username = AuthenticationTools.ExtractUsername(userName);

                    //Create a user from the first created
                    user = BuildUserInstance(dt.Rows[0]);

                    if (dt.Rows.Count > 1)
                    {
                        int enabledUsers = 0;
                        foreach (DataRow item in dt.Rows)
                        {
                            if (Convert.ToBoolean(NullToBool(item["enabled"])))
                            {
                                user = BuildUserInstance(item);
                                enabledUsers++;
                            }
                        }

                        if (enabledUsers > 1)
                        {
                            string culture = "";
                            var errorMessage = new UserNameDuplicateException(domain + "\\" + username, ref culture);
                            throw errorMessage;
                        }
                    }

                    if (!string.IsNullOrEmpty(CSettingsFactory.Settings["EXPCACHE_USERS"]))
                    {
                        CCacheManager.GlobalCache.Add("USR", user.Id.ToString(), user, DateTime.Now.AddMinutes(CUserPreference.UserCacheExpiration), CacheItemPriority.Normal);
                        CCacheManager.GlobalCache.Add("UNI", domain.ToLower() + username.ToLower(), user.Id.ToString(), DateTime.Now.AddMinutes(CUserPreference.UserCacheExpiration), CacheItemPriority.Normal);
                    }
                    else
                    {
                        CCacheManager.GlobalCache.Add("USR", user.Id.ToString(), user);
                        CCacheManager.GlobalCache.Add("UNI", domain.ToLower() + username.ToLower(), user.Id.ToString());
                    }

                }
            }

            return user;
        }

        /// <summary>
        /// Gets the information about the user
        /// </summary>
        /// <param name="sUserNameAndDomain">User name + sDomain</param>
        /// <returns>Information about the user</returns>
        public CUser getUser(string sUserNameAndDomain)
        {
            string userName = getUserName(sUserNameAndDomain);
            string domain = getDomain(sUserNameAndDomain);

            return getUser(domain, userName);
        }

        /// <summary>
        /// Get CUser to the user currently login to the system
        /// </summary>
        /// <returns>Returns the CUser object</returns>
        public CUser GetCUser()
        {
            object userId = CCacheManager.OperationCache.GetData("CUS", "CUS");
            CUser user = null;

            if (userId != null)
            {
                // The operation cache holds the current user's id under "CUS". If it is absent,
                // the result is null.
                user = getUser((int)userId);
            }

            return user;
        }

        /// <summary>
        /// Gets the available domains
        /// It can be used to bind a combo
        /// </summary>
        /// <returns>Arraylist</returns>
        public ArrayList getAvailableDomains()
        {

            var list = (ArrayList)CCacheManager.GlobalCache.GetData("USRMGR", "DOMAINS");

            // An empty cached list also triggers a reload, so a domain-less result is never
            // trusted from the cache.
            if (list == null || list.Count == 0)
            {
                list = new ArrayList();

                // get
                // DataView
                DataTable dataView = _userManagerDa.getAvailableDomains();

                for (int i = 0, n = dataView.Rows.Count; i < n; i++)
                {
                    list.Add(dataView.Rows[i][0].ToString());
                }
                CCacheManager.GlobalCache.Add("USRMGR", "DOMAINS", list);
            }

            return list;
        }

        /// <summary>
        /// Gets the all available domains
        /// It will return the enable domains and the disable domains
        /// </summary>
        /// <returns>Arraylist</returns>
        public ArrayList getAllAvailableDomains()
        {
            var list = (ArrayList)CCacheManager.GlobalCache.GetData("ALLDOM", "DOMAINS");

            // Unlike getAvailableDomains, a cached empty list is returned as is.
            if (list == null)
            {
                list = new ArrayList();
                // Get DataView
                DataTable dataView = _userManagerDa.getAvailableDomains(false, false);

                for (int i = 0, n = dataView.Rows.Count; i < n; i++)
                {
                    list.Add(dataView.Rows[i][0].ToString());
                }
                CCacheManager.GlobalCache.Add("ALLDOM", "DOMAINS", list);
            }

            return list;
        }

        /// <summary>
        /// Gets all the users with domain and username, use like operator sorting by a field
        /// </summary>
        /// <param name="sDomain">Domain (no caseSensitive)</param>
        /// <param name="sUserName">User name(no case sensitive)</param>
        /// <param name="sUserFullName">User full name (no case sensitive)</param>
        /// <param name="orderType">Order type (ASC or DESC)</param>
        /// <param name="orderField">Order field (username, domain, fullname, Area, Location)</param>
        /// <returns>ArrayList of CUser</returns>
        public ArrayList getSortedUsersByUserName(string sDomain,
                                                  string sUserName,
                                                  string sUserFullName,
                                                  string orderType,
                                                  string orderField,
                                                  string sOrganizationName = null,
                                                  string sOrganizationIds = null,
                                                  bool enabled = false,
                                                  bool enabledForAssignation = false)
        {
            var users = new ArrayList();

            DataTable dt = _userManagerDa.getUsersByUserName(sDomain, sUserName, sUserFullName, sOrganizationName, sOrganizationIds, enabled, enabledForAssignation);
            DataRowCollection drResult = OrderDataTable(dt, orderType, orderField).Rows;

            foreach (DataRow dr in drResult)
            {
                CUser user = BuildUserInstance(dr);
                users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// Gets the user for authentication.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="userName">Name of the user.</param>
        public CUser GetUserForAuthentication(string domain, string userName)
        {
            CUser user = null;
            // If no username is given, the domain value is used as the full login, such as
            // "corp\bob" or an email.
            userName = string.IsNullOrEmpty(userName) ? domain : userName;

            if (string.IsNullOrEmpty(userName))
            {
                return null;
            }

            //Search by Domain / Username
            user = FindByDomainAndUserName(domain, userName, user);

            //If the domain is void, we try find a user with the full name domain/username.
            if (user == null && string.IsNullOrEmpty(domain))
            {
                user = FindByDomainAndUserName(AuthenticationTools.ExtractDomain(userName), AuthenticationTools.ExtractUsername(userName), user);
            }

            //Search by email. Special Case not relevant since username it's a valid email in this case it's first check
            if (user == null && AuthenticationTools.IsEmailValidFormat(userName))
            {
                user = FindByEmail(userName, user);
            }

            //Search by extracting the domain from userName. With no domain, this same lookup
            //already ran above.
            if (user == null && !string.IsNullOrEmpty(domain))
            {
                user = ExtractDomainAndUsernameAndFind(userName, user);
            }

            //If not found we join domain@username and userName@domain and try to search by email
            if (user == null && !string.IsNullOrEmpty(domain) && !string.IsNullOrEmpty(userName))
            {
                user = JoinDomainAndUserNameAndFindByEmail(domain, userName, user);
            }

            //If we're here it's because the domain was not specified.
            if (user == null && string.IsNullOrEmpty(domain))
            {
                // This searches with the extracted domain plus the untouched input as the
                // username. It covers accounts stored with the full login as their name.
                user = FindByDomainAndUserName(AuthenticationTools.ExtractDomain(userName), userName, user);
            }

            if (user == null && string.IsNullOrEmpty(domain))
            {
                user = FindByUserName(userName, user);
            }

            //Search again using email but without @ and domain
            if (user == null && string.IsNullOrEmpty(domain) && userName.Contains("\\"))
            {
                // "corp\bob" is retried as "bob@corp". The branch below does the opposite, turning
                // "bob@corp" into "corp\bob".
                user = FindByUserName(AuthenticationTools.ExtractUsername(userName) + "@" + AuthenticationTools.ExtractDomain(userName), user);

            }

            if (user == null && string.IsNullOrEmpty(domain) && userName.Contains("@"))
            {
                user = FindByUserName(AuthenticationTools.ExtractDomain(userName) + "\\" + AuthenticationTools.ExtractUsername(userName), user);

            }

            return user;
        }

        private CUser ExtractDomainAndUsernameAndFind(string username, CUser user)
        {
            return FindByDomainAndUserName(AuthenticationTools.ExtractDomain(username),
                                           AuthenticationTools.ExtractUsername(username), user);
        }

        /// <summary>
        /// Gets the roles.
        /// </summary>
        public ArrayList getRoles()
        {
            var roles = new ArrayList();

            DataTable dtRoles = _userManagerDa.getRoles();

            foreach (DataRow dr in dtRoles.Rows)
            {
                roles.Add(new CRole(Convert.ToInt32(dr["idRole"]), dr["roleName"].ToString(), dr["roleDisplayName"].ToString(), dr["guidRole"].ToString()));
            }

            return roles;
        }

        /// <summary>
        /// Get all Roles by user Id
        /// </summary>
        /// <param name="iUserId">The user identifier</param>
        public ArrayList getRoles(int iUserId)
        {
            var roles = new ArrayList();

            DataTable dtRoles = _userManagerDa.getRoles(iUserId);

            foreach (DataRow dr in dtRoles.Rows)
            {
                roles.Add(new CRole(Convert.ToInt32(dr["idRole"]), dr["roleName"].ToString(), dr["roleDisplayName"].ToString(), dr["guidRole"].ToString()));
            }

            return roles;
        }

        /// <summary>
        /// Get the information about one role
        /// </summary>
        /// <param name="iRoleId">Role id to retrieve</param>
        public CRole getRole(int iRoleId)
        {
            CRole role = null;

            DataTable dt = _userManagerDa.getRole(iRoleId);

            if (dt.Rows.Count > 0)
            {
                role = new CRole(Convert.ToInt32(dt.Rows[0]["idRole"]), dt.Rows[0]["roleName"].ToString(), dt.Rows[0]["roleDisplayName"].ToString(), dt.Rows[0]["guidRole"].ToString());
            }

            return role;
        }

        /// <summary>
        /// Get all Skills by user Id
        /// </summary>
        public ArrayList getSkills(int iUserId)
        {
            var skills = new ArrayList();

            DataTable dtSkills = _userManagerDa.getSkills(iUserId);

            foreach (DataRow dr in dtSkills.Rows)
            {
                skills.Add(new CSkill(Convert.ToInt32(dr["idSkill"]), dr["SkillName"].ToString(), dr["SkillDisplayName"].ToString(), dr["guidSkill"].ToString()));
            }

            return skills;
        }

        /// <summary>
        /// Gets the skills.
        /// </summary>
        public ArrayList getSkills()
        {
            var skills = new ArrayList();

            DataTable dtSkills = _userManagerDa.getSkills();

            foreach (DataRow dr in dtSkills.Rows)
            {
                skills.Add(new CSkill(Convert.ToInt32(dr["idSkill"]), dr["SkillName"].ToString(), dr["SkillDisplayName"].ToString(), dr["guidSkill"].ToString()));
            }

            return skills;
        }

        /// <summary>
        /// Gets the positions.
        /// </summary>
        public ArrayList getPositions()
        {
            var positions = new ArrayList();

            DataTable dtCargos = _userManagerDa.getPositions();

            foreach (DataRow dr in dtCargos.Rows)
            {
                positions.Add(new CPosition(Convert.ToInt32(dr["idPosition"]),
                                   dr["posName"].ToString(),
                                   dr["posDisplayName"].ToString(),
                                   NullToInt(dr["idParentPosition"]),
                                   dr["guidPosition"].ToString()));
            }

            return positions;
        }

        /// <summary>
        /// Gets the ID Organization for one position
        /// </summary>
        /// <param name="iPositionId">The position identifier.</param>
        public int getOrganizationForPosition(int iPositionId)
        {
            // A missing position gives -1.
            int orgPosition = -1;

            DataTable dt = _userManagerDa.getPosition(iPositionId);

            if (dt.Rows.Count > 0)
            {
                orgPosition = Convert.ToInt32(dt.Rows[0]["idOrg"]);
            }

            return orgPosition;
        }

        /// <summary>
        /// Gets all Position by user Id
        /// </summary>
        /// <param name="iUserId">The user identifier</param>
        public ArrayList getPositions(int iUserId)
        {
            var positions = new ArrayList();

            DataTable dtPositions = _userManagerDa.getPositions(iUserId);

            foreach (DataRow dr in dtPositions.Rows)
            {
                positions.Add(new CPosition(Convert.ToInt32(dr["idPosition"]),
                                   dr["posName"].ToString(),
                                   dr["posDisplayName"].ToString(),
                                   NullToInt(dr["idParentPosition"]),
                                   dr["guidPosition"].ToString()));
            }

            return positions;
        }

        /// <summary>
        /// Gets the Position object.
        /// </summary>
        /// <param name="iPositionId">Position identifier</param>
        /// <returns>Position object</returns>
        public CPosition getPosition(int iPositionId)
        {
            CPosition position = null;

            DataTable dt = _userManagerDa.getPosition(iPositionId);

            if (dt.Rows.Count > 0)
            {
                position = new CPosition(Convert.ToInt32(dt.Rows[0]["idPosition"]),
                                         dt.Rows[0]["posName"].ToString(),
                                         dt.Rows[0]["posDisplayName"].ToString(),
                                         NullToInt(dt.Rows[0]["idParentPosition"]),
                                         dt.Rows[0]["guidPosition"].ToString());
            }

            return position;
        }

        public ArrayList getOrganizations(int iUserId)
        {
            return _userManagerDa.getOrganizations(iUserId);
        }

        /// <summary>
        /// Gets the location for the user
        /// </summary>
        /// <returns>Location list</returns>
        public ArrayList getLocations()
        {
            var locations = new List<CLocation>();

            DataTable dtLocation = _userManagerDa.getLocations();

            foreach (DataRow dr in dtLocation.Rows)
            {
                locations.Add(new CLocation(Convert.ToInt32(dr["idLocation"]),
                                            dr["locName"].ToString(),
                                            NullToInt(dr["idParentLocation"])));
            }

            // Locations are sorted by name before returning. The other list getters keep the DA
            // order.
            return new ArrayList(locations.OrderBy(l => l.Name).ToList());
        }

        /// <summary>
        /// Gets the location for the user
        /// </summary>
        /// <returns>Location</returns>
        public CLocation getLocation(int iLocationId)
        {
            CLocation location = null;
            // Ids of 0 or below are treated as "no location" without a query.
            if (iLocationId > 0)
            {
                location = _userManagerDa.getLocation(iLocationId);
            }

            return location;
        }

        /// <summary>
        /// Gets the Area for the user
        /// </summary>
        /// <returns>Area list</returns>
        public ArrayList getAreas()
        {
            var areas = new ArrayList();

            DataTable dtArea = _userManagerDa.getAreas();

            foreach (DataRow dr in dtArea.Rows)
            {
                areas.Add(new CArea(Convert.ToInt32(dr["idArea"]),
                                    dr["areaName"].ToString()));
            }

            return areas;
        }

        /// <summary>
        /// Gets the area for the user
        /// </summary>
        /// <returns>Area</returns>
        public CArea getArea(int iAreaId)
        {
            CArea area = null;
            // Ids of 0 or below are treated as "no area" without a query.
            if (iAreaId > 0)
            {
                DataTable dtArea = _userManagerDa.getArea(iAreaId);

                if (dtArea.Rows.Count > 0)
                {
                    area = new CArea(Convert.ToInt32(dtArea.Rows[0]["idArea"]),
                                            dtArea.Rows[0]["areaName"].ToString(),
                                            dtArea.Rows[0]["guidArea"].ToString());
                }
            }

            return area;
        }

        /// <summary>
        /// Gets the Users with only the id User from the set
        /// </summary>
        /// <param name="alUserIds">An ArrayList with the user ids</param>
        /// <returns>ArrayList of CUsers</returns>
        public ArrayList getUsers(ArrayList alUserIds)
        {
            var users = new ArrayList();
            var noCachedIds = new ArrayList();

            // Cached users come first, then the rest in DA order, so the input order is not kept.
            // Ids with no row are left out.
            if (alUserIds != null && alUserIds.Count > 0)
            {
                // Retrieves users from cache
                foreach (int idUser in alUserIds)
                {
                    var user = (CUser)CCacheManager.GlobalCache.GetData("USR", idUser.ToString());

                    if (user == null)
                    {
                        noCachedIds.Add(idUser);
                    }
                    else
                    {
                        users.Add(user);
                    }
                }

                // Retrieves the rest of users
                if (noCachedIds.Count > 0)
                {
                    DataTable dt = _userManagerDa.getUsers(noCachedIds);

                    foreach (DataRow dr in dt.Rows)
                    {
                        CUser curUser = BuildUserInstance(dr);
                        // These entries are cached without expiry, even when EXPCACHE_USERS is
                        // set.
                        CCacheManager.GlobalCache.Add("USR", curUser.Id.ToString(), curUser);
                        users.Add(curUser);
                    }
                }

            }

            return users;
        }

        public string GetStringFromArrayList(ArrayList oArrayList)
        {
            string key = string.Empty;

            foreach (object id in oArrayList)
            {
                // This builds a comma-joined list. For example [3,7,9] gives "3,7,9", and an empty
                // list gives "".
                if (key != string.Empty)
                {
                    key += ",";
                }

                key += id.ToString();
            }

            return key;
        }

        public CUserPreference getUserPreferences(int iUserId)
        {
            return _userManagerDa.getUserPreferences(iUserId);
        }

        /// <summary>
        /// Gets all existing user contact emails ignoring duplicates and not enabled users.
        /// </summary>
        public System.Collections.Generic.HashSet<string> GetContactEmailsNotifyByEmailsEnable(System.Collections.Generic.HashSet<int> usersId)
        {
            return _userManagerDa.GetContactEmailsNotifyByEmailsEnable(usersId);
        }

        /// <summary>
        /// Builds the user instance.
        /// </summary>
        /// <param name="drUser">The dr user.</param>
        public CUser BuildUserInstance(DataRow drUser)
        {
            // Creo la instancia del usuario 
            var offlineForms = !drUser.Table.Columns.Contains("offlineForms") || Convert.ToBoolean(UtilCommons.NullToBool(drUser["offlineForms"], true));
            var user = new CUser(Convert.ToInt32(drUser["idUser"]),
                                 new Guid(drUser["guidUser"].ToString()),
                                 drUser["fullName"].ToString(),
                                 drUser["userName"].ToString(),
                                 drUser["domain"].ToString(),
                                 UtilCommons.NullToString(drUser["contactEmail"].ToString(), string.Empty),
                                 UtilCommons.NullToNullableInt(drUser["language"]),
                                 NullToInt(drUser["idArea"]),
                                 NullToInt(drUser["idLocation"]),
                                 Convert.ToBoolean(NullToBool(drUser["enabled"])),
                                 NullToInt(drUser["idBossUser"]),
                                 Convert.ToBoolean(NullToBool(drUser["enabledForAssignation"])),
                                 NullToBool(drUser["createdCasesSkipAssigRules"]),
                                 offlineForms)
                   {
                       ContactCell = drUser["contactCell"]?.ToString(),
                       ContactMessenger = drUser["contactMessenger"]?.ToString()
                   };
            double doubleFromDb;
            // A missing or unparsable value leaves 0. TryParse resets the out variable on failure,
            // so reusing it is fine.
            double.TryParse(drUser["baCreatedTime"]?.ToString(), out doubleFromDb);
            user.BaCreatedTime = doubleFromDb;
            double.TryParse(drUser["baLastUpdated"]?.ToString(), out doubleFromDb);
            user.BaLastUpdated = doubleFromDb;
            user.NotifByMessenger = UtilCommons.NullToBool(drUser["notifByMessenger"]);

            return user;
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <param name="sUserNameAndDomain">The s user name and domain.</param>
        public static string getUserName(string sUserNameAndDomain)
        {
            // With no backslash, IndexOf returns -1 and the whole string is returned. For example
            // "corp\bob" gives "bob", and "bob" gives "bob".
            return sUserNameAndDomain.Substring(sUserNameAndDomain.IndexOf(@"\") + 1, sUserNameAndDomain.Length - sUserNameAndDomain.IndexOf(@"\") - 1);
        }

        /// <summary>
        /// Gets the domain.
        /// </summary>
        /// <param name="sUserNameAndDomain">The s user name and sDomain.</param>
        public static string getDomain(string sUserNameAndDomain)
        {
            // With no backslash the domain is empty. "corp\bob" gives "corp".
            if (sUserNameAndDomain.IndexOf(@"\", StringComparison.Ordinal) == -1)
            {
                return string.Empty;
            }
            return sUserNameAndDomain.Substring(0, sUserNameAndDomain.IndexOf(@"\", StringComparison.Ordinal));
        }

        /// <summary>
        /// Gets the info about the culture of the user
        /// </summary>
        /// <returns>Culture Info culture of the user</returns>
        public CultureInfo getUserCulture(int iUserId)
        {
            CultureInfo culture;
            string sCultureName = string.Empty;

            try
            {
                DataTable dt = _userManagerDa.getUserCulture(iUserId);

                if (dt.Rows.Count > 0)
                {
                    sCultureName = dt.Rows[0][0].ToString();
                }

                // If the user has no culture, the GlobalCulture setting is used. Any failure while
                // reading falls back to "en".
                if (string.IsNullOrEmpty(sCultureName))
                {
                    sCultureName = CSettingsFactory.Settings["GlobalCulture"];

                    if (string.IsNullOrEmpty(sCultureName))
                    {
                        culture = new CultureInfo(sCultureName);
                    }
                }
            }
            catch
            {
                sCultureName = "en";
            }

            try
            {
                // An invalid or empty name falls back to the specific culture for "en".
                culture = CultureInfo.CreateSpecificCulture(sCultureName);
            }
            catch
            {
                culture = CultureInfo.CreateSpecificCulture("en");

            }

            return culture;
        }

        /// <summary>
        /// This method will return True when only one active user exists in BD.
        /// </summary>
        /// <returns></returns>
        public bool ExistsOnlyOneUser()
        {
            int db;
            //Cache
            object auth = CCacheManager.GlobalCache.GetData("UAUTH", "UserCount");

            //SEARCH FOR CACHED DB
            if (auth == null)
            {
                //Retrieve in DB
                db = getActiveUsersCount();
                // The count is cached without expiry. CleanAllUserCache drops every "UAUTH" entry,
                // and that forces a recount.
                CCacheManager.GlobalCache.Add("UAUTH", "UserCount", db);
            }
            else
            {
                db = (int)auth;
            }

            // True only when exactly one user is active. Zero active users gives false.
            return db == 1;
        }

        /// <summary>
        /// Cleans all user cache.
        /// </summary>
        public void CleanAllUserCache(string userDomain, string userName, string idUser, int idEntity, Guid guidUser)
        {
            CCacheManager.GlobalCache.Remove("ET", idEntity.ToString());
            CCacheManager.GlobalCache.Remove("EIR", string.Format("{0}-{1}", idEntity, idUser));
            CCacheManager.GlobalCache.Remove("EI", string.Format("{0}-{1}", idEntity, idUser));
            CCacheManager.OperationCache.Remove("EI", string.Format("{0}-{1}", idEntity, idUser));

            CleanAllUserCache(userDomain, userName, idUser, guidUser);

            var entitiesToClean = new[] { "ROLE", "SKILL", "ORG", "ORGPOSITION" };

            foreach (string item in entitiesToClean)
            {
                var currentEntity = CEntityManager.GetEntity(item);

                // Instances are evicted in parallel, because each entity list can be large. The
                // cache must tolerate concurrent removes.
                System.Threading.Tasks.Parallel.ForEach(currentEntity.GetEntityList(), value =>
                {
                    var currentIdKeyValue = value.SurrogateKeyValue;
                    CCacheManager.GlobalCache.Remove("EIR", string.Format("{0}-{1}", currentEntity.Id, currentIdKeyValue));
                    CCacheManager.GlobalCache.Remove("EI", string.Format("{0}-{1}", currentEntity.Id, currentIdKeyValue));
                });

                CCacheManager.GlobalCache.Remove("ET", currentEntity.Id.ToString());
            }

        }

        /// <summary>
        /// Cleans all user cache.
        /// </summary>
        public void CleanAllUserCache(string userDomain, string userName, string idUser, Guid guidUser)
        {
            //Cache
            CCacheManager.GlobalCache.Remove("UAUTH", idUser);

            //Cache user
            CCacheManager.GlobalCache.Remove("USR", idUser);
            CCacheManager.GlobalCache.Remove("USR", guidUser.ToString());

            //For Authorized categories
            CCacheManager.GlobalCache.Remove("CAT", "*");

            //Authorized Applications
            CCacheManager.GlobalCache.Remove("APP", "*");

            //Authorized Application
            CCacheManager.GlobalCache.Remove("APPAUTH", "*");

            // Remove cache for Workitems authorized
            CCacheManager.GlobalCache.Remove("WFCLSAUTH", idUser);
            CCacheManager.GlobalCache.Remove("WFCLSAUTH_AsyncWI", idUser);

            // Remove cache selected authorized items.
            string cacheKey = string.Format("{0}-{1}", "AuthorizedItemsVSubProc", idUser);
            // This specific key is removed, then the whole prefix is removed below. The second
            // removal covers the first.
            CCacheManager.GlobalCache.Remove("AuthorizedItemsVSubProc", cacheKey);

            // Remove cache all authorized items.
            CCacheManager.GlobalCache.Remove("AuthorizedItemsVSubProc", "*");

            //Cache user groups            
            CCacheManager.GlobalCache.Add("USGRP", "ALL", "1");
            CCacheManager.GlobalCache.Remove("USGRPDT", "*");

            //Organization Domains
            CCacheManager.GlobalCache.Remove("USRMGR", "DOMAINS");
            CCacheManager.GlobalCache.Remove("USRMGR", "ALLDOMAINS");
            CCacheManager.GlobalCache.Remove("ALLDOM", "DOMAINS");

            //Authentication
            CCacheManager.GlobalCache.Remove("UAUTH", "*");

            // Remove Runtime Facts Cache
            WFUserFactsCache.Remove();

            //QUeries
            string QFcachekey = $"{idUser}_{System.Threading.Thread.CurrentThread.CurrentUICulture.Name}";

            CCacheManager.GlobalCache.Remove("QFU", QFcachekey);

            QFcachekey = $"{idUser}_{System.Threading.Thread.CurrentThread.CurrentUICulture.Name}";

            CCacheManager.GlobalCache.Remove("QFUN", QFcachekey);

            CleanAuthenticationCache(userDomain, userName, guidUser);

            //Remove associated instances cache
            CCacheManager.GlobalCache.Remove("ACI", "*");

            //Remove queryFacts cache
            CCacheManager.GlobalCache.Remove("QFPS", "*");

            // Remove user photo cache
            CCacheManager.GlobalCache.Remove("USERPHOTO", idUser);

            // Remove Uni Cache
            CCacheManager.GlobalCache.Remove("UNI", userDomain.ToLower() + userName.ToLower());
        }

        private static void CleanAuthenticationCache(string userDomain, string userName, Guid guidUser)
        {
            ICacheAuthenticationControl cache = ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheAuthenticationControl>.Service;
            cache.RemoveCredentialByDomainAndUsername(userDomain, userName);
            cache.RemoveCurrencyCultureByDomainAndUsername(userDomain, userName);
            cache.RemoveCurrentUICultureByDomainAndUsername(userDomain, userName);
            cache.RemovePrirenorConfigByDomainAndUsername(userDomain + @"\" + userName);
            cache.RemoveQueryAuthorizations();

            // Guid-keyed credentials exist only for users with a real guid.
            if (guidUser != Guid.Empty)
            {
                string guid = guidUser.ToString();
                cache.RemoveCredentialByGuidUser(guid);
                cache.RemoveCurrencyCultureByGuidUser(guid);
                cache.RemoveCurrentUICultureByGuidUser(guid);
                cache.RemovePrirenorConfigByGuidUser(guid);
                cache.RemoveUserBase64ForBasicAuthentication(guid);
            }
        }

        public Hashtable getDelegators(int userId)
        {
            var delegatorsIDs = UserDelegationManager.GetUsersWhoDelegateToUser(userId);
            // Every entry uses the delegator id as its key.
            return new Hashtable(delegatorsIDs.ToDictionary(delegatorId => delegatorId, delegatorId => delegatorId));
        }

        public DataTable OrderDataTable(DataTable dt, string orderType, string orderField)
        {
            // Anything other than a null, empty or exact "ASC" value sorts descending. The leading
            // space gives a double space in the sort expression, and DataView accepts that.
            orderType = (string.IsNullOrEmpty(orderType) || orderType.Equals("ASC")) ? " ASC" : " DESC";

            if (dt.Rows.Count > 0 && !string.IsNullOrEmpty(orderField))
            {
                var dataView = dt.DefaultView;
                dataView.Sort = orderField + " " + orderType;
                // The sorted view is copied into a new table. The input table is not changed.
                dt = dataView.ToTable();
            }

            return dt;
        }

        #region IDisposable Members

        /// <summary>
        /// make dispose of component.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// join the domain and the username and tries to validate it with email.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="user">The user.</param>
        /// returns>CUser</returns>
        private CUser JoinDomainAndUserNameAndFindByEmail(string domain, string userName, CUser user)
        {
            try
            {
                user = getUserByEmail(userName + "@" + domain);
            }
            catch (EmailDuplicateException ede)
            {
                throw ede;
            }
            catch (UserNameDuplicateException unde)
            {
                throw unde;
            }
            catch (Exception)
            {
                //Continue;
            }

            return user;
        }

        /// <summary>
        /// Tries to Retrieve user and validate by his domain and an username.
        /// </summary>
        private CUser FindByDomainAndUserName(string domain, string userName, CUser user)
        {
            try
            {
                user = getUser(domain, userName);
            }
            catch (EmailDuplicateException ede)
            {
                throw ede;
            }
            catch (UserNameDuplicateException unde)
            {
                throw unde;
            }
            catch (Exception)
            {
                //Continue;
            }

            return user;
        }

        /// <summary>
        /// Gets a user by email. 
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="user">The user.</param>
        /// returns>CUser</returns>
        private CUser FindByEmail(string email, CUser user)
        {
            try
            {
                user = getUserByEmail(email);
            }
            catch (EmailDuplicateException ede)
            {
                throw ede;
            }
            catch (UserNameDuplicateException unde)
            {
                throw unde;
            }
            catch (Exception)
            {
                //Continue;
            }

            return user;
        }

        /// <summary>
        /// Gets a user by username.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="user">The user.</param>
        /// returns>CUser</returns>
        private CUser FindByUserName(string userName, CUser user)
        {
            try
            {
                user = getUserByUserName(userName);
            }
            catch (UserNameDuplicateException unde)
            {
                throw unde;
            }
            catch (Exception)
            {
                //Continue;
            }

            return user;
        }
    }
}
