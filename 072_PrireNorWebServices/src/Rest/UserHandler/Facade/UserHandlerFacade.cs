/*
 * Serves as the user-administration facade behind the REST handlers: it looks up, lists, pages and
 * audits users, manages profile membership, authentication settings, pictures, preferences and
 * default process assignees, and bulk-imports or synchronizes users. Most public methods fetch
 * data from an injected manager or service, pass it through one of the two handler VO assemblers
 * to build transport objects, and fill in a caller-supplied PaginationInfo along the way. Writes
 * that go through a user admin scope always follow checkPoint, then setXPath calls, then
 * commitData, with RollBack on failure. The CSV import reads the whole file into three in-memory
 * DataTables first, then bulk-copies them inside one SQL transaction. Several operations create
 * fresh managers directly instead of reusing the injected ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Authorization;
using PrireNor.BL;
using PrireNor.BL.Archiving;
using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Commons.Encrypt;
using PrireNor.Configuration;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BL;
using PrireNor.Defs.DTO;
using PrireNor.Defs.Extensions;
using PrireNor.Defs.Mail;
using PrireNor.Defs.Organization;
using PrireNor.EntityManager;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.Globalization;
using PrireNor.Globalization.TimeZone;
using PrireNor.Log.DA;
using PrireNor.Organization;
using PrireNor.Organization.Traces;
using PrireNor.Organization.UserDelegate;
using PrireNor.PAL;
using PrireNor.UI.Analysis;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz;
using Prirenor.UtilCommon;
using PrireNor.Web.Interfaces.Rest.Licenses;
using PrireNor.Web.Interfaces.Rest.Multilanguage;
using PrireNor.Web.Interfaces.Services;
using PrireNor.Web.Interfaces.User.Model;
using PrireNor.Web.Services.Rest;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Util;
using PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UtilHandler.Util;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.BusinessEntities.Globalization;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DA;
using Prirenor.DataServices;
using Prirenor.Interfaces.AuthLog;
using Prirenor.Metadata;
using Prirenor.Metadata.Authorization;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Entities.UserProperties;
using Prirenor.Metadata.Entities.Values;
using Prirenor.Metadata.Organization;
using Prirenor.Metadata.Settings;
using Prirenor.MD.Services.Forms;
using Prirenor.Settings;
using Prirenor.Trace;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Organization.SCIM.Util;
using PrireNor.Organization.UserSync;
using PrireNor.Organization.Users;
using CUser = PrireNor.Organization.CUser;
using PaginationInfo = PrireNor.Web.Services.Rest.Base.ValueObject.PaginationInfo;
using HandlerVOAssembler = PrireNor.Web.Services.Rest.UserHandler.Util.HandlerVOAssembler;
using HandlerVOAssemblerUtil = PrireNor.Web.Services.Rest.UtilHandler.Util.HandlerVOAssembler;
using IMetadataManager = Prirenor.Metadata.Interfaces.IMetadataManager;
using IUserGroupManager = Prirenor.Organization.IUserGroupManager;
using Prirenor.MD.BusinessEntities.Security;
using Task = System.Threading.Tasks.Task;
using Prirenor.MD.Services.Metadata;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.UI;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using COrganizationVO = PrireNor.Defs.Organization.COrganizationVO;
namespace PrireNor.Web.Services.Rest.UserHandler.Facade
{
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;

    /// <summary>
    /// Registered as the default implementation of IUserHandlerFacade with a transient lifetime
    /// scope. Every dependency is taken through the constructor except the application settings
    /// facade, the two VO assemblers and the sync logger, which the constructor builds itself.
    /// Several static helpers and legacy calls also resolve services through ServiceLocator or
    /// singletons instead of these fields.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class UserHandlerFacade: IUserHandlerFacade
    {
        #region Fields
        private readonly IBLAuthorization _authorizationFacade;
        private readonly IAuthenticationService _authenticationService;
        private readonly IOrganizationManager _organizationManager;
        /// <summary>
        /// Wrapped in Lazy so the factory's CreateUserManager runs only on the first read of the
        /// UserManager property. Methods that call _userManagerFactory.CreateUserManager() directly
        /// get a separate instance each time instead of this shared one.
        /// </summary>
        private readonly Lazy<IUserManager> _userManager;
        private readonly IResourceCatalog _resourceCatalog;
        private readonly IUserManagerFactory _userManagerFactory;
        private readonly IScopeManager _scopeManager;
        private readonly IDataLogFacade _dataLogFacade;
        private readonly IMetadataManager _metadataManager;
        private readonly IUserGroupManager _userGroup;
        private readonly IPgpEncryptDecrypt _encryptDecrypt;
        private readonly IMailService _mailService;
        /// <summary>
        /// Assembler from the UtilHandler namespace, built with the user manager factory; only
        /// GetUserPendingRequests uses it, to shape pending-request rows into page records.
        /// </summary>
        private readonly HandlerVOAssemblerUtil _voAssemblerUtil;
        /// <summary>
        /// Assembler from the UserHandler namespace; almost every read method passes its raw data
        /// through this one to get UserVO lists, ordered DataTables, paged results or JSON arrays.
        /// </summary>
        private readonly HandlerVOAssembler _voAssembler;
        private readonly IBLApplicationSettings _applicationSettingsFacade;
        private readonly IMetadataRelationalFacade _languageServiceFacade;
        private readonly IUserPictureService _userPictureService;
        private readonly ISettingsFactory _settings;
        private readonly IUserDelegationManager _userDelegationManager;
        private readonly IExcelResources _excelResource;
        private readonly IUserSyncLogger _userSyncLogger;
        private readonly IEventLogService _eventLogService;
        private readonly IUserPropertyManager _userPropertyManager;
        private readonly IEncryptionService _encryptionService;

        /// <summary>
        /// Parsed into a Guid wherever it is used. UserManagementOperationsAccess checks role
        /// membership against it, and GetUserAdminRoleName loads the metadata entity with this id.
        /// </summary>
        private const string BAAdmonViewerRole = "3F239728-DEB4-46F9-8963-10CAE7EF648F";
        /// <summary>
        /// Parsed into the Guid key that GetUserAdminRoleName looks up in the Fields of the entity
        /// loaded for BAAdmonViewerRole.
        /// </summary>
        private const string AttribNameRole = "802C6F5D-47A7-4967-9AD4-4F1495C4CC10";

        /// <summary>
        /// Keys of the dictionary returned by BuildDataTables; ImportUsersFileIntoSqlServerAsync
        /// uses them to pick the WFUSER, USERORG and USERAUTH tables, so both methods must keep the
        /// same numbering.
        /// </summary>
        private const int WFUSER = 1;
        private const int USERORG = 2;
        private const int USERAUTH = 3;
        #endregion

        #region Import Usuarios
        /// <summary>
        /// Each entry's key is a two-element array of column name and default value, and the value
        /// is the column type. Because the keys are arrays, the dictionary can only be iterated,
        /// not looked up by name. For WFUSER this list sets only the bulk-copy column mappings,
        /// since the DataTable itself is built from the CSV header. Every listed name must
        /// therefore exist as a column in that table: the first nine must appear in the CSV header,
        /// and the rest are appended by BuildDataTables.
        /// </summary>
        static readonly Dictionary<string[], Type> WfFields = new Dictionary<string[], Type> {
                {new[]{"fullName",""},typeof(string)},
                {new[]{"userName",""},typeof(string)},
                {new[]{"contactEmail",""},typeof(string)},
                {new[]{"domain",""},typeof(string)},
                {new[]{"enabled",""},typeof(string)},
                {new[]{"notifByEmail",""},typeof(string)},
                {new[]{"notifByMessenger",""},typeof(string)},
                {new[]{"notifByCell",""},typeof(string)},
                {new[]{"idUser",""},typeof(string)},
                {new[]{"guidUser",Guid.Empty.ToString()},typeof(Guid)},
                {new[]{"finalEnt","1"},typeof(string)},
                {new[]{"userStartPage","1"},typeof(string)},
                {new[]{"idArea","1"},typeof(string)},
                {new[]{"idLocation","1"},typeof(string)},
                {new[]{"idWorkingTimeSchema","1"},typeof(string)}
        };

        /// <summary>
        /// USERORG schema. BuildDataTables fills idOrg with "1" explicitly, so the default only
        /// matters if a row omits it.
        /// </summary>
        static readonly Dictionary<string[], Type> UserOrgFields = new Dictionary<string[], Type> {
                {new[]{"idOrg","1"},typeof(string)},
                {new[]{"idUser",""},typeof(string)}
        };

        /// <summary>
        /// The DateTime.Now defaults are evaluated once, when the class is first initialized. Every
        /// USERAUTH row imported during the process lifetime therefore shares that same timestamp
        /// for lastLogonDate and lastChangePasswordDate, not the time of the import.
        /// </summary>
        static readonly Dictionary<string[], Type> UserAuthFields = new Dictionary<string[], Type> {
                {new[]{"idUser",""},typeof(string)},
                {new[]{"password",""},typeof(string)},
                {new[]{"secretQuestion",""},typeof(string)},
                {new[]{"secretAnswer",""},typeof(string)},
                {new[]{"locked",false.ToString()},typeof(string)},
                {new[]{"expired",false.ToString()},typeof(string)},
                {new[]{"failedLoginAttempts","0"},typeof(string)},
                {new[]{"lastLogonDate",DateTime.Now.ToString()},typeof(DateTime)},
                {new[]{"lastChangePasswordDate",DateTime.Now.ToString()},typeof(DateTime)}
        };

        /// <summary>
        /// Starts with only the UserOrg and UserAuth schemas. BuildDataTables writes a Wfuser entry
        /// derived from the CSV header into whatever dictionary it receives. The import passes this
        /// static instance, so that entry stays after the first import and is overwritten on each
        /// later one.
        /// </summary>
        static readonly Dictionary<UserBatchTable, Dictionary<string[], Type>> DataTablesFields =
            new Dictionary<UserBatchTable, Dictionary<string[], Type>>
            {
                {UserBatchTable.UserOrg,UserOrgFields},
                {UserBatchTable.UserAuth,UserAuthFields}
            };
        #endregion

        #region Properties
        private IBLAuthorization AuthorizationFacade => _authorizationFacade;
        private IAuthenticationService AuthenticationService => _authenticationService;
        private IOrganizationManager OrganizationManager => _organizationManager;
        /// <summary>
        /// Reading this property triggers the lazy factory call on first use; all later reads in
        /// the same instance return that same manager.
        /// </summary>
        private IUserManager UserManager => _userManager.Value;
        private IBLApplicationSettings ApplicationSettingsFacade => _applicationSettingsFacade;
        #endregion

        #region Constructor
        public UserHandlerFacade(IBLAuthorization authorizationFacade, IAuthenticationService authenticationService, IOrganizationManager organizationManager, IUserManagerFactory userManagerFactory, IScopeManager scopeManager, IDataLogFacade dataLogFacade, IMetadataManager metadataManager, IUserGroupManager userGroup, IPgpEncryptDecrypt encryptDecrypt, IMailService mailService, IResourceCatalog resourceCatalog, IMetadataRelationalFacade languageServiceFacade, IUserPictureService userPictureService, ISettingsFactory settings, IUserDelegationManager userDelegationManager, IExcelResources excelResource, IEventLogService eventLogService, IUserPropertyManager userPropertyManager, IEncryptionService encryptionService)
        {
            // Plain assignments only: no dependency is called here, which is why the user manager
            // is wrapped in a Lazy instead of being created eagerly.
            _authorizationFacade = authorizationFacade;
            _authenticationService = authenticationService;
            _organizationManager = organizationManager;
            _resourceCatalog = resourceCatalog;

            //Inicializa el userManager de manera lazy en la primera petición, esto es para evitar loops infinitos
            _userManager = new Lazy<IUserManager>(() => userManagerFactory.CreateUserManager());

            _userManagerFactory = userManagerFactory;
            _scopeManager = scopeManager;
            _dataLogFacade = dataLogFacade;
            _metadataManager = metadataManager;
            _userGroup = userGroup;
            _encryptDecrypt = encryptDecrypt;
            _mailService = mailService;
            _voAssemblerUtil = new HandlerVOAssemblerUtil(userManagerFactory);
            _voAssembler = new HandlerVOAssembler();
            // Created directly rather than injected, so GetCurrentUser always reads
            // UploadMaxFileSize and AllowSaveCredentials through CBLApplicationSettings.
            // ValidateUploadFileSize instead reads UploadMaxFileSize through the injected settings
            // factory.
            _applicationSettingsFacade = new CBLApplicationSettings();
            _languageServiceFacade = languageServiceFacade;
            _userPictureService = userPictureService;
            _settings = settings;
            _userDelegationManager = userDelegationManager;
            _excelResource = excelResource;

            // Bound to the UserSync trace, so the begin and end entries written by
            // UserSynchronizationAsync land in that trace rather than in the event log.
            _userSyncLogger = new UserSyncLogger(PrireNorTraces.UserSync);

            _eventLogService = eventLogService;
            _userPropertyManager = userPropertyManager;
            _encryptionService = encryptionService;
        }
        #endregion

        #region IUserHandlerFacade Members

        /// <summary>
        /// Gets the User Admin Log info from database
        /// </summary>
        /// <param name="idUser">User's id</param>
        /// <param name="orderType">Ascendig or descending</param>
        /// <param name="orderField">field to sort</param>
        /// <param name="pagInfo">Pagination info</param>
        /// <returns>Log query results</returns>
        public PaginationUsersLog GetUserAdminLog(int idUser, string orderType, string orderField, PaginationInfo pagInfo)
        {
            // Query the database for all logs related to the specified user
            DataTable logs = _dataLogFacade.GetUserAdminLog(idUser);

            // Calculate total number of record in the result query
            pagInfo.TotalRecords = logs.Rows.Count;

            // Extract description data And create a list of columns
            List<UserLogColumns> columns = _voAssembler.UserLogColumns(logs);

            // Localize the logs based on the columns
            DataTable logsWithLocalization = _voAssembler.UserLogs(idUser, logs, columns);

            // Sort result
            DataTable logsOrdered = _voAssembler.OrderDataTable(logsWithLocalization, orderType, orderField);

            // Paginate results
            DataTable logsPagination = _voAssembler.UserLogs(idUser, logsOrdered, pagInfo);

            // Convert datatable toJsonArray and delete the columns that are in the columns array
            JSONArray data = _voAssembler.DataTableToJsonArray(logsPagination, columns);

            // Retrieve Title
            string titleLog = GetLogTitle(idUser);

            // Retrieve Grid title
            string titleGrid = GetGridTitle();

            // TotalRecords is taken from the unfiltered log table before paging, so the client
            // sees the full count. The steps run in a fixed order: localize with the extracted
            // columns, sort the localized table, then cut the page. Sorting after paging would
            // only reorder one page. The same columns list is passed to DataTableToJsonArray to
            // drop those description columns from the output, and it is also returned so the
            // client can rebuild them.
            return new PaginationUsersLog(columns, data, pagInfo, titleLog, titleGrid);
        }

        /// <summary>
        /// Gets the current user settings.
        /// </summary>
        /// <returns>Current user culture settings</returns>
        public UserSettingsVO GetCurrentUserSettings(HttpContext context)
        {
            // Both values come from the request context. The culture drives every number-format
            // field below, and CurrencyDecimalDigits is sent as a string, for example "2".
            var credential = AuthenticationService.GetCurrentCredential(context);
            var culture = AuthenticationService.GetCurrentUICulture(credential, context);

            // Assemble user settings
            return new UserSettingsVO
            {
                Language = culture.Name,
                CurrencySymbol = culture.NumberFormat.CurrencySymbol,
                DecimalSeparator = culture.NumberFormat.NumberDecimalSeparator,
                GroupSeparator = culture.NumberFormat.NumberGroupSeparator,
                DecimalDigits = Convert.ToString(culture.NumberFormat.CurrencyDecimalDigits)
            };
        }

        /// <summary>
        /// Gets the current user information
        /// </summary>
        /// <returns>Current user user information</returns>
        public UserVO GetCurrentUser(HttpContext httpContext)
        {
            // The "as" cast yields null when the current credential is not a CCredential. The
            // overload below then fails inside its try block and returns an empty UserVO instead
            // of throwing.
            var credential = AuthenticationService.GetCurrentCredential(httpContext) as CCredential;

            return GetCurrentUser(credential, httpContext);
        }

        /// <summary>
        /// Gets the current user information
        /// </summary>
        /// <param name="credential">Credential information</param>
        /// <param name="httpContext">Httpcontext</param>
        /// <returns>User information</returns>
        public UserVO GetCurrentUser(CCredential credential, HttpContext httpContext)
        {
            // Starts as an empty VO so that any failure still returns an object. Because fields
            // are filled one by one inside the try, an exception midway returns whatever was set
            // up to that point; for example, Language set but TimeZoneName still empty.
            var userData = new UserVO();
            try {
                var user = GetUser(credential);
                
                // The second argument is always 0 here. When the current user has delegated to
                // anyone, only the first delegate in the returned list is shown, and the assembler
                // receives that user in place of the name lookup used in the else branch.
                var usersDelegated = _userDelegationManager.GetUsersDelegatedByUser(credential.UserId, 0);
                if (usersDelegated.Count > 0)
                {
                    var userDelegatedTo = UserManager.getUser(usersDelegated[0]);
                    
                    userData = _voAssembler.GetCurrentUser(user, userDelegatedTo);
                }
                else
                {
                    // When there is no active delegation the display name comes from the user's
                    // IdDelegate; 0 means no delegate and yields an empty string instead of a
                    // lookup.
                    user.DelegateName = user.IdDelegate != 0 ? UserManager.getUser(user.IdDelegate).FullName : string.Empty;
                    userData = _voAssembler.GetCurrentUser(user);
                }


                // Two different cultures are used: the UI culture gives only the language name,
                // while every number, currency, date and calendar value below comes from the
                // currency culture.
                var culture = AuthenticationService.GetCurrentUICulture(credential, httpContext);
                var culturecurrency = AuthenticationService.GetCurrencyCulture(credential, httpContext);
                userData.Language = culture.Name;
                userData.Symbol = culturecurrency.NumberFormat.CurrencySymbol;
                userData.DecimalSeparator = culturecurrency.NumberFormat.NumberDecimalSeparator;
                userData.GroupSeparator = culturecurrency.NumberFormat.NumberGroupSeparator;
                userData.DecimalDigits = culturecurrency.NumberFormat.CurrencyDecimalDigits.ToString();
                userData.ShortDateFormat = culturecurrency.DateTimeFormat.ShortDatePattern;
                userData.TimeFormat = culturecurrency.DateTimeFormat.ShortTimePattern;
                userData.LongDateFormat = culturecurrency.DateTimeFormat.LongDatePattern;
                userData.TwoDigitYearMax = culturecurrency.Calendar.TwoDigitYearMax;
                // Expressed relative to the current year so the client can apply the
                // two-digit-year window without knowing the server date. If the calendar's
                // TwoDigitYearMax is 30 years past the current year, the delta is 30.
                userData.TwoDigitYearMaxDelta = culturecurrency.Calendar.TwoDigitYearMax - DateTime.Now.Year;
                // The setting is read as a string with "1048576" as the fallback and passed
                // through unparsed. AllowSaveCredentials defaults to "true" and goes through
                // Convert.ToBoolean, so a value other than true or false throws and ends the
                // method early.
                userData.UploadMaxFileSize = ApplicationSettingsFacade.GetAppSetting("UploadMaxFileSize", "1048576");
                userData.AllowSaveCredentials = Convert.ToBoolean(ApplicationSettingsFacade.GetAppSetting("AllowSaveCredentials", "true"));
                // Multi-organization is reported only when the installation is multi-organization
                // and the credential carries more than one organization; a single organization, or
                // a null list, gives false.
                userData.IsMultiOrganization = COrganizationManager.GetInstance().isMultiOrganization() && credential != null && credential.Organizations != null && credential.Organizations.Count > 1;
                userData.StakeholderAssociatedUser = _voAssembler.GetStakeholderAssociatedUser(user.StakeholderAssociated, _resourceCatalog, culture);
                userData.UserPicture = _voAssembler.GetPhotoAsString(user.UserPicture);

                // An empty string is passed as the second constructor argument. When the
                // credential has no usable zone, UserTimeZoneName is null and the server zone name
                // is sent instead.
                var timeZoneManager = new CTimeZoneManager(credential.TimeZoneName, string.Empty);
                userData.TimeZoneName = timeZoneManager.UserTimeZoneName ?? timeZoneManager.ServerTimeZoneName;

                // Issued on every call, so each fetch of the current user also hands the client a
                // fresh XSRF token read from the same context.
                userData.XSRFToken = AuthenticationService.GetXSRFToken(httpContext);
                
            } catch (Exception e) {
                // Log any exceptions in the Event Viewer
                _eventLogService.WriteErrorInEventLog("User data retrieval failure:\t" + e.Message + "\n" + e.StackTrace);
            }

            // Errors are only written to the event log; callers cannot tell a failed load from a
            // successful one except by the missing fields.
            return userData;
        }

        public List<UserVO> GetUsersWithOfflineForms()
        {
            // Only active users are scanned, and the OfflineFoms flag decides inclusion. The VO
            // carries just id, guid, full name, domain and user name.
            var users = UserManager.GetActiveUsers();
            var result = new List<UserVO>();
            foreach (CUser item in users)
            {
                if (item.OfflineFoms)
                {
                    var user = new UserVO(item.Id, item.UserGuid, item.FullName, item.Domain, item.UserName);
                    result.Add(user);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the list of user's pending requests
        /// </summary>
        /// <param name="pagInfo"> Pagination Information</param>
        /// <returns></returns>
        public RequestInformation GetUserPendingRequests(PaginationInfo pagInfo)
        {
            // The whole pending-request table is loaded, and its row count becomes TotalRecords
            // before the assembler cuts the requested page.
            DataTable dt = AuthenticationService.GetUserPendingRequests();

            pagInfo.TotalRecords = dt.Rows.Count;
            return new RequestInformation(_voAssemblerUtil.GetRequestInformation(dt, pagInfo), pagInfo);
        }

        /// <summary>
        /// Gets the list of system's users
        /// </summary>
        /// <param name="sDomain">Domain</param>
        /// <param name="sUserName">User Name</param>
        /// <param name="sUserFullName">User Full Name</param>
        /// <param name="iOrganizationId">Organization Id</param>
        /// <param name="pagInfo">Pagination Information</param>
        /// <param name="orderType">Order Type</param>
        /// <param name="orderField">Order Field</param>
        /// <param name="editingUser">Id user being edited (Adm devices)</param>
        /// <param name="applyEnabledUsersFilter">Flag to use the filter to disable users (Adm devices)</param>
        /// <returns>List of system's users</returns>
        public PaginationUsersVO SearchUsers(string sDomain,
            string sUserName,
            string sUserFullName,
            string iOrganizationId,
            PaginationInfo pagInfo,
            string orderType,
            string orderField,
            int editingUser,
            bool applyEnabledUsersFilter)
        {
            // A new user manager is created for this call instead of the shared lazy one. Sorting
            // and the enabled-users filter happen inside getSortedUsersByUserName, so paging below
            // works on an already ordered list.
            var users = _userManagerFactory.CreateUserManager().getSortedUsersByUserName(sDomain, sUserName, sUserFullName, orderType, orderField, string.Empty, iOrganizationId, applyEnabledUsersFilter);
            // The delegation filter runs before the count so that TotalRecords and the page
            // boundaries reflect the filtered list, not the raw query.
            users = FilterUsersWithDelegation(editingUser, users);

            // Calculate total number of record in the result query
            pagInfo.TotalRecords = users.Count;

            //Paginates result on a list of users
            List<UserVO> result = PaginateSearchUsersResult(pagInfo, users);

            //Update user picture.
            result = GetUserPictureForPaginatedUsersResult(result);

            // Pictures are attached only to the current page, so at most one page's worth of
            // picture lookups is made per request.
            var paginatedResults = new PaginationUsersVO(result, pagInfo);

            // The audit entry lists only the guids of the users on the returned page, not every
            // match of the search.
            RegisterAuditLog(result);

            return paginatedResults;
        }

        private static void RegisterAuditLog(List<UserVO> users)
        {
            // Resolves the authentication service through the legacy service locator because the
            // method is static. When there is no current credential nothing is logged. Otherwise
            // it logs a QueryUsers access event whose payload is a JSON object of the form
            // {"users":[guid,...]}, attributed to the credential's user name and domain.
            var credential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(HttpContext.Current);
            if (credential != null) {
                var auditLog = new ObjectAccessEvent(EventSubType.ObjectAccess.QueryUsers, JsonConvert.SerializeObject(new { users = users.Select(user => user.GuidUser).ToList() }), credential.UserName, credential.Domain);
                ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Trace.Audit.Logs.IAuditLogger>.Service.Log(auditLog);
            }
        }

        /// <summary>
        /// Filters the users with delegation and returns filtered users
        /// </summary>
        /// <param name="editingUser">the user id being edited by admin tool</param>
        /// <param name="allUsers">users to be filtered</param>
        /// <returns>filtered users</returns>
        private ArrayList FilterUsersWithDelegation(int editingUser, ArrayList allUsers)
        {
            // Filtering applies only when an admin is editing a specific user (editingUser greater
            // than 0). It drops that user, every user who delegates to them, and every disabled
            // user, so the result lists only valid new delegates. With editingUser 0 the list is
            // returned unchanged.
            if (editingUser > 0)
            {
                var usersFiltered = new ArrayList();
                var usersWhoDelegate = _userDelegationManager.GetUsersWhoDelegateToUser(editingUser, 0);
                foreach (CUser user in allUsers)
                {
                    if (editingUser != user.Id && !usersWhoDelegate.Contains(user.Id) && user.Enabled)
                        usersFiltered.Add(user);
                }
                allUsers = usersFiltered;
            }

            return allUsers;
        }

        /// <summary>
        /// paginates search users result
        /// </summary>
        /// <param name="pagInfo">pagination info</param>
        /// <param name="allUsers">all users</param>
        /// <returns>paginated result</returns>
        private List<UserVO> PaginateSearchUsersResult(PaginationInfo pagInfo, ArrayList allUsers)
        {
            // The assembler reads the page size and current page from pagInfo; the caller must
            // have set TotalRecords before this call.
            return _voAssembler.GetUserListPag(allUsers, pagInfo);
        }

        /// <summary>
        /// Update user picture of the paginated users result
        /// </summary>
        /// <param name="users">Paginated users result</param>
        /// <returns>Paginated users result.</returns>
        private List<UserVO> GetUserPictureForPaginatedUsersResult(List<UserVO> users)
        {
            // Each VO on the page is modified in place with a 128 by 128 square picture, then
            // collected back into a list. The input list and the returned list hold the same
            // objects.
            users = users.Select(u => { u.UserPicture = _userPictureService.GetUserPicture(u.IdUser, 128, 128, true).Picture; return u; }).ToList();
            return users;
        }

        /// <summary>
        /// Gets the list of system's users
        /// </summary>
        /// <param name="sDomain"> Domain</param>
        /// <param name="sUserName"> User's name</param>
        /// <param name="sUserFullName"> User's full name</param>
        /// <param name="iOrganizationId"> Organization's Id</param>
        /// <param name="pagInfo"> Pagination Information</param>
        /// <param name="orderType"> Order Type</param>
        /// <param name="orderField"> Order Field</param>
        /// <returns></returns>
        public string UsersForAssignation(string sDomain, 
            string sUserName, 
            string sUserFullName,
            string iOrganizationId,
            PaginationInfo pagInfo,
            string orderType,
            string orderField)
        {
            var manager = _userManagerFactory.CreateUserManager();
            // The two calls differ only in the organization argument. A null or empty
            // iOrganizationId is passed as null, and the final two flags are both true here,
            // unlike SearchUsers, which passes its own enabled filter and leaves the trailing
            // argument out.
            var users = string.IsNullOrEmpty(iOrganizationId) ? manager.getSortedUsersByUserName(sDomain, sUserName, sUserFullName, orderType, orderField, string.Empty, null, true, true) :
                manager.getSortedUsersByUserName(sDomain, sUserName, sUserFullName, orderType, orderField, string.Empty, iOrganizationId, true, true);

            pagInfo.TotalRecords = users.Count;
            // Builds the JSON by hand instead of returning a VO. Each record is projected to eight
            // fields, and the paging totals are read from pagInfo after GetUserListPag has used
            // it.
            var result = JsonConvert.SerializeObject(JObject.FromObject(new
            {
                records = from i in _voAssembler.GetUserListPag(users, pagInfo).Cast<UserVO>()
                          select new { i.IdUser, i.GuidUser, i.User, i.UserName, i.Domain, i.Email, i.Enabled, i.EnabledForAssignation },
                pagInfo.TotalRecords,
                pagInfo.TotalPages,
                pagInfo.ActualPage
            }));
            return result;
        }

        /// <summary>
        /// verify if the user has the role to do user administration operations
        /// </summary>
        /// <param name="credential">current user credential</param>
        /// <returns>true if the user has access, false otherwise</returns>
        public bool UserManagementOperationsAccess(ICredential credential)
        {
            // Access is granted when the credential's user is not in the BAAdmonViewerRole role,
            // so holding that role is what removes user-management rights.
            return !GetUser(credential).IsInRole(new Guid(BAAdmonViewerRole));
        }

        /// <summary>
        /// Gets the BAAdmonViewer role display name
        /// </summary>
        /// <returns>role displayname value</returns>
        public string GetUserAdminRoleName()
        {
            // The entity is loaded with LoadType.Entity. Its Fields dictionary is keyed by
            // attribute Guid, and the name attribute is read with AttribNameRole.
            var entity = _metadataManager.GetById<EntityValue>(new Guid(BAAdmonViewerRole), LoadType.Entity);
            var attributeNameGuid = new Guid(AttribNameRole);

            // When the loaded entity has no name attribute the method returns an empty string
            // instead of throwing.
            if (!entity.Fields.ContainsKey(attributeNameGuid))
            {
                return "";
            }

            return entity.Fields[attributeNameGuid].ToString();
        }

        /// <summary>
        /// Deletes users that start with a given prefix, from a given domain.
        /// </summary>
        /// <param name="prefix">Option value of the prefix to use to select the users to delete.</param>
        /// <param name="domain">Option value of the domain from which to delete the users.</param>
        /// <returns>Result of the mass deletion.</returns>
        public PrireNor.Organization.Users.MassUserDeletionResponse MassDeleteUsers(LanguageExt.Option<string> prefix, LanguageExt.Option<string> domain)
        {
            // Both options pass straight through; what an absent prefix or domain means is decided
            // by MassDeleteUsers in the user manager.
            return _userManager.Value.MassDeleteUsers(prefix, domain);
        }

        /// <summary>
        /// Get user picture by id
        /// </summary>
        /// <param name="userIds">collection of idUsers</param>
        /// <param name="width">picture width</param>
        /// <param name="height">picture height</param>
        /// <param name="square">square picture</param>
        /// <param name="returnUnassignedUser">Indicates if we want to include the unassigned user picture</param>
        /// <returns>user picture</returns>
        public List<PictureVO> GetUserPictures(string userIds, int width, int height, bool square, bool returnUnassignedUser)
        {
            // An empty or null id list skips the lookup loop, but the unassigned placeholder can
            // still be returned.
            var users = new List<PictureVO>();
            if (!string.IsNullOrEmpty(userIds))
            {
                // Empty segments are dropped and duplicates removed before lookup. For example,
                // "3,5,3,," becomes 3 and 5, so two pictures are returned in first-seen order. A
                // non-numeric segment makes Convert.ToInt32 throw.
                var userArray = userIds.Split(new[]{','}, StringSplitOptions.RemoveEmptyEntries).Distinct();
                foreach (var user in userArray)
                {
                    users.Add(GetUserPicture(Convert.ToInt32(user), width, height, square));
                }
            }
            // The placeholder is always appended last, after any real users.
            if (returnUnassignedUser)
            {
                users.Add(GetUnassignedUser());
            }
            return users;
        }

        /// <summary>
        /// Get user pictures by id workitem
        /// </summary>
        /// <param name="idWorkitem">Id workitem.</param>
        /// <param name="width">picture width</param>
        /// <param name="height">picture height</param>
        /// <param name="square">square picture</param>
        /// <returns>users pictures</returns>
        public List<PictureVO> GetUserPicturesByWorkItem(long idWorkitem, int width, int height, bool square)
        {
            var users = new List<PictureVO>();
            var itemFacade = new CItemWFBiz();
            var configurationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IConfigurationManager>.Service;
            //Get user pictures from response images
            var assignees = itemFacade.GetWorkItemAssignees(idWorkitem);
            // Assignees are the distinct idUser values across all returned rows.
            var usersFromResponse = assignees.AsEnumerable().Select(assignee => int.Parse(assignee["idUser"].ToString())).Distinct().ToList();
            // The creator is read from the first row only. When the work item has no assignee
            // rows, FirstOrDefault yields 0 and a picture for id 0 is still requested.
            var creator = assignees.AsEnumerable().Select(assignee => int.Parse(assignee["idCreatorUser"].ToString())).ToList().FirstOrDefault();
            var isAssignationTypeEveryone = configurationManager.GetBusinessParams().EnableReadOnlyModeForAssignationTypeEveryone;

            // The creator's picture always comes first in the list, whatever branch runs next.
            users.Add(GetUserPicture(creator, width, height, square));

            // In read-only "everyone" assignation mode with more than one distinct assignee, the
            // individual assignees are replaced by a single unassigned placeholder. Otherwise each
            // assignee other than the creator is added, so the creator never appears twice.
            if (isAssignationTypeEveryone && usersFromResponse.Count > 1)
            {
                users.Add(GetUnassignedUser());
            }
            else
            {
                foreach (var item in usersFromResponse.Distinct())
                {
                    if (item != creator)
                    {
                        users.Add(GetUserPicture(Convert.ToInt32(item), width, height, square));
                    }
                }
            }

            return users;
        }

        /// <summary>
        /// Gets the unassigned user.
        /// </summary>
        /// <returns>The unassigned user.</returns>
        private PictureVO GetUnassignedUser()
        {
            // Built locally rather than loaded: id 0, no bytes, an empty picture, and a localized
            // display name read from the resource catalog.
            var resourceCatalog = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            PictureVO user = new PictureVO();
            string unassignedUserResource = resourceCatalog.GetResource("knowing-case-ownership-current-user");
            user.FullName = unassignedUserResource;
            user.Id = 0;
            user.BytesData = null;
            user.Picture = string.Empty;
            return user;
        }

        /// <summary>
        /// Import xls from excel file into a database
        /// </summary>
        /// <param name="fileName"> file name to be imported</param>
        /// <param name="saveUserAuth">option to save user auth</param>
        /// <param name="db">database to iport</param>
        public async Task ImportUsersFileIntoSqlServerAsync(string fileName, bool saveUserAuth, CConfiguration db)
        {
            // The connection string is read from the passed configuration, not from this
            // instance's services.
            var connectionString = db.ConnectionString;
            Dictionary<int, DataTable> dataTables;

            // The parser splits on commas only. The whole file is consumed into memory before any
            // connection is opened, so a parse error stops the import before anything is written.
            using (var reader = new TextFieldParser(fileName))
            {
                reader.TextFieldType = FieldType.Delimited;
                reader.SetDelimiters(",");

                // BuildDataTables also calls GetMaxIdUser, so ids are assigned from the current
                // maximum at parse time.
                dataTables = BuildDataTables(reader, saveUserAuth, DataTablesFields);
            }

            // open SQLConnection
            using (var connection = new SqlConnection(connectionString))
            {
                // Opened synchronously. All three bulk copies share this connection and the single
                // transaction below.
                connection.Open();

                // open SQLTransaction
                using (var transaction = connection.BeginTransaction())
                {
                    
                    // The tables are inserted in the order WFUSER, USERORG, USERAUTH, so parent
                    // user rows exist before the rows that reference their ids. Any failure in any
                    // step rolls back all three.
                    try
                    {
                        // Insert wfuser entities
                        await InsertDataTableAsync(CreateBulkCopy(connection, transaction, UserBatchTable.Wfuser, WfFields), connection, dataTables[WFUSER]).ConfigureAwait(false);                        
                        //Insert UserOrg Entities
                        await InsertDataTableAsync(CreateBulkCopy(connection, transaction, UserBatchTable.UserOrg, UserOrgFields), connection, dataTables[USERORG]).ConfigureAwait(false);
                        // Insert UserAuth entities
                        if (saveUserAuth)
                        {
                            // The authentication table is written only when saveUserAuth is true.
                            // BuildDataTables fills it under the same flag, so otherwise it stays
                            // empty and is skipped.
                            await InsertDataTableAsync(CreateBulkCopy(connection, transaction, UserBatchTable.UserAuth, UserAuthFields), connection, dataTables[USERAUTH]).ConfigureAwait(false);                        
                        }

                        // commit transaction
                        transaction.Commit();
                    }
                    catch
                    {
                        // roll transaction back
                        transaction.Rollback();
                        // The exception is rethrown after the rollback, so callers still see the
                        // original error.
                        throw;
                    }
                }

                // close connection
                connection.Close();
            }
        }

        /// <summary>
        /// Create xls file to download
        /// </summary>
        /// <param name="users">list of users to export</param>
        /// <returns>a xls file with users</returns>
        public ExcelStream DownloadXlsUsers(List<UserProfileReportVO> users)
        {
            // The workbook bytes are produced entirely by the Excel resource helper and wrapped as
            // the stream content.
            var xlsUsersFile  = _excelResource.CreateExcelUserFile(users);

            return new ExcelStream { Content = xlsUsersFile };
        }

        public async Task<UserSyncResponse> UserSynchronizationAsync(UserSynchronization users, ISCIMUtil scimUtil)
        {
            // Returned as-is when users or users.Data is null, so an empty request yields an empty
            // response with no totals set.
            var response = new UserSyncResponse();

            // A fresh manager from the factory is used for the mass create-or-update, not the
            // lazily shared one.
            IUserManager userManager = _userManagerFactory.CreateUserManager();

            try
            {
                // The whole input is serialized to JSON in the trace, which pairs with the End
                // entry below to bracket one synchronization.
                _userSyncLogger.TraceInfo("->UserSync->UserSynchronizationAsync->Begin->Input->" + users?.ToJson().ToString());
                if (users != null && users.Data != null)
                {
                    List<UserSyncRecord> usersSynchronizationList = new List<UserSyncRecord>();
                    IEnumerable<Definition> requierededDefinitions = users.GetRequeridedAttributesDefinitions();
                    IEnumerable<UserProperty> simpleUserProperties = scimUtil.GetSimpleUserPropertiesFromCatalog();
                    var usersWithErrors = new List<string>();

                    // Each record is checked against the required-attribute definitions. Valid
                    // records get their user properties computed from the simple property catalog
                    // and are queued; invalid ones contribute only their HashPkey to the error
                    // list and are never sent.
                    foreach (Data data in users.Data)
                    {
                        if (data.ValidateRequiredAttributes(requierededDefinitions).IsValid == true)
                        {
                            data.CalculateUserProperties(simpleUserProperties, scimUtil, _userPropertyManager);
                            usersSynchronizationList.Add(data.User);
                        }
                        else
                        {
                            usersWithErrors.Add(data.HashPkey);
                        }
                    }

                    // Only valid records reach the manager. Its response becomes the base that the
                    // missing-attribute errors are added to.
                    response = await userManager.CreateOrUpdateUserSyncMassivelyAsync(usersSynchronizationList, users);

                    // Invalid records are added to the manager's own error count. For example, 2
                    // rejected before the call plus 1 failed inside it gives
                    // NumberOfUsersWithError = 3.
                    if (usersWithErrors.Count > 0)
                    {
                        response.NumberOfUsersWithError += usersWithErrors.Count;
                        response.Errors.Add(UserSyncErrors.MissingRequiredAttribute(usersWithErrors));
                    }

                    // The total counts every submitted record, including those rejected for
                    // missing attributes.
                    response.TotalUsersProcessed = users.Data.Count;
                }
            }
            catch (Exception ex)
            {
                // Failures are turned into a GenericError entry carrying the message, the inner
                // message if present, and the user names of all submitted records, so the method
                // returns a response instead of throwing.
                response.Errors.Add(UserSyncErrors.GenericError("Method: UserSynchronizationAsync - Exception: " + ex.Message + " " + (ex.InnerException != null ? ex.InnerException.Message : ""), users.Data.Select(x => x.User.UserName)));
            }

            // Written after success or failure alike, so every Begin entry has a matching End
            // entry with the final response.
            _userSyncLogger.TraceInfo("->UserSync->UserSynchronizationAsync->End->Response->" + response.ToJson().ToString());

            return response;
        }

        /// <summary>
        /// Get user picture by id
        /// </summary>
        /// <param name="idUser">user id</param>
        /// <param name="width">picture width</param>
        /// <param name="height">picture height</param>
        /// <param name="square">square picture</param>
        /// <returns>user picture</returns>
        private PictureVO GetUserPicture(int idUser, int width, int height, bool square)
        {
            // Thin wrapper used by both picture list methods so all size and square options go
            // through the same service call.
            return _userPictureService.GetUserPicture(idUser, width, height, square);
        }

        #region SCIM
        public IEnumerable<SimpleUserDataVO> GetUsersForOAuth(string userName)
        {
            // Only enabled users matching the user name are returned, already shaped as
            // SimpleUserDataVO.
            return UserManager.GetEnabledUsersByUserNameForAuth(userName);
        }

        public List<UserVO> GetUsers(UserParameters parameters)
        {
            // Every filter comes from the parameters object; the trailing -1 is passed unchanged
            // to GetUsers.
            var users = UserManager.GetUsers(
                parameters.Domain,
                parameters.UserName,
                parameters.UserFullName,
                parameters.UserFiltersInfo.Areas,
                parameters.UserFiltersInfo.Locations,
                parameters.UserFiltersInfo.Roles,
                parameters.UserFiltersInfo.Skills,
                parameters.UserFiltersInfo.Positions, -1);

            return _voAssembler.GetUserList(users);
        }

        public List<UserVO> GetUsersByIds(List<int> ids)
        {
            // All users are loaded and converted first, then filtered in memory by id. Ids with no
            // matching user are ignored, and the order follows the manager's list, not the ids
            // list.
            var users = UserManager.GetUsers();
            var usersVO = _voAssembler.GetUserList(users);

            if (usersVO.Count > 0)
            {
                usersVO = usersVO.Where(x => ids.Contains(x.IdUser)).ToList();
            }

            return usersVO;
        }
        #endregion
        /// <summary>
        /// Gets all users of an organization
        /// </summary>
        /// <returns></returns>
        public List<UserVO> GetAllUsers()
        {
            // Only active users are returned, unlike GetUsersByIds, which starts from every user.
            var users = _userManager.Value.GetActiveUsers();
            return _voAssembler.GetUserList(users);
        }

        public List<KeyValueGuid> GetAllGroups()
        {
            // Every UserGroup in metadata is wrapped in an ArrayList because the assembler takes
            // that type.
            var groups = new ArrayList(_metadataManager.GetAll<UserGroup>());
            return _voAssembler.GetGroups(groups);
        }

        public List<UserVO> GetUsersByGroup(Guid idGroup)
        {
            // Membership comes from the user group manager; the resulting users go through the
            // same assembler as the other user lists.
            var users = new ArrayList(_userGroup.GetUsersByGroupId(idGroup));
            return _voAssembler.GetUserList(users);
        }

        public bool DisableDelegate(int idUser)
        {
            // The user is reloaded so every current field can be passed back unchanged into
            // modifyUser.
            CUser user = UserManager.getUser(idUser);
            // Nothing is changed when the user has not delegated to anyone; the method returns
            // false.
            var usersDelegated = _userDelegationManager.GetUsersDelegatedByUser(user.Id, 0);
            if (usersDelegated.Count > 0)
            {
                try
                {
                    // Rewrites the user with its current values except the delegate-related
                    // arguments: the 0 and the first delegated user id are passed in the positions
                    // shown. A missing area or location is sent as -1, and the final flag is
                    // false.
                    UserManager.modifyUser(user.Id, user.FullName, user.UserName, user.Domain, user.Email, 0, user.Area?.Id ?? -1, user.Location?.Id ?? -1, user.Enabled, user.BossId, user.UserPreferences.ContactEmail, usersDelegated[0], user.EnabledForAssignation, false);

                 
                    
                    return true;
                }
                catch (Exception e)
                {
                    // Any failure from modifyUser is reported only as false; the exception is not
                    // logged.
                    return false;
                }
               
            }
            return false;
        }
        #region Private Functions
        private ArrayList GetUsers(ICredential credential, UserFiltersInfo filterInfo, ArrayList allUsers)
        {
            // Returns users from allUsers whose ids appear in the cases monitor data. When
            // OnlyUserInfo is set the query is limited to the credential's own id; otherwise -1 is
            // passed.
            var cases = new CBLCasesMonitor();
            var idUser = -1;

            if (filterInfo.OnlyUserInfo)
            {
                idUser = credential.UserId;
            }

            var usersAll = cases.GetCasesMonitorData(filterInfo.Areas, filterInfo.Locations, filterInfo.Roles, filterInfo.Skills, filterInfo.Positions, idUser);

            if (usersAll.Rows.Count == 0)
                return new ArrayList();

            var users = new ArrayList();

            // The result follows the row order of the monitor data. Row ids with no matching user
            // are skipped, and a repeated row id adds the same user again.
            foreach (DataRow userRow in usersAll.Rows)
            {
                var userId = Convert.ToInt32(userRow["idUser"]);
                foreach (CUser user in allUsers)
                {
                    if (user.Id == userId)
                    {
                        users.Add(user);
                        break;
                    }
                }
            }

            return users;
        }

        public ArrayList GetDomains()
        {
            // Returned directly from the user manager as an untyped list.
            return UserManager.getAvailableDomains();
        }

        /// <summary>
        /// Gets the enum entries for a certain Enum type
        /// </summary>
        /// <param name="enumType">Type of Enum</param>
        /// <param name="enumName">Resource key used to name the enum entry</param>
        /// <returns>List of enum entries</returns>
        public List<KeyValueVO> GetEnumTypes(Type enumType, string enumName)
        {
            // Builds one entry per enum member, keyed by the member's numeric value and labelled
            // by the resource named enumName plus the member name. For example, prefix "Act_" and
            // member "Open" read resource "Act_Open".
            List<KeyValueVO> entries = new List<KeyValueVO>();

            // Extract enum names
            Array names = Enum.GetNames(enumType);
            for (int index = 0; index < names.Length; index++)
            {
                // The value is cast to int, so this works only for enums whose underlying type is
                // int; another underlying type makes the unboxing cast throw.
                int actionID = (int)Enum.Parse(enumType, names.GetValue(index).ToString());
                string localizedValue = CResourceManager.RM.GetString(enumName + names.GetValue(index));

                entries.Add(new KeyValueVO(actionID, localizedValue));
            }

            return entries;
        }

        public AuthLogResult SearchInAuthLog(AuthLogParameters authParams, PaginationInfo pagInfo)
        {
            // Establish a max result for the search
            pagInfo.TotalRecords = int.MaxValue;
            // TotalRecords is set to int.MaxValue because the real total is not computed. The
            // request carries only page size and current page, and that same request object, not
            // pagInfo, is returned as PagInfo.
            var paginationRequest = new Prirenor.Interfaces.AuthLog.PaginationInfo
            {
                PageSize = pagInfo.PageSize,
                CurrentPage = pagInfo.ActualPage
            };

            // Event names in the query result are localized before returning; the paging in the
            // request object is not changed here.
            var queryResult = AuthenticationService.GetAuthLogQueryResult(authParams, paginationRequest);
            var localizedEvents = _voAssembler.LocalizeAuthLogEventNames(queryResult);

            return new AuthLogResult()
            {
                AuthInfoLog = localizedEvents,
                PagInfo = paginationRequest
            };
        }

        public bool SetDefaultAssignationUserToProcess(int idWfClass, int idUser)
        {
            try
            {
                // The organization is the current one from the organization manager singleton. Any
                // exception, including one from that lookup, is reported only as false.
                AuthorizationFacade.setDefaultAssignationUserToProcess(idWfClass, idUser, COrganizationManager.GetInstance().getOrganizationEx().Id);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool AssignationUser(int idWfClass, int idUser)
        {
            try
            {
                // Same call as SetDefaultAssignationUserToProcess with identical arguments, kept
                // as a separate public entry point.
                AuthorizationFacade.setDefaultAssignationUserToProcess(idWfClass, idUser, COrganizationManager.GetInstance().getOrganizationEx().Id);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool AssignationUser(int idWfClass, Guid? guidUser)
        {
            try
            {
                // Guid-based overload; a null guidUser is passed through to the authorization
                // facade unchanged.
                AuthorizationFacade.setDefaultAssignationUserToProcess(idWfClass, guidUser, COrganizationManager.GetInstance().getOrganizationEx().Id);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public UserVO GetDefaultAssignationUserToProcess(int idWfClass)
        {
            // Ids below 1 mean no default assignee is configured for this workflow class in the
            // current organization, and null is returned.
            var id = AuthorizationFacade.getDefaultAssignationUserToAllProcess(idWfClass, COrganizationManager.GetInstance().getOrganizationEx().Id);

            if(id < 1)
                return null;

            var userFound = GetUser(id);

            return _voAssembler.GetCurrentUser(userFound);
        }

        public UserVO AssignationUser(int process)
        {
            // Never returns null: when no default exists, a placeholder with id -1, an empty Guid
            // and empty strings is returned instead.
            return GetDefaultAssignationUserToProcess(process) ?? new UserVO(-1, Guid.Empty, string.Empty, string.Empty, string.Empty);
        }

        public List<DefaultWFClassUser> GetDefaultAssignationUserToAllProcess()
        {
            var list = new List<DefaultWFClassUser>();
            // One row per workflow class with a default user; an empty table returns an empty list
            // before the process data context is touched.
            var table = AuthorizationFacade.getDefaultAssignationUserToAllProcess();

            if (table.Rows.Count == 0)
                return list;

            var process = DataContext.GetCustomDataContext().Processes;

            foreach (DataRow row in table.Rows)
            {
                // Each row triggers a user load and a workflow class summary lookup, so the cost
                // grows with the number of configured processes.
                var user = GetUser(Convert.ToInt32(row["idUser"]));
                var u = _voAssembler.GetCurrentUser(user);
                WorkflowClassSummary wf = process.GetWorkflowClassSummary(Convert.ToInt32(row["idWfClass"]));
                DefaultWFClassUser def = new DefaultWFClassUser(u, wf);
                list.Add(def);
            }
            return list;
        }

        /// <summary>
        /// Gets the user authentication info
        /// </summary>
        /// <param name="idUser">User's Id</param>
        /// <returns>Authentication information</returns>
        public CAuthenticationInfo GetUserAuthenticationInfo(int idUser)
        {

            // Loaded straight from the authentication service with no user lookup; the Tuple
            // overload below adds the CUser.
            return AuthenticationService.LoadAuthenticationInfo(idUser);
        }

        public Tuple<CUser, CAuthenticationInfo> GetUserAuthenticationInfo_(int idUser)
        {
            // Returns the user and the authentication info together so callers make one call
            // instead of two.
            CUser userData = GetUser(idUser);

            CAuthenticationInfo authInfo = AuthenticationService.LoadAuthenticationInfo(idUser);

            return new Tuple<CUser, CAuthenticationInfo>(userData, authInfo);
        }


        /// <summary>
        /// Updates the authentication info
        /// </summary>
        /// <param name="idUser">User's Id</param>
        /// <param name="authInfo">Authentication information to be saved</param>
        /// <returns>Authentication information</returns>
        public bool UpdateAuthenticationInfo(int idUser, AuthenticationInfoParameters authInfo)
        {

            // Update user's enabled state
            EnabledUser(idUser, authInfo.Enabled);

            // Retrieve authentication info
            CAuthenticationInfo currentAuthInfo = AuthenticationService.LoadAuthenticationInfo(idUser);

            // Set authentication's values
            if (authInfo.Password != null && authInfo.Password.Length > 0)
            {
                // By the time this runs, the enabled flag has already been written through a
                // separate manager before the authentication info is loaded. If persisting later
                // fails, the method returns false but the enabled change is not reverted. A null
                // or empty password keeps the stored one.
                currentAuthInfo.Password = authInfo.Password;
            }
            // Expired and Locked are always overwritten from the request. The failed-attempt
            // counter is reset to 0 on every save, so an admin update unlocks the attempt count
            // even when Locked is sent true.
            currentAuthInfo.Expired = authInfo.Expired;
            currentAuthInfo.Locked = authInfo.Locked;
            currentAuthInfo.FailedLoginAttempts = 0;

            try
            {
                // Update authentications info
                AuthenticationService.PersistAuthenticationInfo(currentAuthInfo);

                // Check if there's any registered pending forgot password request for this user
                // If there's any pending forgot password request, it gets completed
                AuthenticationService.ProcessUserPendingRequest(currentAuthInfo);
                // The global cache entry under region "ET" and key "1" is removed after every
                // successful persist.
                CCacheManager.GlobalCache.Remove("ET", "1");

                // A new CUserManager is created here instead of using the lazy one. Its user
                // lookup drives the cache clearing; when the user is not found, the per-user cache
                // clearing and the bypass-login update are skipped.
                IUserManager userManager = new CUserManager();
                var user = userManager.getUser(idUser);
                if (user != null)
                {
                    userManager.CleanAllUserCache(user.Domain, user.UserName, idUser.ToString(), -1, user.UserGuid);
                    CBLConfiguration configuration = new CBLConfiguration();
                    // Runs only after the per-user caches are cleared, and only when the user
                    // exists.
                    configuration.UpdateByPassLogin();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool UpAuthenticationInfo(int idUser, AuthenticationInfoParameters authInfo)
        {
            // Alias that delegates entirely to UpdateAuthenticationInfo.
            return UpdateAuthenticationInfo(idUser, authInfo);
        }

        /// <summary>
        /// Generates the email subject and body, using business logic, with parameters received and user
        /// </summary>
        /// <param name="idUser">User's Id</param>
        /// <returns>EmailTO, Subject, Body</returns>
        public EmailAuthenticationData GenerateDataToSendPassword(int idUser)
        {
            // Get User's information
            CUser user = new CUserManager().getUser(idUser);


            // The result is not used later in this method; the options and the user alone drive
            // the email content.
            CAuthenticationInfo currentAuthInfo = AuthenticationService.LoadAuthenticationInfo(idUser);

            // Get options to set users'password
            PrirenorOptions authOption = null;
            // With multiple authentication types, the options for the user's domain are tried
            // first, falling back to the general options. A null user passes a null domain to the
            // lookup.
            if (AuthenticationService.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                if (!AuthenticationService.TryGetAuthenticationOptionsForMultipleAuthentication<PrirenorOptions>(user?.Domain, out authOption))
                    authOption = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
            }
            else
            {
                authOption = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
            }

            // Prefers the contact email from the user preferences. It falls back to the account
            // email only when preferences or the contact email are null; an empty contact email is
            // kept.
            string sEmailTo = user.UserPreferences?.ContactEmail ?? user.Email;

            // Get the raw notification
            string sSubjectRaw = authOption.SentPasswordNotificationSubject;
            // An empty configured subject or body is replaced by the localized default template,
            // formatted with an empty string for its placeholder.
            if (string.IsNullOrEmpty(authOption.SentPasswordNotificationSubject))
                sSubjectRaw = string.Format(CResourceManager.RM.GetString("AUTHOPTIONS_DefaultValue_SentPasswordNotificationSubject"), string.Empty);

            string sBodyRaw = authOption.SentPasswordNotificationBody;
            if (string.IsNullOrEmpty(authOption.SentPasswordNotificationBody))
                sBodyRaw = string.Format(CResourceManager.RM.GetString("AUTHOPTIONS_DefaultValue_SentPasswordNotificationBody"), string.Empty);

            // Replace tokens
            string sSubject = ReplaceTokens(sSubjectRaw, user);
            // The user tokens are replaced in the body, but a <password> token is left in place.
            // SendUserEmail substitutes it later with the decrypted secret.
            string sBody = ReplaceTokens(sBodyRaw, user);

            // CRLF is replaced before bare LF so each Windows line break becomes one marker
            // instead of leaving a stray carriage return. Each break becomes the literal
            // characters backslash, backslash, n, and tabs become single spaces.
            sBody = sBody.Replace("\r\n", @"\\n")
                                         .Replace("\t", " ")
                                         .Replace("\n", @"\\n");

            var emailData = new EmailAuthenticationData(sSubject, sBody, sEmailTo);

            return emailData;
        }

        /// <summary>
        /// Gets the available profiles type allowed to perform an assignation
        /// </summary>
        /// <returns>List of profiles type</returns>
        public List<KeyValueVO> GetProfileTypes()
        {
            // The order of this list is the order the client shows. Each entry pairs the enum's
            // numeric value with its localized CProfile_ label.
            List<KeyValueVO> profilesType = new List<KeyValueVO>();
            profilesType.Add(new KeyValueVO((int)AuthorizationObjectType.Position, CResourceManager.RM.GetString("CProfile_Position")));
            profilesType.Add(new KeyValueVO((int)AuthorizationObjectType.Role, CResourceManager.RM.GetString("CProfile_Role")));
            profilesType.Add(new KeyValueVO((int)AuthorizationObjectType.Skill, CResourceManager.RM.GetString("CProfile_Skill")));
            profilesType.Add(new KeyValueVO((int)AuthorizationObjectType.UserGroup, CResourceManager.RM.GetString("CProfile_UserGroup")));
            profilesType.Add(new KeyValueVO((int)AuthorizationObjectType.Organization, CResourceManager.RM.GetString("CProfile_Organization")));

            return profilesType;
        }

        /// <summary>
        /// Removes a user from the given type of profile
        /// </summary>
        /// <param name="profileType">Profile type</param>
        /// <param name="idCurrentUser"> User being edited in the admonitor</param>
        /// <param name="idUser">User Id</param>
        /// <param name="idProfile">Profile Id</param>
        /// <returns>True if the operation succeeded</returns>
        public bool RemoveUserFromProfile(AuthorizationObjectType profileType, int idCurrentUser, int idUser, string idProfile)
        {
            try
            {
                // A malformed profile id throws here and is reported as false before anything is
                // removed.
                var guidProfile = new Guid(idProfile);
                switch (profileType)
                {
                    case AuthorizationObjectType.Position:
                        UserManager.RemovePosition(idUser, guidProfile);
                        break;
                    case AuthorizationObjectType.Role:
                        UserManager.RemoveRole(idUser, guidProfile);
                        break;
                    case AuthorizationObjectType.Skill:
                        UserManager.RemoveSkill(idUser, guidProfile);
                        break;
                    case AuthorizationObjectType.UserGroup:
                        UserManager.RemoveUserGroup(idUser, guidProfile);
                        break;
                    case AuthorizationObjectType.Organization:
                        UserManager.RemoveOrganization(idUser, guidProfile);
                        break;
                }
                // The log runs for any profile type that reaches this point, including types with
                // no matching case, where nothing was removed. Failures in logging also turn the
                // result into false even though the removal already happened.
                LogUserProfileChange(profileType, idCurrentUser, idUser, LogUserProfileChangeAction.Delete, guidProfile);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds a user to the given profile type
        /// </summary>
        /// <param name="profileType">Profile type</param>
        /// <param name="idCurrentUser"> User being edited in the admonitor</param>
        /// <param name="idUser">User Id</param>
        /// <param name="idProfile">Profile Id</param>
        /// <returns>True if the operation succeeded</returns>
        public bool AddUserToProfile(AuthorizationObjectType profileType, int idCurrentUser, int idUser, Guid idProfile)
        {
            try
            {
                // Mirrors RemoveUserFromProfile but receives the profile as a Guid, so no parsing
                // is needed. A profile type with no case adds nothing yet is still logged.
                switch (profileType)
                {
                    case AuthorizationObjectType.Position:
                        UserManager.AddPosition(idUser, idProfile);
                        break;
                    case AuthorizationObjectType.Role:
                        UserManager.AddRole(idUser, idProfile);
                        break;
                    case AuthorizationObjectType.Skill:
                        UserManager.AddSkill(idUser, idProfile);
                        break;
                    case AuthorizationObjectType.Organization:
                        UserManager.AddOrganization(idUser, idProfile);
                        break;
                    case AuthorizationObjectType.UserGroup:
                        UserManager.AddUserGroup(idUser, idProfile);
                        break;
                }
                LogUserProfileChange(profileType, idCurrentUser, idUser, LogUserProfileChangeAction.Add, idProfile);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes an event log entry regarding the action executed for a user
        /// </summary>
        /// <param name="profileType">Edited type of profile</param>
        /// <param name="idCurrentUser">Current user being edited in the admonitor</param>
        /// <param name="idUser">User Id</param>
        /// <param name="changeType">Type of change: add/delete</param>
        /// <param name="guidProfile">Profile id</param>
        private void LogUserProfileChange(AuthorizationObjectType profileType, int idCurrentUser, int idUser, LogUserProfileChangeAction changeType, Guid guidProfile)
        {
            // Writes one fact-log row: the fact id for the profile type, the numeric profile id
            // resolved from the Guid, the edited user as the actor argument, Add or Delete, and
            // the target user. UserGroup has no mapping in either helper, so its rows carry -1 for
            // both ids.
            new CLoggerDA().addToFactLog(
                GetFactId(profileType),
                GetProfileId(profileType, guidProfile),
                idCurrentUser,
                (int)changeType == (int)LogUserProfileChangeAction.Add ? FactLogType.Add : FactLogType.Delete,
                idUser
            );
        }

        /// <summary>
        /// Fixed numeric mapping used as the fact id in the fact log; any other profile type, such
        /// as UserGroup, gets -1.
        /// </summary>
        private int GetFactId(AuthorizationObjectType profileType)
        {
            switch (profileType)
            {
                case AuthorizationObjectType.Role:
                    return 1;
                case AuthorizationObjectType.Skill:
                    return 2;
                case AuthorizationObjectType.Position:
                    return 3;
                case AuthorizationObjectType.Organization:
                    return 4;
                default:
                    return -1;
            }
        }

        private int GetProfileId(AuthorizationObjectType profileType, Guid guidProfile)
        {
            // Loads the full profile list for the type on every call, then scans it linearly for
            // the Guid. The info list argument is discarded here.
            ArrayList profiles = GetProfiles(profileType, new ArrayList());

            switch (profileType)
            {
                case AuthorizationObjectType.Role:
                    foreach (CRole item in profiles)
                    {
                        var guid = item.GuidRole;
                        if (guid.Equals(guidProfile)) {
                            return item.Id;
                        }
                    }
                    break;
                case AuthorizationObjectType.Skill:
                    foreach (CSkill item in profiles)
                    {
                        var guid = item.GuidSkill;
                        if (guid.Equals(guidProfile))
                        {
                            return item.Id;
                        }
                    }
                    break;
                case AuthorizationObjectType.Position:
                    foreach (CPosition item in profiles)
                    {
                        // Positions store their Guid as a string, so it is parsed before
                        // comparison; a malformed value throws.
                        var guid = Guid.Parse(item.SGuid);
                        if (guid.Equals(guidProfile))
                        {
                            return item.Id;
                        }
                    }
                    break;
                case AuthorizationObjectType.Organization:
                    foreach (COrganization item in profiles)
                    {
                        var guid = item.OrganitaionGuid;
                        if (guid.Equals(guidProfile))
                        {
                            return item.Id;
                        }
                    }
                    break;
            }

            return -1;
        }

        /// <summary>
        /// Linear search over all roles by Guid, returning -1 when none matches. GetSkillId and
        /// GetPositionId follow the same pattern.
        /// </summary>
        private int GetRoleId(Guid guid)
        {
            foreach (CRole role in UserManager.getRoles())
            {
                if (role.GuidRole.Equals(guid))
                {
                    return role.Id;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same search as GetRoleId over skills, comparing GuidSkill.
        /// </summary>
        private int GetSkillId(Guid guid)
        {
            foreach (CSkill skill in UserManager.getSkills())
            {
                if (skill.GuidSkill.Equals(guid))
                {
                    return skill.Id;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same search over positions; the position's string Guid is parsed on each comparison.
        /// </summary>
        private int GetPositionId(Guid guid)
        {
            foreach (CPosition position in UserManager.getPositions())
            {
                if (Guid.Parse(position.SGuid).Equals(guid))
                {
                    return position.Id;
                }
            }
            return -1;
        }

        /// <summary>
        /// Resolves an organization Guid by walking every position, loading the organization entity
        /// for that position's organization id and comparing GuidEnt. Organizations without
        /// positions are never found and give -1, and an organization shared by several positions
        /// is loaded once per position until a match.
        /// </summary>
        private int GetOrganizationId(Guid guid)
        {
            CEntity organization = null;
            foreach (CPosition position in UserManager.getPositions())
            {
                int idOrg = UserManager.getOrganizationForPosition(position.Id);
                organization = CEntityManager.GetEntity(4, idOrg);
                if (organization.GuidEnt.Equals(guid))
                {
                    return idOrg;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets all the users belonging to a profile
        /// </summary>
        /// <param name="profileType">Profile type</param>
        /// <param name="idProfile">Profile id</param>
        /// <returns>List of users</returns>
        public List<UserVO> GetUsersByProfile(string profileType, Guid idProfile)
        {

            // Enum.Parse is case sensitive here and throws on an unknown name, for example "role"
            // instead of "Role".
            var authProfileType = (AuthorizationObjectType)Enum.Parse(typeof(AuthorizationObjectType), profileType);
            return GetUsersByProfile(authProfileType, idProfile);
        }

        public List<UserVO> GetUsersByProfile(AuthorizationObjectType profileType, Guid idProfile)
        {
            List<UserVO> users = new List<UserVO>();
            
            switch (profileType)
            {
                case AuthorizationObjectType.Position:
                    users = GetUserVo(UserManager.GetUsersByPosition(idProfile));
                    break;
                case AuthorizationObjectType.Role:
                    users = GetUserVo(UserManager.GetUsersByRole(idProfile));
                    break;
                case AuthorizationObjectType.Skill:
                    users = GetUserVo(UserManager.GetUsersBySkill(idProfile));
                    break;
                case AuthorizationObjectType.Organization:
                    users = GetUserVo(UserManager.GetUsersByOrganization(idProfile));
                    break;
                case AuthorizationObjectType.UserGroup:
                    // For user groups, members added by a condition are passed as a second list so
                    // the assembler can build them with a false flag instead of the default.
                    users = GetUserVo(UserManager.GetUsersByUserGroup(idProfile), UserManager.GetUsersByUserGroupIncludedByCondition(idProfile));
                    break;
            }
            return users;
        }

        private List<UserVO> GetUserVo(ArrayList arrUsers)
        {
            // Each user goes through the email-including assembler with its default options, and
            // order is kept.
            List<UserVO> users = new List<UserVO>();
            foreach (CUser user in arrUsers)
            {
                users.Add(_voAssembler.GetCurrentUserWithEmail(user));
            }
            return users;
        }

        /// <summary>
        /// Gets a list of organizations displaying information from an entity property
        /// </summary>
        /// <param name="profileName">Entity's property</param>
        /// <returns>Information from a list of organizations </returns>
        public List<KeyValueVO> GetOrganizationData(string profileName)
        {
            // Assumes the property table's first column holds an integer id and the second a
            // display value; a non-numeric id makes Convert.ToInt32 throw.
            List<KeyValueVO> organizationList = new List<KeyValueVO>();
            var dtOrg = new CCasesMonitor().GetPropertyDataTable(profileName);

            foreach (DataRow dr in dtOrg.Rows)
            {
                organizationList.Add(new KeyValueVO(Convert.ToInt32(dr[0]), dr[1].ToString()));
            }

            return organizationList;
        }

        /// <summary>
        /// Gets a profile from a list filtered by specified criteria
        /// </summary>
        /// <param name="profileType">Profile type</param>
        /// <param name="profileName">Profile name</param>
        /// <param name="orgId">Organization id</param>
        /// <returns>Filtered list of profiles</returns>
        public List<KeyValueGuid> GetProfiles(AuthorizationObjectType profileType, string profileName, string orgId)
        {
            // Normalized once, with null treated as empty. An empty name then matches every
            // profile, because IndexOf of an empty string returns 0.
            profileName = profileName?.ToLower()?.Trim() ?? string.Empty;

            var listProfiles = new List<KeyValueGuid>();

            ArrayList arrInfo = new ArrayList();
            // GetProfiles fills arrInfo with the column and table names for the type, which
            // filtering and localization then rely on, so arrInfo must be passed to both calls
            // below.
            ArrayList arrResult = GetProfiles(profileType, arrInfo);


            // Filtering runs before the empty check, so localization and ordering are skipped
            // entirely when nothing survives.
            DataTable dt = FilterProfiles(profileType, arrResult, profileName, arrInfo, orgId);
            if (dt.Rows.Count > 0)
            {
                dt = LocalizeDataTable(profileType, dt, arrInfo);
                // Tables with more than two columns are ordered by their third column, with an
                // empty order type. The name filter runs again on the localized Name so a search
                // matches the translated text, not only the stored one.
                listProfiles = (dt.Columns.Count > 2 ? _voAssembler.OrderDataTable(dt, string.Empty, dt.Columns[2].ColumnName) : dt)
                    .AsEnumerable()
                    .Where(dr => ContainsStringWithIgnoreCase(Convert.ToString(dr["Name"]), profileName))
                    .Select(dr => new KeyValueGuid(dr["Id"].ToString(), Convert.ToString(dr["Name"]))).ToList();
            }
            return listProfiles;
        }

        public PrireNor.Defs.Authentication.AuthenticationResponse AuthenticateUser(string domain, string username, string password, string loginOption, HttpContext httpContext)
        {
            // The request values are copied into a fresh credential object; validation and session
            // setup happen inside UserAuthenticate.
            var credential = new CredentialsFromUser();
            credential.Domain = domain;
            credential.UserName = username;
            credential.Password = password;
            credential.LoginOption = loginOption;
            return AuthenticationService.UserAuthenticate(credential, httpContext);
        }

        public LogOutResponse LogOut(HttpContext httpContext, string sourceLogout, string userIdentity)
        {
            // The source and identity strings pass straight through to the authentication
            // service's logout.
            var response = AuthenticationService.LogOut(httpContext, sourceLogout, userIdentity);

            return response;
        }
       

        public ArrayList GetPositions()
        {
            // Returns every position from the shared user manager, with no organization filter.
            return UserManager.getPositions();
        }
        /// <summary>
        /// Save user picture.
        /// </summary>
        /// <param name="userPicture">User picture.</param>
        public void SaveUserPicture(PictureVO userPicture)
        {
            // The scope is per target user. The checkpoint taken next is what RollBack returns to
            // when validation or commit fails.
            var userScope = _scopeManager.GetUserAdminScope(userPicture.Id);

            // Checkpoint the data scope for the current user
            userScope.checkPoint();

            try
            {
                // Decoding, type detection and both validations all happen before any scope write,
                // so an invalid image leaves the scope untouched apart from the rollback.
                var arrayImage = DecodeImage(userPicture.Picture);
                var typeImage = GetImageType(arrayImage);

                ValidateImageType(typeImage);
                ValidateUploadFileSize(arrayImage);

                // The stored file name is the user's full name plus the detected type's enum name;
                // for a PNG and full name "Ann" it becomes "Ann.PNG". The bytes are converted to a
                // signed byte array before being stored.
                userScope.setXPath("userPicture.fileName", userPicture.FullName + "." + typeImage);
                userScope.setXPath("userPicture.data", Prirenor.UtilCommon.UtilCommons.ArrayConvertToSByte(arrayImage));

                userScope.commitData();
            }
            catch (Exception ex)
            {
                // Every failure, including size or format errors, rolls the scope back and is
                // rethrown with the same message and the original as inner exception.
                userScope.RollBack();
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Updates the user's special settings
        /// </summary>
        /// <param name="user">User info</param>
        public void UpdateSettings(UserVO user)
        {
            // Only non-empty or set fields are written, so a partial VO updates only what it
            // carries and leaves the rest unchanged.
            var userScope = _scopeManager.GetUserAdminScope(user.IdUser);

            // Checkpoint the data scope for the current user
            userScope.checkPoint();
            // The cache key is DOMAIN\USERNAME in upper case; domain "dom" and user "ann" give
            // "DOM\ANN". It is used for both the culture entries and the credential entry removed
            // in finally.
            var key = string.Concat(user.Domain, @"\", user.UserName).ToUpper();

            try
            {
                // Set the new full name for the user if it was supplied
                if (user.UserFullName != null && user.UserFullName != "")
                {
                    userScope.setXPath("FullName", user.UserFullName);
                }

                if (user.Email != null && user.Email != "")
                {
                    // Validation happens before the write and throws on a bad address, which sends
                    // control to the rollback.
                    ValidateEmail(user.Email);
                    userScope.setXPath("ContactEmail", user.Email);
                }

                if (user.IdDelegateUser > 0)
                {
                    userScope.setXPath("IdDelegate", user.IdDelegateUser);
                }

                if (user.Language != null && user.Language != "")
                {
                    // Get the language by its name
                    var language = _languageServiceFacade.GetLanguageByName(user.Language);
                    // The language name is resolved to its id, and the id is stored, not the name.
                    userScope.setXPath("Language", language.Id);
                }

                if (user.UserStartPage != null && user.UserStartPage != "")
                {
                    userScope.setXPath("UserStartPage", user.UserStartPage);
                }

                if (user.NotifyByEmail.HasValue)
                {
                    userScope.setXPath("NotifByEmail", user.NotifyByEmail);
                }

                // isValidToEnableDelegate throws unless IdDelegateUser is greater than 0, so a
                // delegate toggle without a delegate aborts the whole update, including fields
                // already set in the scope.
                if (user.DelegateEnabled.HasValue && isValidToEnableDelegate(user))
                {
                    userScope.setXPath("DelegateEnabled", user.DelegateEnabled);
                }

                // Update the user's settings
                userScope.commitData();

                // Caches are cleared only after a successful commit, so readers do not reload
                // stale values from before the change.
                CleanUserCache(user);

                if (!string.IsNullOrEmpty(user.Language))
                {
                    // The new language is cached as both the UI and the currency culture under the
                    // user key. Later GetCurrentUser calls then use it for language and formats
                    // alike; an invalid culture name throws and rolls back.
                    var culture = CultureInfo.CreateSpecificCulture(user.Language);
                    CCacheManager.GlobalCache.Add("UAUTHCurrentUICulture", key, culture);
                    CCacheManager.GlobalCache.Add("UAUTHCurrencyCulture", key, culture);
                }
            }
            catch (Exception ex)
            {
                // Rollback the user scope
                userScope.RollBack();
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                // Runs on success and failure, so the next request always reloads the user's
                // credential.
                CCacheManager.GlobalCache.Remove("UAUTHUserCredential", key);
            }
        }
        private static void CleanUserCache(UserVO user)
        {
            // Clears every cache entry for the user by domain, name, id and guid, through a new
            // manager instance.
            IUserManager manager = new CUserManager();
            manager.CleanAllUserCache(user.Domain, user.UserName, user.IdUser.ToString(), user.GuidUser);
        }
        #endregion

        #region Import Users Helpers
        protected async Task InsertDataTableAsync(SqlBulkCopy sqlBulkCopy, SqlConnection sqlConnection, DataTable dataTable)
        {
            // 120-second timeout and 10000-row batches apply to every table of the import.
            sqlBulkCopy.BulkCopyTimeout = 120;
            sqlBulkCopy.BatchSize = 10000;
            // After the write the rows are cleared so the same DataTable can be refilled without
            // resending earlier rows.
            await  sqlBulkCopy.WriteToServerAsync(dataTable).ConfigureAwait(false);
            
            //limpia la tabla para volver a usarla            
            dataTable.Rows.Clear();
        }
        private bool isValidToEnableDelegate(UserVO user)
        {
            // Returns true only when a delegate id is set; otherwise it throws, and the calling
            // update is rolled back.
            if (user.IdDelegateUser > 0)  
                return true;
            //Throw the exception here because trying to return an error information in the response does not work.
            throw new Exception("A delegate user is required");
        }

        /// <summary>
        /// Gets the password image (base 64 -> array[byte])
        /// </summary>
        /// <param name="picture">image in base 64 string format</param>
        /// <returns>picture in bytes format</returns>
        private byte[] DecodeImage(string picture)
        {
            // Null and empty input are rejected with their own message before decoding is
            // attempted.
            if (picture == null || picture.Equals(""))
            {
                throw new Exception("A base64 input string is required");
            }

            //Convert base 64 string image to bytes data to save it as byte array
            try
            {
                // Invalid base64 is wrapped with a format message, keeping the original as inner
                // exception.
                return Convert.FromBase64String(picture);
            }
            catch (Exception ex)
            {
                throw new Exception("Input string must have base64 format", ex);
            }
        }

        /// <summary>
        /// Gets the type image (byte[] -> jpg|gif|png)
        /// </summary>
        /// <param name="file">fill image</param>
        /// <returns>image type</returns>
        private UtilCommons.ImageType GetImageType(byte[] file)
        {
            // Detection is done by UtilCommons from the decoded bytes, not from any name or
            // extension sent by the client.
            return UtilCommons.GetImageType(file);
        }

        /// <summary>
        /// Validates the type of the image
        /// </summary>
        /// <param name="type">type image</param>
        /// <exception cref="Exception">if type is not valid</exception>
        private void ValidateImageType(UtilCommons.ImageType type)
        {
            // Only GIF, JPEG and PNG pass; every other detected type throws.
            switch (type)
            {
                case UtilCommons.ImageType.GIF:
                case UtilCommons.ImageType.JPEG:
                case UtilCommons.ImageType.PNG:
                    break;
                default:
                    throw new Exception("Image format not supported, it must be jpg/gif/png");
            }
        }

        /// <summary>
        /// Validates the type of the upload file size
        /// </summary>
        /// <param name="buff">bytes array of file</param>
        /// <exception cref="Exception">if file size is too big</exception>
        private void ValidateUploadFileSize(byte[] buff)
        {
            // With a setting, the configured limit applies only when it is at most 10485760. A
            // larger setting falls through to the fixed cap below. For example, a setting of
            // 500000 rejects a 600000-byte image with that limit in the message, while a setting
            // of 20000000 still rejects anything over 10485760. A non-numeric setting makes
            // Convert.ToInt32 throw.
            string maxSizeSetting = _settings.GetSetting("UploadMaxFileSize");
            if (maxSizeSetting != null)
            {
                var maxSize = Convert.ToInt32(maxSizeSetting);
                if (maxSize <= 10485760 && buff.Length > maxSize)
                {
                    string message = string.Format("File size exceeds the limit of {0} bytes", maxSizeSetting);
                    throw new Exception(CResources.GetResourceString("CScopesXMLHelper_fileNameTooBig", message));
                }

                if (buff.Length > 10485760)
                {
                    string message = string.Format("File size exceeds the limit of {0} bytes", 10485760);
                    throw new Exception(CResources.GetResourceString("CScopesXMLHelper_fileNameTooBig", message));
                }
            }
            else
            {
                // Without a setting, only the fixed cap of 10485760 bytes applies.
                if (buff.Length > 10485760)
                {
                    var message = string.Format("File size exceeds the limit of {0} bytes", 10485760);
                    throw new Exception(CResources.GetResourceString("CScopesXMLHelper_fileNameTooBig", message));
                }
            }
        }
        /// <summary>
        /// Validates email value
        /// </summary>
        /// <param name="email">email value</param>
        /// <exception cref="Exception">if email value is not valid</exception>
        private void ValidateEmail(string email)
        {
            // Throws so that UpdateSettings rolls back its scope instead of storing a malformed
            // address.
            if (!IsValidEmail(email))
            {
                throw new Exception("Email must be in a valid format");
            }
        }

        /// <summary>
        /// Check if email value is a valid format
        /// </summary>
        /// <param name="email">Email value</param>
        /// <returns></returns>
        private bool IsValidEmail(string email)
        {
            //regular expresion emails validation is not supported
            try
            {
                // The MailAddress constructor throws on unparseable input, which is caught below
                // as invalid.
                var mailAddress = new MailAddress(email);

                return mailAddress.Address == email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Create a bulk copy for table
        /// </summary>
        /// <param name="sqlConnection">SQL connection</param>
        /// <param name="transaction">SQL transaction</param>
        /// <param name="destinationTable">Table to import</param>
        /// <param name="fields">Fields of the table to add into the bulk copy</param>
        /// <returns>bulk copy object</returns>
        private SqlBulkCopy CreateBulkCopy(SqlConnection sqlConnection, SqlTransaction transaction, UserBatchTable destinationTable, Dictionary<string[], Type> fields)
        {
            // The table name comes from the enum name in upper case with a dbo prefix; UserOrg
            // becomes dbo.USERORG. The copy joins the import transaction so the rollback covers
            // it.
            var sqlBulkCopy = new SqlBulkCopy(sqlConnection, SqlBulkCopyOptions.Default, transaction)
            {
                DestinationTableName = "dbo." + destinationTable.ToString().ToUpper()
            };

            foreach (var field in fields)
            {
                // Source and destination columns are mapped by the same name, so every name in the
                // field list must exist in the DataTable being copied.
                sqlBulkCopy.ColumnMappings.Add(field.Key[0], field.Key[0]);
            }
            return sqlBulkCopy;
        }

        /// <summary>
        /// Creates Datatable schema
        /// </summary>
        /// <param name="table">Table name</param>
        /// <param name="fields">fields to adapt the schema</param>
        /// <returns>datatable with schema</returns>
        private DataTable CreateDataTableSchema(UserBatchTable table, Dictionary<string[], Type> fields)
        {
            // Table name matches the enum name in upper case, the same name used for the bulk-copy
            // destination.
            var dataTable = new DataTable(table.ToString().ToUpper());

            foreach (KeyValuePair<string[], Type> field in fields)
            {
                if (field.Value == null)
                {
                    // A null type gives a string column, which is how the CSV header columns are
                    // added, since their types are unknown.
                    dataTable.Columns.Add(field.Key[0]);
                }
                else
                {
                    dataTable.Columns.Add(field.Key[0], field.Value);
                }
                // Each column's default is the second array element. Rows added with fewer values
                // than columns take these defaults for the trailing columns.
                dataTable.Columns[field.Key[0]].DefaultValue = field.Key[1];
            }

            return dataTable;
        }
        /// <summary>
        /// Build dataTables with CSV users
        /// </summary>
        /// <param name="parser">parser for CSV file</param>
        /// <param name="saveUserAuth">flat to ave user auth</param>
        /// <param name="dataTablesFields">Structure of user tables</param>
        /// <returns>Dictionaty relation id and DataTable</returns>
        private Dictionary<int, DataTable> BuildDataTables(TextFieldParser parser, bool saveUserAuth, Dictionary<UserBatchTable, Dictionary<string[], Type>> dataTablesFields)
        {
            // Stays null until the header row is read, because the WFUSER schema comes from the
            // CSV header.
            DataTable users = null;

            // Create Derived tables
            var userOrg = CreateDataTableSchema(UserBatchTable.UserOrg, dataTablesFields[UserBatchTable.UserOrg]);
            // Created even when saveUserAuth is false, so the returned dictionary always has all
            // three keys.
            var userAuthentication = CreateDataTableSchema(UserBatchTable.UserAuth, dataTablesFields[UserBatchTable.UserAuth]);

            bool isHeader = true;
            // Read once before parsing. Each data row then takes the next id in sequence: a
            // current maximum of 120 gives the first imported user 121 and the second 122.
            int maxIdUser = GetMaxIdUser();

            while (!parser.EndOfData)
            {
                string[] fields = parser.ReadFields();

                if (fields == null || fields.Any())
                {
                    // The first row read is treated as the header and defines the WFUSER columns;
                    // every later row is a user record.
                    if (isHeader)
                    {
                        // Create users schema
                        var usersFields = new Dictionary<string[], Type>();
                        // Header names become string columns with empty defaults, in file order,
                        // so each data row's values line up by position.
                        foreach (var field in fields)
                        {
                            usersFields.Add(new[]{field, ""}, null);
                        }
                        // These generated columns follow the header columns. Only idUser and
                        // guidUser get explicit values per row; the rest take their defaults, for
                        // example idArea "1".
                        usersFields.Add(new[] { "idUser", "" }, typeof(string));
                        usersFields.Add(new[] { "guidUser", Guid.Empty.ToString() }, typeof(Guid));
                        usersFields.Add(new[] { "finalEnt", "1" }, typeof(string));
                        usersFields.Add(new[] { "userStartPage", "1" }, typeof(string));
                        usersFields.Add(new[] { "idArea", "1" }, typeof(string));
                        usersFields.Add(new[] { "idLocation", "1" }, typeof(string));
                        usersFields.Add(new[] { "idWorkingTimeSchema", "1" }, typeof(string));

                        //save Schema for Users Table
                        dataTablesFields[UserBatchTable.Wfuser] = usersFields;
                        // The table is built from the schema just stored under Wfuser, so the
                        // table and dictionary entry always describe the same columns.
                        users = CreateDataTableSchema(UserBatchTable.Wfuser, dataTablesFields[UserBatchTable.Wfuser]);
                                                
                        isHeader = false;

                    }
                    else
                    {
                        //Get new id for the user
                        maxIdUser++;

                        //Add user fields
                        var userFields = fields.ToList();
                        // The id and a new Guid are appended after the CSV values, so they fill
                        // the first two generated columns; the rest of the row takes column
                        // defaults.
                        userFields.Add(maxIdUser.ToString());
                        userFields.Add(Guid.NewGuid().ToString());

                        //add records in WFUSER, USERORG, USERAUTH                        
                        users.Rows.Add(userFields.ToArray());
                        // Every imported user is linked to organization "1", with the same id used
                        // in WFUSER.
                        userOrg.Rows.Add(new object[] { "1", maxIdUser.ToString() });

                        if (saveUserAuth)
                        {
                            // Reads the password column from the row just added, so the CSV header
                            // must contain a column named password when saveUserAuth is true.
                            var password = users.Rows[users.Rows.Count - 1]["password"].ToString();
                            // Values are positional: idUser, password encrypted with CRYPT_2,
                            // secret question as an encrypted empty string with CRYPT_4, and
                            // secret answer as an encrypted empty string with CRYPT_2. Locked,
                            // expired, attempt count and dates take their schema defaults.
                            userAuthentication.Rows.Add(
                                maxIdUser.ToString(),                                
                                _encryptionService.EncryptData(password, ECryptType.CRYPT_2_PRIRENOR),
                                _encryptionService.EncryptData(string.Empty, ECryptType.CRYPT_4_PRIRENOR),
                                _encryptionService.EncryptData(string.Empty, ECryptType.CRYPT_2_PRIRENOR));
                        }
                    }
                }
            }

            // Keyed by the WFUSER, USERORG and USERAUTH constants that
            // ImportUsersFileIntoSqlServerAsync reads back.
            return new Dictionary<int, DataTable>
                {
                    {WFUSER, users},
                    {USERORG, userOrg},
                    {USERAUTH, userAuthentication}
                };
        }

        private int GetMaxIdUser()
        {
            try
            {
                using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {
                    // Any failure of the scalar query, including a missing table, is rethrown as
                    // an ApplicationException that keeps the original as inner exception.
                    return (int)dataProvider.RunQueryScalar(" SELECT MAX(idUser) FROM WFUSER");
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("WFUSER not exists in database, please upgrade", ex);
            }
        }

        /// <summary>
        /// The numeric values are compared with LogUserProfileChangeAction.Add when choosing the
        /// fact log type, so anything other than Add is logged as a delete.
        /// </summary>
        private enum LogUserProfileChangeAction
        {
            Add = 0,
            Delete = 1,
        }
       
        /// <summary>
        /// Member names double as table names once upper-cased: WFUSER, USERORG and USERAUTH.
        /// </summary>
        private enum UserBatchTable
        {
            Wfuser,
            UserOrg,
            UserAuth,
        }
        #endregion
        #region Other
        private List<UserVO> GetUserVo(ArrayList arrUsers, ArrayList arrUsersByCondition)
        {
            List<UserVO> users = new List<UserVO>();
            foreach (CUser user in arrUsers)
            {
                // Users also found in the by-condition list are built with a false flag instead of
                // the default. Membership is tested with ArrayList.Contains, which relies on the
                // CUser instances comparing equal.
                if (arrUsersByCondition.Contains(user))
                {
                    users.Add(_voAssembler.GetCurrentUserWithEmail(user, false));
                }
                else
                {
                    users.Add(_voAssembler.GetCurrentUserWithEmail(user));
                }
            }
            return users;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the CUser associated to its idUserData
        /// </summary>
        /// <returns>User</returns>
        private PrireNor.BL.User.CUser GetUser(ICredential credential)
        {
            // A null credential returns null, so callers that dereference the result, such as the
            // role check, need a credential.
            if (credential == null)
            {
                return null;
            }

            var userBiz = new CUserWFBiz();
            string strDomain = credential.Domain;

            // An empty credential domain falls back to the "domain" entry of the credential's user
            // properties.
            strDomain = strDomain.Length == 0 ? credential.UserProperties["domain"].ToString() : strDomain;

            // Loads by domain and user name into a business user object; the loaded object is
            // returned whether or not a match was found.
            userBiz.LoadUser(strDomain, credential.UserName);

            return userBiz;
        }

        /// <summary>
        /// Gets the CUser associated to its idUserData
        /// </summary>
        /// <returns>User</returns>
        private CUser GetUser(int idUser)
        {
            // Uses the shared lazy user manager, unlike several other methods that create a new
            // manager.
            return UserManager.getUser(idUser);
        }

        /// <summary>
        /// Enabled/disabled a user
        /// </summary>
        /// <param name="idUser">User's Id</param>
        /// <param name="enabled">Enablde/disabled flag. True means enabled</param>
        private void EnabledUser(int idUser, bool enabled)
        {
            // A new manager instance is used for the enable or disable call, independent of the
            // shared one.
            CUserManager manager = new CUserManager();

            // Enabled/Disable the selected user
            if (enabled)
            {
                manager.enableUser(idUser);
            }
            else
            {
                manager.disableUser(idUser);
            }
        }

        /// <summary>
        /// Replaces the special strings allowed in a custom notification
        /// </summary>
        /// <param name="sString">String with special string supported</param>
        /// <param name="oUser">User object with its values</param>
        /// <returns>String with the replaced special strings supported</returns>
        private String ReplaceTokens(String sString, CUser oUser)
        {
            // Replace username
            sString = Regex.Replace(sString, "<username>", oUser.UserName, RegexOptions.IgnoreCase);

            // Replace domain
            sString = Regex.Replace(sString, "<domain>", oUser.Domain, RegexOptions.IgnoreCase);

            // Replace username with domain
            sString = Regex.Replace(sString, "<usernameAndDomain>", oUser.Domain.Length > 0 ? oUser.Domain + "\\" + oUser.UserName : oUser.UserName, RegexOptions.IgnoreCase);

            // Replace full name
            sString = Regex.Replace(sString, "<fullName>", oUser.FullName, RegexOptions.IgnoreCase);
            // Both "<fullName>" and "<full Name>" are accepted. Every pattern is case-insensitive,
            // and each token is replaced wherever it occurs. With domain "dom" and user "ann",
            // <usernameAndDomain> becomes dom\ann; with an empty domain it becomes just ann.
            sString = Regex.Replace(sString, "<full Name>", oUser.FullName, RegexOptions.IgnoreCase);

            // Replace date
            sString = Regex.Replace(sString, "<date>", DateTime.Now.ToShortDateString(), RegexOptions.IgnoreCase);

            // Replace time
            sString = Regex.Replace(sString, "<time>", DateTime.Now.ToShortTimeString(), RegexOptions.IgnoreCase);

            // Date and time use the server's current culture and clock at the moment of
            // replacement.
            return sString;
        }

        /// <summary>
        /// Localizes data table
        /// </summary>
        /// <param name="profileType">Profile Type</param>
        /// <param name="dt">Data Table</param>
        /// <param name="alInfo">List of metadata</param>
        /// <returns>DataTable</returns>
        private DataTable LocalizeDataTable(AuthorizationObjectType profileType, DataTable dt, ArrayList alInfo)
        {
            // Organization tables are returned unchanged; every other profile type is localized
            // against the catalog named in alInfo.
            if (profileType != AuthorizationObjectType.Organization)
            {
                var profilesAdmin = new CProfilesAdminSearch();
                dt = profilesAdmin.LocalizeDataTableCatalog(dt, alInfo);
            }

            return dt;
        }

        /// <summary>
        /// Filters the profiles based on the arguments
        /// </summary>
        /// <param name="profileType">Profile Type</param>
        /// <param name="arrResult">Profile's list</param>
        /// <param name="profileName">Profile's name</param>
        /// <param name="alInfo">List of metadata</param>
        /// <param name="orgId">Organization Id</param>
        /// <returns>A Filtered DataTable</returns>
        private DataTable FilterProfiles(AuthorizationObjectType profileType, ArrayList arrResult, string profileName, ArrayList alInfo, string orgId)
        {
            // The list is narrowed by organization or name first; the permission filter then turns
            // the result into the DataTable shape that localization and ordering expect.
            var profilesSearch = new CProfilesAdminSearch();
            var arrayLists = FilterProfiles(profileType, arrResult, profileName, orgId);

            return profilesSearch.FilterProfilesForPermissionsUser(arrayLists, profileType, alInfo);
        }

        private ArrayList FilterProfiles(AuthorizationObjectType profileType, ArrayList arrResult, string profileName, string orgId)
        {
            // Only positions and organizations are filtered here. Other types are copied whole and
            // matched by name later in GetProfiles.
            ArrayList result = new ArrayList();

            if (profileType == AuthorizationObjectType.Organization || profileType == AuthorizationObjectType.Position)
            {
                for (int index = 0; index < arrResult.Count; index++)
                {
                    switch (profileType)
                    {
                        case AuthorizationObjectType.Position:
                            // Positions are kept only when their organization id, as a string,
                            // equals orgId. An empty orgId means organization "1", so positions of
                            // other organizations are hidden unless an id is given.
                            if (orgId == "")  // positions filtered by org 1 if not specified
                                orgId = "1";
                            if (!UserManager.getOrganizationForPosition(((CPosition)arrResult[index]).Id).ToString().Equals(orgId))
                                continue;
                            result.Add(arrResult[index]);
                            break;
                        case AuthorizationObjectType.Organization:
                            // Organizations are matched by display name at this stage, because
                            // their table is not localized later.
                            if (ContainsStringWithIgnoreCase(((COrganizationVO)arrResult[index]).DisplayName, profileName))
                            {
                                result.Add(arrResult[index]);
                            }
                            break;
                    }
                }
            }
            else
            {
                // Copied into a new list, so later steps never change the list returned by the
                // manager.
                result = new ArrayList(arrResult);
            }

            return result;
        }

        /// <summary>
        /// Checks if a string contains another string regardless of case
        /// 
        /// Documentation: https://learn.microsoft.com/en-us/dotnet/api/system.string.indexof?view=net-7.0#system-string-indexof(system-string-system-stringcomparison)
        /// 
        /// </summary>
        /// <param name="displayName">string to search what is inside</param>
        /// <param name="profileName">string that must be contained in variable above</param>
        /// <returns></returns>
        private bool ContainsStringWithIgnoreCase(string displayName, string profileName)
        {
            // A null displayName makes the comparison null, which is not greater than or equal to
            // 0, so it returns false. An empty profileName returns true for any non-null name.
            return displayName?.IndexOf(profileName, StringComparison.OrdinalIgnoreCase) >= 0 ;
        }

        /// <summary>
        /// Gets profile based on the type of a list of profile types
        /// </summary>
        /// <param name="profileType">Profile type</param>
        /// <param name="alInfo">List of profile types</param>
        /// <returns>List of profiles </returns>
        private ArrayList GetProfiles(AuthorizationObjectType profileType, ArrayList alInfo)
        {
            // Along with the profile list, fills alInfo with the id column, display-name column,
            // table name and Guid column for the type. Organizations add a different set of three
            // names instead. An unknown type returns null and adds nothing.
            ArrayList arrResult = null;

            switch (profileType)
            {
                case AuthorizationObjectType.Position:
                    arrResult = UserManager.getPositions();
                    alInfo.Add("idPosition");
                    alInfo.Add("posDisplayName");
                    alInfo.Add("ORGPOSITION");
                    alInfo.Add("guidPosition");
                    break;

                case AuthorizationObjectType.Role:
                    arrResult = UserManager.getRoles();
                    alInfo.Add("idRole");
                    alInfo.Add("roleDisplayName");
                    alInfo.Add("ROLE");
                    alInfo.Add("guidRole");
                    break;

                case AuthorizationObjectType.Skill:
                    arrResult = UserManager.getSkills();
                    alInfo.Add("idSkill");
                    alInfo.Add("skillDisplayName");
                    alInfo.Add("SKILL");
                    alInfo.Add("guidSkill");
                    break;

                case AuthorizationObjectType.UserGroup:
                    // Only user groups tagged non-ad hoc, or with no ad hoc tag, are offered as
                    // profiles.
                    arrResult = new ArrayList(_metadataManager.GetByTag<UserGroup>("isAdhoc = 'false' or isAdhoc is null"));
                    alInfo.Add("idUserGroup");
                    alInfo.Add("userGroupDisplayName");
                    alInfo.Add("BAUserGroup");
                    alInfo.Add("guidUserGroup");
                    break;

                case AuthorizationObjectType.Organization:
                    // Organization rows come from the organization manager as COrganizationVO
                    // objects, which FilterProfiles casts when matching names.
                    arrResult = OrganizationManager.getOrganizations();
                    alInfo.Add("IdOrg");
                    alInfo.Add("Name");
                    alInfo.Add("orgDisplayName");
                    break;

            }
            return arrResult;
        }

        public string GetLogTitle(int idUser)
        {
            var user = CEntityManager.GetEntity("WFUSER", idUser);

            // The localized title is a format string filled with the user's fullName attribute
            // read from the WFUSER entity.
            return string.Format(CResourceManager.RM.GetString("UserAdminLogTitle"), user.Attributes["fullName"].Value.ToString());
        }

        public string GetGridTitle()
        {
            // Plain resource lookup with no formatting.
            return CResourceManager.RM.GetString("UserAdminLogGridTitle");
        }

        #endregion


        public bool SendUserEmail(EmailAuthenticationData emailData, string userSecret)
        {
            try
            {
                // The secret is decrypted twice in sequence: first with AES, then with the
                // encryption service. The result replaces every <password> token that
                // GenerateDataToSendPassword left in the body. Any failure in decryption or
                // sending returns false without detail.
                userSecret = _encryptDecrypt.DecryptAes(userSecret);
                StringBuilder sb = new StringBuilder(emailData.Body);
                sb.Replace("<password>", _encryptionService.DecryptData(userSecret));
                emailData.Body = sb.ToString();
                _mailService.SendEmailBasic(emailData.EMailTo, emailData.Subject, emailData.Body);
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion

    }
}
