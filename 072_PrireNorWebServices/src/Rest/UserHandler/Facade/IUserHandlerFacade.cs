/*
 * Declares the user-administration operations a REST handler can call: user lookup and paged
 * search, authentication and logout against an HttpContext, profile and process assignation,
 * pictures, authentication logs, file import and synchronization. Paged queries take a
 * PaginationInfo together with order type and order field strings. Several members return value
 * objects, and the Excel export returns an ExcelStream. Only the contract is declared, so results,
 * null handling and error behavior depend on the implementing class.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Prirenor.Metadata.Authorization;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.DTO;
using PrireNor.Organization;
using PrireNor.Organization.SCIM.Util;
using PrireNor.Organization.Users;
using PrireNor.Organization.UserSync;
using PrireNor.Web.Interfaces.Services;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject;
using Prirenor.DA;
using Prirenor.Interfaces.AuthLog;
using LanguageExt;
using System.Threading.Tasks;
using Prirenor.Web.RestServices.Framework.ValueObjects;
using PrireNor.Authorization;
using PrireNor.Cache;
using Prirenor.MD.BusinessEntities.Security;
using PaginationInfo = PrireNor.Web.Services.Rest.Base.ValueObject.PaginationInfo;

namespace PrireNor.Web.Services.Rest.UserHandler.Facade
{
    public interface IUserHandlerFacade
    {
        /// <summary>
        /// Returns a page of the administration log for one user id, ordered by the given field and
        /// direction strings.
        /// </summary>
        PaginationUsersLog GetUserAdminLog(int idUser, string orderType, string orderField, PaginationInfo pagInfo);

        UserSettingsVO GetCurrentUserSettings(HttpContext context);

        /// <summary>
        /// Two overloads: one resolves the current user from the HttpContext alone, and the other
        /// also takes an explicit CCredential.
        /// </summary>
        UserVO GetCurrentUser(HttpContext httpContext);
        UserVO GetCurrentUser(CCredential credential, HttpContext httpContext);

        List<UserVO> GetUsersWithOfflineForms();

        RequestInformation GetUserPendingRequests(PaginationInfo pagInfo);

        /// <summary>
        /// Paged user search in which every filter arrives as a string, including the organization
        /// id, with the editing user's id and an enabled-users flag as extra arguments.
        /// </summary>
        PaginationUsersVO SearchUsers(string sDomain, string sUserName, string sUserFullName, string iOrganizationId, PaginationInfo pagInfo, string orderType, string orderField, int editingUser, bool applyEnabledUsersFilter);

        /// <summary>
        /// Takes the same filters, paging and ordering as SearchUsers, without the last two
        /// arguments, but returns a string instead of a PaginationUsersVO.
        /// </summary>
        string UsersForAssignation(string sDomain, string sUserName, string sUserFullName, string iOrganizationId, PaginationInfo pagInfo, string orderType, string orderField);

        bool UserManagementOperationsAccess(ICredential credential);

        string GetUserAdminRoleName();

        /// <summary>
        /// Both prefix and domain are LanguageExt Option values, so either can be passed as None
        /// instead of a string.
        /// </summary>
        MassUserDeletionResponse MassDeleteUsers(Option<string> prefix, Option<string> domain);

        /// <summary>
        /// The user ids come as a single string rather than a list, while width, height and square
        /// describe the requested picture size and shape.
        /// </summary>
        List<PictureVO> GetUserPictures(string userIds, int width, int height, bool square, bool returnUnassignedUser);

        List<PictureVO> GetUserPicturesByWorkItem(long idWorkitem, int width, int height, bool square);

        List<KeyValueVO> GetOrganizationData(string profileName);

        List<UserVO> GetUsers(UserParameters parameters);

        IEnumerable<SimpleUserDataVO> GetUsersForOAuth(string userName);

        List<UserVO> GetUsersByIds(List<int> ids);

        AuthenticationResponse AuthenticateUser(string domain, string username, string password, string loginOption, HttpContext httpContext);

        LogOutResponse LogOut(HttpContext httpContext, string sourceLogout, string userIdentity);

        ArrayList GetDomains();

        List<KeyValueVO> GetEnumTypes(System.Type enumType, string enumName);

        AuthLogResult SearchInAuthLog(AuthLogParameters authParams, PaginationInfo pagInfo);

        /// <summary>
        /// Returns the CUser and its CAuthenticationInfo together as a System.Tuple.
        /// </summary>
        System.Tuple<CUser, CAuthenticationInfo> GetUserAuthenticationInfo_(int idUser);

        bool UpAuthenticationInfo(int idUser, AuthenticationInfoParameters authInfo);

        EmailAuthenticationData GenerateDataToSendPassword(int idUser);

        ArrayList GetPositions();

        List<DefaultWFClassUser> GetDefaultAssignationUserToAllProcess();

        /// <summary>
        /// Three AssignationUser overloads: this one returns a UserVO for a process, while the
        /// two-argument forms take either an int user id or a nullable Guid and return a bool.
        /// </summary>
        UserVO AssignationUser(int process);

        bool AssignationUser(int process, int idUser);

        bool AssignationUser(int process, System.Guid? guidUser);

        List<UserVO> GetUsersByProfile(string profileType, System.Guid idProfile);

        List<UserVO> GetAllUsers();

        bool SendUserEmail(EmailAuthenticationData emailData, string userId);

        /// <summary>
        /// The profile type is an AuthorizationObjectType, while the organization id is passed as a
        /// string.
        /// </summary>
        List<KeyValueGuid> GetProfiles(AuthorizationObjectType profileType, string profileName, string orgId);

        bool AddUserToProfile(AuthorizationObjectType profileType, int idCurrentUser, int idUser, System.Guid idProfile);

        List<KeyValueVO> GetProfileTypes();

        /// <summary>
        /// Unlike AddUserToProfile, which takes a Guid, this takes the profile id as a string.
        /// </summary>
        bool RemoveUserFromProfile(AuthorizationObjectType profileType, int idCurrentUser, int idUser, string idProfile);

        /// <summary>
        /// Asynchronous; the caller supplies the target database configuration and whether
        /// authorization information is saved.
        /// </summary>
        Task ImportUsersFileIntoSqlServerAsync(string file, bool saveAuthorizationInfo, CConfiguration dbConfiguration);

        void SaveUserPicture(PictureVO userPicture);

        void UpdateSettings(UserVO user);

        /// <summary>
        /// Returns an ExcelStream for the given list of UserProfileReportVO entries.
        /// </summary>
        ExcelStream DownloadXlsUsers(List<Web.Interfaces.User.Model.UserProfileReportVO> users);

        /// <summary>
        /// Asynchronous; the ISCIMUtil instance is supplied by the caller on each call.
        /// </summary>
        Task<UserSyncResponse> UserSynchronizationAsync(UserSynchronization users, ISCIMUtil scimUtil);
    }
}
