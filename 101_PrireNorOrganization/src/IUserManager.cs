using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using PrireNor.Defs;
using PrireNor.Defs.Organization;
using PrireNor.Organization.UserSync;
using PrireNor.Organization.Users;
using Prirenor.Util.Rest.QueryFilter;
using LanguageExt;

namespace PrireNor.Organization
{
    /// <summary>
    /// Interface that defines all CRUD operations for organization tree
    /// </summary>
    public interface IUserManager : IDisposable, IBasicUserManager
    {
        /// <summary>
        /// Modification of user information.
        /// </summary>
        /// <param name="iUserId">Id of the user to modify</param>
        /// <param name="sFullName">User's Full name</param>
        /// <param name="sUserName">User's username</param>
        /// <param name="sDomain">User's Domain</param>
        /// <param name="iPositionId">Id of the User's position</param>
        /// <param name="iAreaId">Id of the User's area</param>
        /// <param name="iLocationId">Id of the User's location</param>
        /// <param name="bIsEnabled">Defines if the user is enabled for authentication into Prirenor</param>
        /// <param name="iBossId">Id of a user selected like Boss of the User</param>
        /// <param name="sContactEmail">User's Contact Email</param>
        /// <returns>User modified</returns>
        [Obsolete("User managament should be done via Scopes")]
        CUser modifyUser(int iUserId, string sFullName, string sUserName, string sDomain, string sEmail, int iPositionId,
            int iAreaId, int iLocationId, bool bIsEnabled, int iBossId, string sContactEmail);

        /// <summary>
        /// Modification of user information.
        /// </summary>
        /// <param name="iUserId">Id of the user to modify</param>
        /// <param name="sFullName">User's Full name</param>
        /// <param name="sUserName">User's username</param>
        /// <param name="sDomain">User's Domain</param>
        /// <param name="iPositionId">Id of the User's position</param>
        /// <param name="iAreaId">Id of the User's area</param>
        /// <param name="iLocationId">Id of the User's location</param>
        /// <param name="bIsEnabled">Defines if the user is enabled for authentication into Prirenor</param>
        /// <param name="iBossId">Id of a user selected like Boss of the User</param>
        /// <param name="sContactEmail">User's Contact Email</param>
        /// <param name="iDelegateId">Id of the User's stand in</param>
        /// <param name="bIsEnabledForAssignation">Defines if the user is enabled for Assignation</param>
        /// <returns>User modified</returns>
        [Obsolete("User managament should be done via Scopes")]
        CUser modifyUser(int iUserId, string sFullName, string sUserName, string sDomain, string sEmail, int iPositionId,
            int iAreaId, int iLocationId, bool bIsEnabled, int iBossId, string sContactEmail, int iDelegateId,
            bool bIsEnabledForAssignation, bool bDelegateEnabled);

        /// <summary>
        /// Obsolete like the other user-modification members; rebuilds the user with the given id
        /// and returns it.
        /// </summary>
        [Obsolete("User managament should be done via Scopes")]
        CUser refreshUser(int iUserId);

        /// <summary>
        /// bNewUser marks that the user was just created rather than modified.
        /// </summary>
        [Obsolete("User managament should be done via Scopes")]
        CUser refreshUser(int iUserId, bool bNewUser);

        /// <summary>
        /// oldDelegates lists the delegates the user had before the change, so anything kept for
        /// them can be invalidated too; compare ClearCache in IUserDelegationManager.
        /// </summary>
        [Obsolete("User managament should be done via Scopes")]
        CUser refreshUser(int iUserId, bool bNewUser, List<int> oldDelegates);

        /// <summary>
        /// Enable a user for authentication into Prirenor
        /// </summary>
        /// <param name="iUserId"></param>
        /// <returns>User modified</returns>
        [Obsolete("User managament should be done via Scopes")]
        CUser enableUser(int iUserId);

        /// <summary>
        /// Disable a user for authentication into Prirenor
        /// </summary>
        /// <param name="iUserId"></param>
        /// <returns>User disabled</returns>
        [Obsolete("User managament should be done via Scopes")]
        CUser disableUser(int iUserId);


        /// <summary>
        /// Activate the User's ability to receive task notifications via Messenger.
        /// </summary>
        /// <param name="iUserId"></param>
        void ActivateNotifByMessenger(int iUserId);

        /// <summary>
        /// Deactivate the User's ability to receive task notifications via Messenger.
        /// </summary>
        /// <param name="iUserId"></param>
        void DeactivateNotifByMessenger(int iUserId);


        /// <summary>
        /// Add a rol of a user
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="roleGuid"></param>
        void AddRole(int iUserId, Guid roleGuid);

        /// <summary>
        /// Add a skill of a user
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="skillGuid"></param>
        void AddSkill(int iUserId, Guid skillGuid);

        /// <summary>
        /// Remove a rol of a user
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="roleGuid"></param>
        void RemoveRole(int userId, Guid roleGuid);

        /// <summary>
        /// Remove a skill of a user
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="skillGuid"></param>
        void RemoveSkill(int userId, Guid skillGuid);

        /// <summary>
        /// Takes an untyped ArrayList, so the element type of the roles is not checked at compile
        /// time.
        /// </summary>
        void setRoles(int iUserId, ArrayList alRoles);

        /// <summary>
        /// Takes an untyped ArrayList, so the element type of the skills is not checked at compile
        /// time.
        /// </summary>
        void setSkills(int iUserId, ArrayList alSkills);

        /// <summary>
        /// Removes every role of the user, whereas RemoveRole removes a single role by its guid.
        /// </summary>
        void clearRoles(int iUserId);

        /// <summary>
        /// Removes every skill of the user, whereas RemoveSkill removes a single skill by its guid.
        /// </summary>
        void clearSkills(int iUserId);

        /// <summary>
        /// Positions, user groups and organizations are named by guid while the user is named by
        /// its integer id.
        /// </summary>
        void RemovePosition(int userId, Guid positionGuid);

        void RemoveUserGroup(int userId, Guid userGroupGuid);

        void RemoveOrganization(int userId, Guid organizationGuid);

        /// <summary>
        /// Counterpart of RemovePosition; takes the same user id and position guid.
        /// </summary>
        void AddPosition(int userId, Guid positionGuid);

        void AddUserGroup(int userId, Guid userGroupGuid);

        /// <summary>
        /// Same as the overload below without the doRefresh flag.
        /// </summary>
        void AddOrganization(int userId, Guid organizationGuid);

        /// <summary>
        /// doRefresh lets a caller adding many organizations choose whether the user is refreshed
        /// after each one.
        /// </summary>
        void AddOrganization(int userId, Guid organizationGuid, bool doRefresh);

        /// <summary>
        /// Validates if user exists with gUserId in UserSync table; if exists no add else if not exists add
        /// </summary>
        /// <param name="allUserSyncRecords"></param>
        /// <returns></returns>
        DataTable GetUsersAlreadyExistsUserSyncByDomainAndUsernameAsync(
            IEnumerable<UserSyncRecord> allUserSyncRecords);

        /// <summary>
        /// Validates if user exists with gUserId in UserSync table; if exists no add else if not exists add
        /// </summary>
        /// <param name="allUserSyncRecords"></param>
        /// <returns></returns>
        DataTable GetUsersAlreadyExistsUserSyncByGuidUserAsync(IEnumerable<UserSyncRecord> allUserSyncRecords);

        /// <summary>
        /// Create new user for Sync if not exist in UserSync 
        /// And return error code if user exist or create successfully
        /// </summary>
        /// <param name="allUserSyncRecords"></param>
        /// <param name="userSync"></param>
        /// <param name="userExist"></param>
        /// <returns></returns>
        Task<UserSyncResponse> CreateUserForSyncMassivelyAsync(IEnumerable<UserSyncRecord> allUserSyncRecords,
            UserSynchronization userSync, DataTable userExist);

        /// <summary>
        /// Create new user for Sync if not exist in UserSync 
        /// And return error code if user exist or create successfully
        /// </summary>
        /// <param name="user"></param>
        /// <param name="userSync"></param>
        /// <returns>
        /// Returns the user with ErrorInformation if exists one error in insert process
        /// else returns null
        /// </returns>
        Task<UserSyncRecord> CreateUserForSyncAsync(UserSyncRecord user, UserSynchronization userSync);

        /// <summary>
        /// Matches the incoming sync records to existing users by user guid; compare the
        /// domain-and-username variant below.
        /// </summary>
        Task<UserSyncResponse> UpdateUserSyncByGuidUserMassivelyAsync(IEnumerable<UserSyncRecord> allUserSyncRecords,
            UserSynchronization userSync);

        /// <summary>
        /// Matches the incoming sync records to existing users by domain and username instead of by
        /// guid.
        /// </summary>
        Task<UserSyncResponse> UpdateUserSyncByDomainAndUsernameMassivelyAsync(
            IEnumerable<UserSyncRecord> allUserSyncRecords, UserSynchronization userSync);

        /// <summary>
        /// Handles creation and update in one call; each outcome is reported through the
        /// UserSyncResponse.
        /// </summary>
        Task<UserSyncResponse> CreateOrUpdateUserSyncMassivelyAsync(IEnumerable<UserSyncRecord> profiles,
            UserSynchronization users);

        /// <summary>
        /// Delete users from Database (USERS and associates entity information)
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="domain"></param>
        /// <returns>
        /// Return list with ids of users not deleted
        /// because assigned activities
        /// </returns>
        MassUserDeletionResponse MassDeleteUsers(
            Option<string> prefix,
            Option<string> domain);

        /// <summary>
        /// Gets the user count.
        /// </summary>
        /// <returns></returns>
        int getUsersCount();

        /// <summary>
        /// Gets the active users count.
        /// </summary>
        /// <returns></returns>
        int getActiveUsersCount();
        /// <summary>
        /// The same user can also be looked up by guid, by domain and username, by username alone
        /// or by email.
        /// </summary>
        CUser getUser(int iUserId);

        /// <summary>
        /// Returns the user's row as a DataTable instead of a CUser, for callers that work with raw
        /// rows.
        /// </summary>
        DataTable getUserAsDataTable(int iUserId);

        /// <summary>
        /// Get a user from Prirenor Database
        /// </summary>
        /// <param name="guidUser"></param>
        /// <returns></returns>
        CUser getUser(Guid guidUser);
        /// <summary>
        /// Domain and username are given as two separate arguments here.
        /// </summary>
        CUser getUser(string sDomain, string sUserName);
        /// <summary>
        /// Takes domain and username combined in one string; the separator is set by the
        /// implementation.
        /// </summary>
        CUser getUser(string sUserNameAndDomain);

        /// <summary>
        /// Looks the user up by username without a domain.
        /// </summary>
        CUser getUserByUserName(string userName);
        CUser getUserByEmail(string email);

        /// <summary>
        /// Takes a position id and returns an organization id as an int.
        /// </summary>
        int getOrganizationForPosition(int iPositionId);

        /// <summary>
        /// Returns the user plus their attributes
        /// </summary>
        /// <param name="sDomain"></param>
        /// <param name="sUserName"></param>
        /// <param name="sUserFullName"></param>
        /// <param name="Areas"></param>
        /// <param name="Locations"></param>
        /// <param name="Roles"></param>
        /// <param name="Skills"></param>
        /// <param name="Positions"></param>
        /// <param name="idBossUser"></param>
        /// <returns></returns>
        ArrayList GetUsers(string sDomain, string sUserName, string sUserFullName, ArrayList Areas, ArrayList Locations, ArrayList Roles, ArrayList Skills, ArrayList Positions, int idBossUser);

        /// <summary>
        /// Determines if exist only one user into the Database.
        /// </summary>
        /// <returns>boolean value</returns>
        bool ExistsOnlyOneUser();

        /// <summary>
        /// Cleans all user cache.
        /// </summary>
        /// <param name="userDomain">The user domain.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="idUser">The id user.</param>
        /// <param name="idEntity">The id entity.</param>
        void CleanAllUserCache(string userDomain, string userName, string idUser, int idEntity, Guid guidUser);

        /// <summary>
        /// Same as the overload above without idEntity.
        /// </summary>
        void CleanAllUserCache(string userDomain, string userName, string idUser, System.Guid guidUser);

        /// <summary>
        /// Builds a CUser from a data row, such as the ones returned by getUserAsDataTable.
        /// </summary>
        CUser BuildUserInstance(DataRow drUser);

        /// <summary>
        /// Pages with pageIndex and pageSize; totalResources returns the count of all matches, not
        /// just the current page, so a paged response can report the full total.
        /// </summary>
        List<CUser> GetUsersForScim(ParametrizedSQL where, int pageIndex, int pageSize, string orderBy,
            string orderDirection, out int totalResources);

        /// <summary>
        /// Pages roles with the same parameters as GetUsersForScim, including the total count in
        /// totalResources.
        /// </summary>
        List<CRole> GetRolesForScim(ParametrizedSQL where, int pageIndex, int pageSize, string orderBy,
            string orderDirection, out int totalResources);

        /// <summary>
        /// The optional filters default to null or false, so a caller only passes the ones it
        /// needs.
        /// </summary>
        ArrayList getSortedUsersByUserName(string sDomain, string sUserName, string sUserFullName, string orderType, string orderField, string sOrganizationName = null, string sOrganizationIds = null, bool enabled = false, bool enabledForAssignation = false);

        /// <summary>
        /// return an especific user for authentication
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="username"></param>
        /// <returns></returns>
        CUser GetUserForAuthentication(string domain, string username);

        /// <summary>
        /// Gets the delegators.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <returns></returns>
        System.Collections.Hashtable getDelegators(int userId);




    }
}
