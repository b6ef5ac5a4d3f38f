/*
 * Reads and writes WFUSER users and their links to roles, positions, skills, organizations and
 * user groups, mostly by opening one IDataProvider per call and disposing it when the call ends.
 * Link operations that take a GUID resolve it to an integer id through a private lookup, check
 * membership with a COUNT query, and insert only when no link exists. User groups are the
 * exception: they are keyed by GUID directly. The user-sync path loads UserSyncRecord lists into
 * in-memory DataTables and bulk copies them with SqlBulkCopy into WFUSER, USERORG or uniquely
 * named TMP_ tables; those temp tables are then joined or merged with WFUSER and dropped in a
 * finally block. Search queries build provider-specific SQL, and on Oracle they change session
 * sort or compare settings and restore them afterwards.
 */
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.DA;
using PrireNor.Organization;
using PrireNor.Organization.Exceptions;
using PrireNor.Organization.UserSync;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Organization;
using Prirenor.Settings;
using Prirenor.UtilCommon;

using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;
using System.Threading;
using System.Threading.Tasks;
using PrireNor.Web.Interfaces;
using PrireNor.Organization.SCIM.Schema;
using Prirenor.Util.Rest;
using Prirenor.Util.Rest.QueryFilter;

namespace PrireNor.Organization.DA
{
    /// <summary>
    /// Provides data access for the User Manager.
    /// </summary>
    public class CUserManagerDA
    {
        /// <summary>
        /// Cached length of the WFUSER domain attribute. The value 0 means it has not been read
        /// from the entity definition yet.
        /// </summary>
        private int _DOMAIN_LENGTH = 0;

        /// <summary>
        /// Instance-level lock held while the key generator is called in
        /// CreateUsersForSyncMassively. Calls made on the same instance therefore reserve their id
        /// blocks one after another.
        /// </summary>
        private readonly object keyGeneratorLock = new object();

        public int DOMAIN_LENGTH
        {
            get
            {
                if (_DOMAIN_LENGTH == 0)
                {
                    _DOMAIN_LENGTH = CEntityManager.GetEntity("WFUSER").GetAttribLength("domain");
                }
                return _DOMAIN_LENGTH;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public CUserManagerDA()
        {
        }

        /// <summary>
        /// Updates user information
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="sFullName"></param>
        /// <param name="sUserName"></param>
        /// <param name="sDomain"></param>
        /// <param name="sEmail"></param>
        /// <param name="iPositionId"></param>
        /// <param name="iAreaId"></param>
        /// <param name="iLocationId"></param>
        /// <param name="bIsEnabled"></param>
        /// <param name="iBossId"></param>
        /// <param name="sContactEmail"></param>
        /// <param name="iDelegateId"></param>
        /// <param name="bIsEnabledForAssignation"></param>
        /// <param name="bDelegateEnabled"></param>
        public void modifyUser(int iUserId, string sFullName, string sUserName, string sDomain, string sEmail,
            int iPositionId, int iAreaId, int iLocationId, bool bIsEnabled, int iBossId, string sContactEmail,
            int iDelegateId, bool bIsEnabledForAssignation, bool bDelegateEnabled)
        {
            // Writes every column listed below for one WFUSER row, matched by idUser, in a single
            // UPDATE. The provider stays null until it is created, so the finally block only
            // disposes a provider that exists.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // All values are bound as parameters. An idUser that matches no row updates
                // nothing.
                StringBuilder sbQuery = new StringBuilder(" UPDATE WFUSER SET " +
                                                 " fullName = @fullName, " +
                                                 " userName = @userName, " +
                                                 " domain = @domain, " +
                                                 " idArea = @idArea, " +
                                                 " idLocation = @idLocation, " +
                                                 " enabled = @enabled, " +
                                                 " idBossUser = @idBossUser, " +
                                                 " enabledForAssignation = " + "@enabledForAssignation" + "," +
                                                 " contactEmail = @contactEmail, " +
                                                 " idDelegate = @idDelegate, " +
                                                 " DelegateEnabled = @DelegateEnabled " +
                                                 " WHERE idUser = @idUser");

                dataProvider.AddParameter("@fullName", EDataType.VarChar, 400, sFullName);
                // userName is bound as Text with size 4001, the same type and size getUser and
                // getUsersByUserName use for this column.
                dataProvider.AddParameter("@userName", EDataType.Text, 4001, sUserName);
                dataProvider.AddParameter("@domain", EDataType.VarChar, 400, sDomain);
                // An area id of 0 or less is stored as NULL, so it clears the user's area. For
                // example, iAreaId 0 writes NULL and iAreaId 12 writes 12.
                dataProvider.AddParameter("@idArea", EDataType.Int, 4, iAreaId > 0 ? (object)iAreaId : DBNull.Value);
                // Location uses the same rule. This AddParameter overload gives no type or size,
                // so the provider takes them from the boxed value.
                dataProvider.AddParameter("@idLocation", iLocationId > 0 ? (object)iLocationId : DBNull.Value);
                dataProvider.AddParameter("@enabled", EDataType.Boolean, 0, bIsEnabled);
                // The boss id is written exactly as given, with no mapping to NULL, unlike area,
                // location and delegate.
                dataProvider.AddParameter("@idBossUser", EDataType.Int, 4, iBossId);
                dataProvider.AddParameter("@enabledForAssignation", EDataType.Boolean, 0, bIsEnabledForAssignation);
                dataProvider.AddParameter("@contactEmail", EDataType.Text, 60, sContactEmail);
                // A delegate id of 0 clears the delegate by writing NULL. Any other value is
                // written as is, including negative ones.
                dataProvider.AddParameter("@idDelegate", EDataType.Int, 0, iDelegateId == 0 ? DBNull.Value : (object)iDelegateId);
                dataProvider.AddParameter("@DelegateEnabled", EDataType.Boolean, 0, bDelegateEnabled);
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);

                // RunQuery executes the statement with the parameters bound above on this same
                // provider.
                dataProvider.RunQuery(sbQuery.ToString());
            }
            finally
            {
                // Disposal happens even when the UPDATE throws. The null check covers a failure
                // inside createDataProvider, before the variable was assigned.
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Sets only the notifByMessenger flag of one user. The using block disposes the provider
        /// whether or not the query succeeds.
        /// </summary>
        public void UpdateNotifByMessenger(int iUserId, bool value)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                string strSql = "UPDATE WFUSER SET notifByMessenger = @notifByMessenger WHERE idUser = @idUser";
                dataProvider.AddParameter("@notifByMessenger", EDataType.Boolean, 0, value);
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dataProvider.RunQuery(strSql);
            }
        }

        /// <summary>
        /// Enable or disable User
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="bEnable"></param>
        public void enableDisableUser(int iUserId, bool bEnable)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Changes only WFUSER.enabled for one user. modifyUser writes the same flag
                // together with all the other columns.
                StringBuilder sbQuery = new StringBuilder(" UPDATE WFUSER SET ");
                sbQuery.Append(" enabled = @enabled");
                sbQuery.Append(" WHERE idUser = @idUser");

                dataProvider.AddParameter("@enabled", EDataType.Boolean, 0, bEnable);
                // idUser is bound as Int with size 0, the same form used by the other writers for
                // this key.
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);

                dataProvider.RunQuery(sbQuery.ToString());
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Adds a new Role
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="roleGuid"></param>
        public void AddRole(int userId, Guid roleGuid)
        {
            IDataProvider dataProvider = null;

            // The role GUID is resolved before the try block, so an error during the lookup
            // propagates with no provider left to dispose.
            int roleTId = GetRoleId(roleGuid);

            try
            {
                // The pair is inserted only when IsInRole finds no existing link, so repeated
                // calls with the same user and role add one USERROLE row at most.
                if (!IsInRole(userId, roleTId))
                {
                    // The provider is created only on the insert branch, which is why the finally
                    // block tests it for null.
                    dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                    StringBuilder sbQuery = new StringBuilder("INSERT INTO USERROLE (idUser, idRole) ");
                    sbQuery.Append(" VALUES (@idUser, @idRole)");

                    dataProvider.AddParameter("@idUser", EDataType.Int, 0, userId);
                    // roleTId comes from GetRoleId. An unknown GUID that produces a null scalar is
                    // turned into 0 there, and that 0 is what gets inserted.
                    dataProvider.AddParameter("@idRole", EDataType.Int, 0, roleTId);

                    dataProvider.RunQuery(sbQuery.ToString());
                }
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// This method return a idRole by the Guid
        /// </summary>
        /// <param name="roleGuid"></param>
        /// <returns></returns>
        private int GetRoleId(Guid roleGuid)
        {
            // Looks up the integer idRole for a role GUID with one scalar query. AddRole,
            // RemoveRole and GetUsersByRole call it before they touch USERROLE.
            IDataProvider dataProvider = null;
            int idRole = 0;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT idRole FROM ROLE ");
                sbQuery.Append(" WHERE guidRole = @guidRole");

                dataProvider.AddParameter("@guidRole", EDataType.Guid, 0, roleGuid);

                // When the scalar comes back null, Convert.ToInt32 yields 0, so callers continue
                // with role id 0.
                idRole = Convert.ToInt32(dataProvider.RunQueryScalar(sbQuery.ToString()));
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
            return idRole;
        }

        /// <summary>
        /// Removes a Role
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="roleGuid"></param>
        public void RemoveRole(int userId, Guid roleGuid)
        {
            IDataProvider dataProvider = null;

            // The GUID is resolved through GetRoleId, which uses a separate provider, before this
            // provider opens.
            int roleId = GetRoleId(roleGuid);

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Deletes only the link for this user and the resolved role id. Other roles of the
                // user stay in place, and an absent link affects no rows.
                StringBuilder sbQuery = new StringBuilder(" DELETE USERROLE ");
                sbQuery.Append(" WHERE idUser = @idUser");
                sbQuery.Append(" AND idRole = @idRole");

                dataProvider.AddParameter("@idUser", EDataType.Int, 0, userId);
                dataProvider.AddParameter("@idRole", EDataType.Int, 0, roleId);

                dataProvider.RunQuery(sbQuery.ToString());
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Checks if a user is in a Position
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="positionGuid"></param>
        /// <returns></returns>
        public bool IsInPosition(int iUserId, int positionId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Counts the USERPOSITION rows for the user and position pair. Any count above 0
                // means membership, so duplicate rows still give true.
                StringBuilder sbQuery = new StringBuilder(" SELECT COUNT(*) ");
                sbQuery.Append(" FROM USERPOSITION ");
                sbQuery.Append(" WHERE idUser = @idUser");
                sbQuery.Append(" AND  idPosition = @idPosition");

                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dataProvider.AddParameter("@idPosition", EDataType.Int, 0, positionId);

                // The scalar count is converted to int before the comparison. The finally block
                // still disposes the provider after the return value is computed.
                return Convert.ToInt32(dataProvider.RunQueryScalar(sbQuery.ToString())) > 0;
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Adds a new Position
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="positionGuid"></param>
        public void AddPosition(int iUserId, Guid positionGuid)
        {
            IDataProvider dataProvider = null;

            // Resolves the position GUID through GetPositionId before anything else. An unknown
            // GUID leads to position id 0 when the scalar comes back null.
            int iPositionId = GetPositionId(positionGuid);

            try
            {
                // The link is inserted only when IsInPosition finds none, so the pair is not added
                // twice by this method.
                if (!IsInPosition(iUserId, iPositionId))
                {
                    // The provider is opened only when an insert is needed, and the finally block
                    // checks it for null for that reason.
                    dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                    StringBuilder sbQuery = new StringBuilder("INSERT INTO USERPOSITION (idUser, idPosition) ");
                    sbQuery.Append(" VALUES (@idUser, @idPosition)");

                    dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                    dataProvider.AddParameter("@idPosition", EDataType.Int, 0, iPositionId);

                    dataProvider.RunQuery(sbQuery.ToString());
                }
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Save the user data for a future report
        /// </summary>
        /// <param name="Username"></param>
        /// <param name="Domain"></param>
        /// <param name="FullName"></param>
        public void RegisterUserActivity(int idUser, String Username, String Domain, String FullName)
        {

            // Setup runs only while the global cache has no "active" entry in the "useractiv"
            // group. The first call probes BAUSERACTIVITY and stores the outcome, and later calls
            // go straight to the insert check.
            if (((CCacheManagerBase)CCacheManager.GlobalCache)
                        .GetData("useractiv", "active") == null)
            {
                try
                {
                    // Verify if table structure exists

                    using (var dataProvider = UtilServer.CreateDataProvider())
                    {
                        // The probe asks for at most one row, using TOP on SQL Server and rownum
                        // on other providers. Only the column names of the result are used, not
                        // its data.
                        string resultQuery = dataProvider.ProviderType == EProviderType.SqlServer ?
                                                    "SELECT TOP 1 * FROM BAUSERACTIVITY"
                                                    : "SELECT * FROM BAUSERACTIVITY WHERE rownum = 1";
                        // Turns the first result table's columns into a list of column names that
                        // BuildUserActivityQuery can match.
                        var tableColumns = dataProvider.RunQuery(resultQuery, "useractiv").Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();

                        // Generate query according to table structure
                        if (tableColumns.Count > 0)
                        {
                            // With columns present, the feature is switched on and the INSERT text
                            // built from those columns is cached, interned, under "query" for all
                            // later calls.
                            CCacheManager.GlobalCache.Add("useractiv", "active", true);
                            string queryTotal = BuildUserActivityQuery(tableColumns);
                            CCacheManager.GlobalCache.Add("useractiv", "query", String.Intern(queryTotal));

                        }
                        else
                        {
                            // A result with no columns switches the feature off.
                            CCacheManager.GlobalCache.Add("useractiv", "active", false);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure of the probe, for example a missing table, also stores false.
                    // The probe is not repeated while that cache entry lives.
                    CCacheManager.GlobalCache.Add("useractiv", "active", false);
                }
            }

            // The flag was cached as a bool, so its ToString gives "True" or "False". The
            // comparison below depends on that exact casing.
            String isActive = ((CCacheManagerBase)CCacheManager.GlobalCache)
                            .GetData("useractiv", "active").ToString();

            // A per-user cache entry, keyed by the user id as text, marks that this user's
            // activity was written recently.
            Object data = ((CCacheManagerBase)CCacheManager.GlobalCache)
                            .GetData("useractiv", idUser.ToString());

            // The cached INSERT text, or null if the probe did not build one.
            Object query = ((CCacheManagerBase)CCacheManager.GlobalCache)
                            .GetData("useractiv", "query");


            // A row is inserted only when the feature is on, this user has no marker yet and a
            // query text is cached. Otherwise the call writes nothing.
            if (isActive == "True" && data == null && query != null)
            {
                // Query database with the query string from cache
                using (var dataProvider = UtilServer.CreateDataProvider())
                {
                    // The cached query is kept as an object, so it is cast back to a string before
                    // use.
                    String query1 = (String)query;
                    // ACTIVITY_CACHE gives the marker's lifetime in minutes and defaults to "5"
                    // when unset. The int.Parse further down throws if the value is not a whole
                    // number.
                    String timeD = CSettingsFactory.Settings["ACTIVITY_CACHE"] ?? "5";

                    // Parameters
                    if (query1.Contains("@idUser"))
                    {
                        // Each parameter is bound only when the cached INSERT contains its
                        // placeholder, because the statement lists only the columns the table
                        // actually has. The Contains checks are case-sensitive and look for the
                        // placeholder spelling used in BuildUserActivityQuery.
                        dataProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);
                    }
                    if (query1.Contains("@Username"))
                    {
                        dataProvider.AddParameter("@username", EDataType.Text, 60, Username);
                    }
                    if (query1.Contains("@Domain"))
                    {
                        dataProvider.AddParameter("@Domain", EDataType.Text, 60, Domain);
                    }
                    // A single local-time timestamp from DateTime.Now supplies the entry date.
                    DateTime dataT = DateTime.Now;
                    if (query1.Contains("@entryDate"))
                    {
                        dataProvider.AddParameter("@entrydate", EDataType.DateTime, 0, dataT);
                    }
                    if (query1.Contains("@FullName"))
                    {
                        dataProvider.AddParameter("@FullName", EDataType.Text, 60, FullName);
                    }
                    if (query1.Contains("@ipAddress"))
                    {
                        // The client address is read from the current HTTP request, so this branch
                        // needs to run where HttpContext.Current is set.
                        dataProvider.AddParameter("@ipAddress", EDataType.Text, 16, HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"]);

                    }

                    // execute insert
                    dataProvider.RunQueryScalar(query1);

                    // After the insert, the per-user marker is cached for ACTIVITY_CACHE minutes
                    // at low priority. With the default of 5, the same user is recorded again only
                    // after the marker expires, or sooner if the cache evicts it.
                    CCacheManager.GlobalCache.Add("useractiv",
                            idUser.ToString(),
                            "time",
                            new TimeSpan(0, int.Parse(timeD), 0),
                            CacheItemPriority.Low);
                }

            }


        }


        /// <summary>
        /// Build query base on dynamic columns and amount defined in table BAUSERACTIVITY
        /// </summary>
        /// <param name="tableColumns"></param>
        /// <returns></returns>
        private static string BuildUserActivityQuery(List<string> tableColumns)
        {
            // Maps known BAUSERACTIVITY column names to their parameter placeholders. The lookup
            // ignores case, so a column reported as UserName matches the "username" key.
            Dictionary<string, string> columnsDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"idUser","@idUser"},
                {"username", "@Username"},
                {"userdomain","@Domain"},
                {"entrydate","@entryDate"},
                {"userfullname","@FullName"},
                {"ipaddress","@ipAddress"}
            };

            // The column list and the value list are built in parallel and joined only at the end,
            // so their order stays the same.
            StringBuilder queryString = new StringBuilder("INSERT INTO BAUSERACTIVITY  (");

            StringBuilder parametersString = new StringBuilder();
            int count = 0;
            foreach (var item in tableColumns)
            {
                if (columnsDictionary.TryGetValue(item, out var value))
                {
                    // count++ > 0 puts a comma in front of every matched column except the first,
                    // in both lists at once.
                    if (count++ > 0)
                    {
                        queryString.Append(",");
                        parametersString.Append(",");
                    }
                    // The column name is written the way the table reports it, and the placeholder
                    // comes from the dictionary. For example, columns idActivity, UserName and
                    // EntryDate give "INSERT INTO BAUSERACTIVITY  (UserName,EntryDate) values
                    // (@Username,@entryDate)". idActivity is left out because it is not in the
                    // map.
                    queryString.Append(item);
                    parametersString.Append(value);
                }
            }
            // If no column matches, both lists stay empty and the text ends in "() values ()".
            queryString.Append($") values ({parametersString})");

            return queryString.ToString();
        }

        /// <summary>
        /// This method return a idPosition by the Guid
        /// </summary>
        /// <param name="positionGuid"></param>
        /// <returns></returns>
        private int GetPositionId(Guid positionGuid)
        {
            // Looks up the integer idPosition for a position GUID. It is used by AddPosition,
            // RemovePosition and GetUsersByPosition(Guid).
            IDataProvider dataProvider = null;
            int iPositionId = 0;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT idPosition FROM ORGPOSITION ");
                sbQuery.Append(" WHERE guidPosition = @guidPosition");

                dataProvider.AddParameter("@guidPosition", EDataType.Guid, 0, positionGuid);

                // A null scalar becomes 0 through Convert.ToInt32.
                iPositionId = Convert.ToInt32(dataProvider.RunQueryScalar(sbQuery.ToString()));
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
            return iPositionId;
        }

        /// <summary>
        /// Removes a Position
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="positionGuid"></param>
        public void RemovePosition(int iUserId, Guid positionGuid)
        {
            IDataProvider dataProvider = null;

            // Resolves the GUID first. The DELETE then targets only the pair of this user and the
            // resolved position id.
            int positionId = GetPositionId(positionGuid);

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dataProvider.AddParameter("@idPosition", EDataType.Int, 0, positionId);

                // The parameters are bound before the statement text is passed to RunQuery, which
                // executes the text with them.
                dataProvider.RunQuery(" DELETE USERPOSITION WHERE idUser = @idUser AND idPosition = @idPosition");
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Checks if a user is in a Group
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="iUserGroupId"></param>
        /// <returns></returns>
        public bool isInUserGroup(int iUserId, Guid iUserGroupId)
        {
            IDataProvider dataProvider = null;

            try
            {
                // User groups are matched by GUID directly in BAUSERGROUPUSER, with no integer id
                // lookup as for roles and positions.
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" SELECT COUNT(*) ");
                sbQuery.Append(" FROM BAUSERGROUPUSER ");
                sbQuery.Append(" WHERE idUser = @idUser");
                sbQuery.Append(" AND  guidUserGroup = @guidUserGroup");

                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dataProvider.AddParameter("@guidUserGroup", EDataType.Guid, 0, iUserGroupId);

                // Any count above 0 counts as membership.
                return Convert.ToInt32(dataProvider.RunQueryScalar(sbQuery.ToString())) > 0;
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Returns the GUIDs of every group the user belongs to. A user with no groups gets an
        /// empty list.
        /// </summary>
        public List<Guid> GetGroupsByUser(int iUserId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                string sbQuery = "SELECT guidUserGroup FROM BAUSERGROUPUSER WHERE idUser = @idUser";
                dataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);
                // Each guidUserGroup value is converted to text and parsed back into a Guid.
                // Guid.Parse throws if a stored value is not a valid GUID.
                var groups = dataProvider.RunQuery(sbQuery, "BAUSERGROUPUSER").Tables[0].Rows.Cast<DataRow>().Select(row => Guid.Parse(row["guidUserGroup"].ToString())).ToList();

                return groups;
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Adds a new Group
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="iUserGroupId"></param>
        public void AddUserGroup(int iUserId, Guid iUserGroupId)
        {
            // The provider opens before the membership check, and the check uses a provider of its
            // own. The insert runs only when the user is not yet in the group.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                if (!isInUserGroup(iUserId, iUserGroupId))
                {
                    // New links are stored with userGroupUserInclude set to 1.
                    string sbQuery = "INSERT INTO BAUSERGROUPUSER (userGroupUserInclude,idUser, guidUserGroup) VALUES (1, @idUser, @guidUserGroup)";
                    dataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);
                    dataProvider.AddParameter("@guidUserGroup", EDataType.Guid, 0, iUserGroupId);
                    dataProvider.RunQuery(sbQuery);
                    // The user group data cache is cleared only after an actual insert, so later
                    // group reads are loaded again and include the new member.
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IUserGroupManager>.Service.ClearUserGroupDataCache();
                }
            }
        }

        /// <summary>
        /// Removes a Group from a user
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userGroupGuid"></param>
        public void RemoveUserGroup(int userId, Guid userGroupGuid)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Removes the link for this user and group GUID. Other groups of the user are
                // untouched.
                string sbQuery = "DELETE BAUSERGROUPUSER WHERE idUser = @idUser and guidUserGroup = @guidUserGroup";
                dataProvider.AddParameter("@idUser", EDataType.Int, 4, userId);
                dataProvider.AddParameter("@guidUserGroup", EDataType.Guid, 0, userGroupGuid);
                dataProvider.RunQuery(sbQuery.ToString());
                // The cache is cleared after every delete, whether or not a row was actually
                // removed.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IUserGroupManager>.Service.ClearUserGroupDataCache();
            }
        }

        /// <summary>
        /// Checks if a user is in an Organization
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public bool IsInOrganization(int iUserId, int organizationId)
        {
            IDataProvider dataProvider = null;

            try
            {
                // Counts the USERORG rows for the user and organization pair. A count above 0
                // means the user already belongs.
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" SELECT COUNT(*) ");
                sbQuery.Append(" FROM USERORG ");
                sbQuery.Append(" WHERE idUser = @idUser");
                sbQuery.Append(" AND  idOrg = @idOrg");

                dataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);
                dataProvider.AddParameter("@idOrg", EDataType.Int, 4, organizationId);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sbQuery.ToString())) > 0;
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Adds a new Organization
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="organizationGuid"></param>
        public void AddOrganization(int iUserId, Guid organizationGuid)
        {
            IDataProvider dataProvider = null;

            // Resolves the organization GUID through GetOrganizationId before the membership
            // check.
            int organizationId = GetOrganizationId(organizationGuid);

            try
            {
                // The insert runs only when IsInOrganization finds no link, so this method adds
                // each pair once at most.
                if (!IsInOrganization(iUserId, organizationId))
                {
                    dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                    StringBuilder sbQuery = new StringBuilder("INSERT INTO USERORG(idUser, idOrg) ");
                    sbQuery.Append(" VALUES (@idUser, @idOrg)");

                    dataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);
                    dataProvider.AddParameter("@idOrg", EDataType.Int, 4, organizationId);

                    dataProvider.RunQuery(sbQuery.ToString());
                }
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// This method return a idOrganization by the Guid
        /// </summary>
        /// <param name="organizationGuid"></param>
        /// <returns></returns>
        private int GetOrganizationId(Guid organizationGuid)
        {
            // Looks up the integer idOrg for an organization GUID. It is used by AddOrganization,
            // RemoveOrganization and GetUsersByOrganization.
            IDataProvider dataProvider = null;
            int organizationId = 0;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT idOrg FROM ORG ");
                sbQuery.Append(" WHERE guidOrganization = @guidOrganization");

                dataProvider.AddParameter("@guidOrganization", EDataType.Guid, 0, organizationGuid);

                // A null scalar becomes 0 through Convert.ToInt32.
                organizationId = Convert.ToInt32(dataProvider.RunQueryScalar(sbQuery.ToString()));
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
            return organizationId;
        }

        /// <summary>
        /// Removes an Organization
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="organizationGuid"></param>
        public void RemoveOrganization(int iUserId, Guid organizationGuid)
        {
            // The provider is created outside the try block, and InTransaction is read before any
            // work starts. The method only begins, commits or rolls back a transaction that it
            // opened itself.
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            bool isInTransaction = dataProvider.InTransaction;
            // The organization id is looked up through a separate provider, outside any
            // transaction on this one.
            int organizationId = GetOrganizationId(organizationGuid);

            try
            {
                // Counts all of the user's organizations, not only the one being removed.
                StringBuilder sbQuery = new StringBuilder(" SELECT COUNT(1) FROM USERORG ");
                sbQuery.Append(" WHERE idUser = @idUser");

                dataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);

                var result = dataProvider.RunQueryScalar(sbQuery.ToString());

                // A null or DBNull count is treated like too few organizations and throws the same
                // exception.
                if (result != null && result != DBNull.Value)
                {
                    // A count of 1 or less stops the call, because a user must keep at least one
                    // organization. For example, a user in organizations 3 and 7 can leave 7
                    // (count 2), but then leaving 3 (count 1) throws COrganizationException.
                    if (Convert.ToInt32(result) <= 1)
                        throw new COrganizationException(BaseApplicationException.ENumberError.userDoesNotHaveTheOrg, "User must belong to at least one organization.");
                }
                else
                    throw new COrganizationException(BaseApplicationException.ENumberError.userDoesNotHaveTheOrg, "User must belong to at least one organization.");

                // The transaction starts only after the checks, so the exception paths above have
                // nothing to roll back.
                if (!isInTransaction)
                    dataProvider.BeginTransaction();

                dataProvider.AddParameter("@idorg", EDataType.Int, 0, organizationId);
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                // Positions go first. Every USERPOSITION link of this user to a position whose
                // ORGPOSITION.idorg is the removed organization is deleted.
                dataProvider.RunQuery(" DELETE USERPOSITION WHERE idposition IN (SELECT idposition FROM  orgposition WHERE idorg = @idorg) AND idUser = @idUser");

                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dataProvider.AddParameter("@idOrg", EDataType.Int, 0, organizationId);
                // Then the USERORG link itself is deleted. Both deletes share the transaction when
                // this method started one.
                dataProvider.RunQuery(" DELETE USERORG WHERE idUser = @idUser AND idOrg = @idOrg");

                if (!isInTransaction)
                    dataProvider.Commit();
            }
            catch (ProviderException)
            {
                // Only a ProviderException triggers the rollback. The finally block disposes the
                // provider in every case.
                if (!isInTransaction)
                    dataProvider.Rollback(true);
                throw;
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Clears the Roles from a novel user
        /// </summary>
        /// <param name="iUserId"></param>
        public void clearRoles(int iUserId)
        {
            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Deletes every USERROLE row of the user in a single statement.
                StringBuilder sbQuery = new StringBuilder(" DELETE USERROLE");
                sbQuery.Append(" WHERE idUser = @idUser");

                dataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);

                dataProvider.RunQuery(sbQuery.ToString());
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Checks if a user belongs to a Role
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public bool IsInRole(int iUserId, int roleId)
        {
            IDataProvider dataProvider = null;

            try
            {
                // Counts USERROLE rows for the user and role id pair. AddRole uses it to avoid
                // inserting a duplicate.
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" SELECT COUNT(*) ");
                sbQuery.Append(" FROM USERROLE ");
                sbQuery.Append(" WHERE idUser = @idUser");
                sbQuery.Append(" AND  idRole = @idRole");

                dataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);
                dataProvider.AddParameter("@idRole", EDataType.Int, 4, roleId);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sbQuery.ToString())) > 0;
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Adds a new Skill usign an ID
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="skillId"></param>
        public void AddSkill(int iUserId, Guid skillGuid)
        {
            IDataProvider dataProvider = null;

            // Resolves the skill GUID through GetSkillId. An unknown GUID leads to skill id 0 when
            // the scalar comes back null.
            int skillId = GetSkillId(skillGuid);

            try
            {
                // The insert runs only when IsInSkill finds no existing link.
                if (!IsInSkill(iUserId, skillId))
                {
                    dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                    StringBuilder sbQuery = new StringBuilder(" INSERT INTO USERSKILL (idUser, idSkill) ");
                    sbQuery.Append(" VALUES (@idUser, @idSkill)");

                    dataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);
                    dataProvider.AddParameter("@idSkill", EDataType.Int, 4, skillId);

                    dataProvider.RunQuery(sbQuery.ToString());
                }
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// This method return a idSkill by the Guid
        /// </summary>
        /// <param name="skillGuid"></param>
        /// <returns></returns>
        private int GetSkillId(Guid skillGuid)
        {
            // Looks up the integer idSkill for a skill GUID. It serves AddSkill, RemoveSkill and
            // GetUsersBySkill.
            IDataProvider dataProvider = null;
            int idSkill = 0;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT idSkill FROM SKILL ");
                sbQuery.Append(" WHERE guidSkill = @guidSkill");

                dataProvider.AddParameter("@guidSkill", EDataType.Guid, 0, skillGuid);

                // A null scalar becomes 0 through Convert.ToInt32.
                idSkill = Convert.ToInt32(dataProvider.RunQueryScalar(sbQuery.ToString()));
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
            return idSkill;
        }

        /// <summary>
        /// Removes a Skill
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="skillGuid"></param>
        public void RemoveSkill(int userId, Guid skillGuid)
        {
            IDataProvider dataProvider = null;

            int skillId = GetSkillId(skillGuid);

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Deletes only the link for this user and the resolved skill id.
                StringBuilder sbQuery = new StringBuilder(" DELETE USERSKILL ");
                sbQuery.Append(" WHERE idUser = @idUser");
                sbQuery.Append(" AND idSkill = @idSkill");

                dataProvider.AddParameter("@idUser", EDataType.Int, 4, userId);
                dataProvider.AddParameter("@idSkill", EDataType.Int, 4, skillId);

                dataProvider.RunQuery(sbQuery.ToString());
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Clears the skills from a novel user
        /// </summary>
        /// <param name="iUserId"></param>
        public void clearSkills(int iUserId)
        {
            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Deletes every USERSKILL row of the user at once.
                StringBuilder sbQuery = new StringBuilder(" DELETE USERSKILL ");
                sbQuery.Append(" WHERE idUser = @idUser");

                dataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);

                dataProvider.RunQuery(sbQuery.ToString());
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Checks if a user can solve tasks of a certain skill
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="skillId"></param>
        /// <returns></returns>
        public bool IsInSkill(int iUserId, int skillId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Counts USERSKILL rows for the user and skill id pair. Any count above 0 means
                // true.
                StringBuilder sbQuery = new StringBuilder(" SELECT COUNT(*) ");
                sbQuery.Append(" FROM USERSKILL ");
                sbQuery.Append(" WHERE idUser = @idUser");
                sbQuery.Append(" AND  idSkill = @idSkill");

                dataProvider.AddParameter("@idUser", EDataType.Int, 4, iUserId);
                dataProvider.AddParameter("@idSkill", EDataType.Int, 4, skillId);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sbQuery.ToString())) > 0;
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Finds which incoming records already exist in WFUSER, matching on userName together with
        /// domain.
        /// </summary>
        public DataTable GetUsersAlreadyExistsByDomainAndUsername(IEnumerable<UserSyncRecord> userSyncRecords)
        {
            return GetUsersAlreadyExists(userSyncRecords, false);
        }

        /// <summary>
        /// Same search, matching on guidUser only.
        /// </summary>
        public DataTable GetUsersAlreadyExistsByUserGuid(IEnumerable<UserSyncRecord> userSyncRecords)
        {
            return GetUsersAlreadyExists(userSyncRecords, true);
        }

        /// <summary>
        /// Loads the records into a temporary table and returns the WFUSER rows that join to it.
        /// The temp table is always dropped before the method returns.
        /// </summary>
        private DataTable GetUsersAlreadyExists(IEnumerable<UserSyncRecord> userSyncRecords, bool useGuidUser)
        {
            IDataProvider dataProvider = null;
            DataTable result = new DataTable();
            // Builds a per-call suffix for the temp table from UTC ticks followed by the managed
            // thread id. For example, ticks 1234 on thread 7 give TMP_UNT12347, so calls at
            // different ticks or on different threads use different tables.
            string uniqueString = string.Concat(DateTimeOffset.UtcNow.UtcTicks, Thread.CurrentThread.ManagedThreadId.ToString()).ToString();

            // The provider runs the CREATE, SELECT and DROP statements, while the rows go in
            // through the separate SqlConnection and its transaction.
            dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            using (SqlConnection sqlConnection = new SqlConnection(dataProvider.ConnectionString))
            {
                sqlConnection.Open();

                using (SqlTransaction transaction = sqlConnection.BeginTransaction())
                {
                    try
                    {
                        // The in-memory table has the same column names as the temp table, which
                        // the bulk copy mapping relies on.
                        DataTable userNamesTable = CreateStructTempUserNamesTable();

                        // Rows are given idUser 0, 1, 2 and so on from this counter instead of
                        // real user ids. The numbers only fill the temp table's primary key.
                        int userRow = 0;
                        foreach (UserSyncRecord user in userSyncRecords)
                        {
                            //loads data of users in DataTable
                            LoadDataInTempUserNamesTable(user, userNamesTable, userRow++);
                        }

                        //Create temporary table in the database
                        dataProvider.ExecuteQuery("CREATE TABLE TMP_UNT" + uniqueString +
                                                  " ([idUser] [int], [userName] [nvarchar](1000), [domain] [nvarchar](1000), [guidUser] [nvarchar](200), [enabled] [bit], [contactMessenger] [nvarchar](200), PRIMARY KEY ([idUser]))");

                        //Insert all users in temporary table
                        InsertDataInTableWithBulkcopyAsync(CreateBulkCopyForUserExists(sqlConnection, transaction, "TMP_UNT" + uniqueString), sqlConnection, userNamesTable).ConfigureAwait(false);

                        //Commit transaction
                        transaction.Commit();

                        // The join key decides which WFUSER rows count as existing. By default
                        // userName and domain must both equal the trimmed incoming values; with
                        // useGuidUser only guidUser has to match.
                        string joinCondition = "wfu.userName = tmp.userName AND wfu.domain = tmp.domain";
                        if (useGuidUser)
                        {
                            joinCondition = "wfu.guidUser = tmp.guidUser";
                        }
                        //Retrieve users already exist in the database
                        DataSet ds = dataProvider.RunQuery("SELECT wfu.idUser, wfu.Username, wfu.Domain, wfu.guidUser, wfu.enabled, wfu.contactMessenger FROM WFUSER AS wfu " +
                        "INNER JOIN TMP_UNT" + uniqueString + " as tmp ON " + joinCondition, "WFUSER");
                        // The result holds idUser, Username, Domain, guidUser, enabled and
                        // contactMessenger for each match. If RunQuery returns no DataSet, the
                        // empty table created at the start is returned.
                        if (ds != null)
                            result = ds.Tables[0];
                    }
                    catch (Exception ex)
                    {
                        // On any failure the transaction is rolled back and the error is rethrown
                        // wrapped, with the original kept as the inner exception.
                        transaction.Rollback();
                        throw new Exception("Method: GetUsersAlreadyExists - Exception:" + ex.Message, ex);
                    }
                    finally
                    {
                        if (dataProvider != null)
                        {
                            // The temp table is dropped in every outcome. The INFORMATION_SCHEMA
                            // check lets this run without error even when the CREATE never
                            // succeeded.
                            dataProvider.ExecuteQuery("IF EXISTS(SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'TMP_UNT" + uniqueString + @"')
                                                            DROP TABLE TMP_UNT" + uniqueString);
                        }
                        // Closes the bulk-copy connection, which the using blocks would also
                        // dispose.
                        sqlConnection.Close();
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Inserts many new users at once. Ids come from a reserved key block, rows are staged in
        /// DataTables, and WFUSER and USERORG are bulk copied in one transaction. The staged WFUSER
        /// table is returned.
        /// </summary>
        public async Task<DataTable> CreateUsersForSyncMassively(IEnumerable<UserSyncRecord> users, UserSynchronization userSync)
        {
            IDataProvider dataProvider = null;
            DataTable wfuserTemp = null;
            DataTable orgTemp = null;

            try
            {
                // This provider is used for the key generator call and supplies the connection
                // string for the bulk-copy connection.
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                //generating auto increment primary keys lock not allow the threads concurrency
                //generating auto increment primary keys for insert users
                long idUser = 0;
                long maxKey = 0;

                // Inside the lock, the key generator is asked for users.Count() + 20 keys, and ids
                // are taken from below the value it returns. For example, 5 users request 25 keys;
                // if the generator returns 1000, the first id is 1000 - (5 + 10) = 985 and the
                // users get 985 to 989.
                lock (keyGeneratorLock)
                {
                    // The scalar is cast straight to long, which matches the bigint the generator
                    // batch selects.
                    maxKey = (long)(dataProvider.RunQueryScalar(GetSqlIdKeyGenerator("WFUSER", users.Count() + 20)));
                    // A result below 20 causes one more generator call with the same stack size,
                    // and the second result is used whatever it is.
                    if (maxKey < 20)
                    {
                        maxKey = (long)(dataProvider.RunQueryScalar(GetSqlIdKeyGenerator("WFUSER", users.Count() + 20)));

                    }
                    // The starting id is fixed inside the lock. The rows themselves are built
                    // after the lock has been released.
                    idUser = maxKey - (users.Count() + 10);
                }

                //creates DataTable that reproduces Struct table WFuser in the database
                wfuserTemp = CreateStructTempWFUserTable(userSync);
                //creates DataTable that reproduces Struct table userOrg in the database
                orgTemp = CreateStructTempUserOrgTable();

                // Both bulk copies share this SqlConnection and one transaction, so the WFUSER and
                // USERORG rows are committed together or not at all.
                using (SqlConnection sqlConnection = new SqlConnection(dataProvider.ConnectionString))
                {
                    sqlConnection.Open();

                    using (SqlTransaction transaction = sqlConnection.BeginTransaction())
                    {
                        try
                        {
                            // Each record takes the current id, then the id moves up by one, so
                            // rows get consecutive ids in enumeration order.
                            foreach (var user in users)
                            {
                                //loads data of users in DataTable
                                LoadDataInTemporaryWFUserTableForCreation(idUser, user, wfuserTemp);
                                // Every new user also gets a USERORG row with the same id, linked
                                // to organization id 1.
                                LoadDataInTempUserOrgTable(idUser, orgTemp);

                                idUser++;
                                // The check runs after the increment and stops the batch when an
                                // id is not positive. For example, a generator result of 12 for 5
                                // users starts at 12 - 15 = -3, becomes -2 after the first row,
                                // and the exception fires.
                                if (idUser <= 0)
                                    throw new UserSyncAddUserException($"Method: CreateUsersMassively - User Id is Negative Exception: id={idUser} maxKey={maxKey} users.Count={users.Count()}");
                            }

                            //Insert all users in the database
                            await InsertDataInTableWithBulkcopyAsync(CreateBulkCopyForWFUser(sqlConnection, transaction, "WFUSER", wfuserTemp), sqlConnection, wfuserTemp).ConfigureAwait(false);

                            // USERORG rows are written after the WFUSER rows, inside the same
                            // transaction.
                            await InsertDataInTableWithBulkcopyAsync(CreateBulkCopyForUserOrg(sqlConnection, transaction, "USERORG"), sqlConnection, orgTemp).ConfigureAwait(false);

                            //Commit transaction
                            transaction.Commit();

                            // The returned table holds the ids and new guidUser values assigned
                            // above, so the caller can tell which created user belongs to which
                            // record.
                            return wfuserTemp;
                        }
                        catch (Exception ex)
                        {
                            // Rolls back both bulk copies. The outer catch then wraps the error.
                            transaction.Rollback();
                            throw ex;
                        }
                        finally
                        {
                            // Runs after the return value is computed or after the rethrow.
                            sqlConnection.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The wrapping message lists the name and .NET type of every staging column, for
                // example "idUser (System.Int64), fullName (System.String), ", to help compare
                // them with the database columns. A list is empty when its table was never built.
                StringBuilder sWfuseTemp = new StringBuilder(500);
                if (wfuserTemp != null)
                {
                    foreach (DataColumn dt in wfuserTemp.Columns)
                        sWfuseTemp.Append(dt.ColumnName).Append(" (").Append(dt.DataType.FullName).Append("), ");
                }
                StringBuilder sorgTemp = new StringBuilder(500);
                if (orgTemp != null)
                {
                    foreach (DataColumn dt in orgTemp.Columns)
                        sorgTemp.Append(dt.ColumnName).Append(" (").Append(dt.DataType.FullName).Append("), ");
                }
                // The original exception is kept as the inner exception of the
                // UserSyncAddUserException.
                throw new UserSyncAddUserException($"Method: CreateUsersForSyncMassively - Exception: {ex.Message} \nwfuserTemp->columns-> {sWfuseTemp.ToString()} \norgTemp->columns-> {sorgTemp.ToString()}", ex);
            }
        }

        /// <summary>
        /// Creates a single user through the WFUser entity instead of a bulk copy, then links it to
        /// organization id 1 and to its roles.
        /// </summary>
        public async Task<UserSyncRecord> CreateUsersForSync(UserSyncRecord user, UserSynchronization userSync)
        {
            IDataProvider dataProvider = null;

            try
            {
                var entity = CEntityManager.GetEntity("WFUser");
                // An empty or null full name falls back to the user name.
                entity.Attributes["fullName"].Value = string.IsNullOrEmpty(user.FullName) ? user.UserName : user.FullName;
                entity.Attributes["userName"].Value = user.UserName;
                entity.Attributes["domain"].Value = user.Domain;
                // enabled is written as 1 or 0 from the record's bool.
                entity.Attributes["enabled"].Value = user.Enabled ? 1 : 0;
                entity.Attributes["contactEmail"].Value = user.ContactEmail;
                entity.Attributes["contactCell"].Value = user.ContactCell;
                entity.Attributes["contactMessenger"].Value = user.ContactMessenger;
                // idBossUser is set only when Manager is positive. A Manager of 0 or below leaves
                // the attribute as the entity has it.
                if (user.Manager > 0)
                {
                    entity.Attributes["idBossUser"].Value = user.Manager;
                }
                // Add(true) returns the new id, read here as a long. The GUID and both timestamps
                // generated for the row are then read back by that id.
                user.IdUser = (long)entity.Add(true);
                user.GuidUser = CEntityDA.GuidByIdParameterEntity("guidUser", "WFUSER", "idUser", user.IdUser.ToString());
                user.BaCreatedTime = CEntityDA.DateTimeByIdParameterEntity("baCreatedTime", "WFUSER", "idUser", user.IdUser.ToString());
                user.BaLastUpdated = CEntityDA.DateTimeByIdParameterEntity("baLastUpdated", "WFUSER", "idUser", user.IdUser.ToString());
                DataTable userPropertiesDataTable = user.UserProperties;
                // Extended properties are applied after the insert and saved by the Update call.
                // Each property row names an entity attribute and its value.
                if (userPropertiesDataTable != null)
                {
                    foreach (DataRow userPropertieRow in userPropertiesDataTable.Rows)
                    {
                        entity.GetAttributeFromSource(userPropertieRow["propertyName"].ToString()).Value = userPropertieRow["value"];
                    }
                }
                entity.Update();
                // The provider is created only after the entity work, and the finally block
                // disposes it through the null-conditional call.
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                using (SqlConnection sqlConnection = new SqlConnection(dataProvider.ConnectionString))
                {
                    sqlConnection.Open();
                    // The user is linked to organization id 1 with a formatted INSERT. Both ids
                    // are numbers, so the text contains only digits.
                    string sqlScriptInsertUserOrg = await this.GetInsertUserOrgSQLScript(1, user.IdUser);
                    dataProvider.ExecuteQuery(sqlScriptInsertUserOrg);
                    // Then one USERROLE row is inserted for each role id in user.Roles.
                    this.InsertRoleUser(user, dataProvider);
                }
                return user;
            }
            catch (Exception ex)
            {
                // Any failure, whether from the entity layer or from the inserts, is wrapped
                // together with the method name.
                throw new UserSyncAddUserException("Method: CreateUsersForSync - Exception: " + ex.Message, ex);
            }
            finally
            {
                dataProvider?.Dispose();
            }
        }

        /// <summary>
        /// Updates existing WFUSER rows matched by guidUser from the incoming records.
        /// </summary>
        public async Task<DataTable> UpdateUsersMassivelyByGuidUser(IEnumerable<UserSyncRecord> updateUsers, UserSynchronization userSync)
        {
            return await UpdateUsersMassively(updateUsers, userSync, true);
        }

        /// <summary>
        /// Updates existing WFUSER rows matched by domain together with userName.
        /// </summary>
        public async Task<DataTable> UpdateUsersMassivelyByDomainAndUsername(IEnumerable<UserSyncRecord> updateUsers, UserSynchronization userSync)
        {
            return await UpdateUsersMassively(updateUsers, userSync, false);
        }

        /// <summary>
        /// Creates a new Position
        /// </summary>
        /// <param name="sPositionName"></param>
        /// <param name="iParentPositionId"></param>
        /// <param name="sGuidPosition"></param>
        /// <returns>The new position identifier</returns>
        public int createPosition(string sPositionName, int iParentPositionId, string sGuidPosition)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // The duplicate check looks for the same name under the same parent. A parent of 0
                // means a root position and is matched with IS NULL.
                StringBuilder sbQuery = new StringBuilder(" SELECT idPosition FROM ORGPOSITION ");
                sbQuery.Append(" WHERE posName = @posName ");
                // The parent id is an int, so only its digits go into the SQL text.
                sbQuery.AppendFormat(" AND idParentPosition {0} ", iParentPositionId == 0 ? " is null" : "= " + iParentPositionId.ToString());
                // A null name is bound as an empty string, so it is stored and checked as empty
                // text.
                dataProvider.AddParameter("@posName", EDataType.VarChar, 400, sPositionName ?? string.Empty);

                object existingId = dataProvider.RunQueryScalar(sbQuery.ToString());
                // Any existing non-null id stops creation with a localized "already exists"
                // message.
                if (existingId != null && existingId != DBNull.Value)
                    throw new Exception(CResources.GetResourceString("CUserMgrDA_PositionAlreadyExists", "Position Already Exists"));

                sbQuery = new StringBuilder(" INSERT INTO ORGPOSITION ");
                sbQuery.Append(" (posName, idParentPosition, guidPosition) ");
                // In the insert, parent 0 becomes NULL and any other parent is written as a quoted
                // literal, for example '5'.
                sbQuery.AppendFormat(" VALUES (@posName, {0}, @guidPosition)", iParentPositionId == 0 ? "null" : "'" + iParentPositionId.ToString() + "'");
                dataProvider.AddParameter("@posName", EDataType.VarChar, 400, sPositionName ?? string.Empty);
                dataProvider.AddParameter("@guidPosition", EDataType.VarChar, 400, sGuidPosition ?? string.Empty);

                // RunInsertIdentity runs the INSERT and returns the new idPosition, using the
                // table and identity column named in AppTableIdentity.
                return dataProvider.RunInsertIdentity(sbQuery.ToString(), new AppTableIdentity("OrgPosition", "idPosition"));
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Updates a Position
        /// </summary>
        /// <param name="iPositionId"></param>
        /// <param name="sPositionName"></param>
        /// <param name="iParentPositionId"></param>
        /// <param name="sGuidPosition"></param>
        public void updatePosition(int iPositionId, string sPositionName, int iParentPositionId, string sGuidPosition)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" UPDATE ORGPOSITION ");
                sbQuery.Append(" SET posName = @posName, ");
                // Parent 0 clears the parent by writing NULL. Any other value is written as an
                // unquoted number.
                sbQuery.AppendFormat(" idParentPosition = {0}, ", iParentPositionId == 0 ? "null" : iParentPositionId.ToString());
                sbQuery.Append(" guidPosition = @guidPosition ");
                sbQuery.Append(" WHERE idPosition = @idPosition ");

                // A null name or GUID string is stored as empty text.
                dataProvider.AddParameter("@posName", EDataType.VarChar, 400, sPositionName ?? string.Empty);
                dataProvider.AddParameter("@guidPosition", EDataType.VarChar, 400, sGuidPosition ?? string.Empty);
                dataProvider.AddParameter("@idPosition", EDataType.Int, 0, iPositionId);

                dataProvider.RunQuery(sbQuery.ToString());
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Creates a new Area
        /// </summary>
        /// <param name="sAreaName"></param>
        /// <param name="sGuidArea"></param>
        /// <returns>The new area identifier</returns>
        public int createArea(string sAreaName, string sGuidArea)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Area names are checked for duplicates across the whole table, since areas have
                // no parent.
                StringBuilder sbQuery = new StringBuilder(" SELECT idArea FROM AREA ");
                sbQuery.Append(" WHERE areaName = @areaName ");
                dataProvider.AddParameter("@areaName", EDataType.VarChar, 400, sAreaName ?? string.Empty);

                object existingId = dataProvider.RunQueryScalar(sbQuery.ToString());
                // A match stops creation with a localized "already exists" message.
                if (existingId != null && existingId != DBNull.Value)
                    throw new Exception(CResources.GetResourceString("CUserMgrDA_AreaAlreadyExists", "Area Already Exists"));

                sbQuery = new StringBuilder(" INSERT INTO AREA ");
                sbQuery.Append(" (areaName, guidArea) ");
                sbQuery.Append(" VALUES (@areaName, @guidArea)");
                dataProvider.AddParameter("@areaName", EDataType.VarChar, 400, sAreaName ?? string.Empty);
                dataProvider.AddParameter("@guidArea", EDataType.VarChar, 400, sGuidArea ?? string.Empty);

                // Returns the new idArea generated by the insert.
                return dataProvider.RunInsertIdentity(sbQuery.ToString(), new AppTableIdentity("Area", "idArea"));
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Updates an Area
        /// </summary>
        /// <param name="iAreaId"></param>
        /// <param name="sAreaName"></param>
        /// <param name="sGuidArea"></param>
        public void updateArea(int iAreaId, string sAreaName, string sGuidArea)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" UPDATE AREA ");
                // Writes the name and GUID text of one area. A null value is stored as an empty
                // string.
                sbQuery.Append(" SET areaName = @areaName, ");
                sbQuery.Append(" guidArea = @guidArea ");
                sbQuery.Append(" WHERE idArea = @idArea ");

                dataProvider.AddParameter("@areaName", EDataType.VarChar, 400, sAreaName ?? string.Empty);
                dataProvider.AddParameter("@guidArea", EDataType.VarChar, 400, sGuidArea ?? string.Empty);
                dataProvider.AddParameter("@idArea", EDataType.Int, 0, iAreaId);

                dataProvider.RunQuery(sbQuery.ToString());
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Creates a new Location
        /// </summary>
        /// <param name="sLocationName"></param>
        /// <param name="iParentLocationId"></param>
        /// <param name="sGuidLocation"></param>
        /// <returns>The new location identifier</returns>
        public int createLocation(string sLocationName, int iParentLocationId, string sGuidLocation)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" SELECT idLocation FROM LOCATION ");
                sbQuery.Append(" WHERE locName = @locName ");
                // Locations follow the same rule as positions: a duplicate is the same name under
                // the same parent, and parent 0 is matched with IS NULL.
                sbQuery.AppendFormat(" AND idParentLocation {0} ", iParentLocationId == 0 ? " is null" : "= " + iParentLocationId.ToString());
                dataProvider.AddParameter("@locName", EDataType.VarChar, 400, sLocationName ?? string.Empty);

                object existingId = dataProvider.RunQueryScalar(sbQuery.ToString());
                if (existingId != null && existingId != DBNull.Value)
                    throw new Exception(CResources.GetResourceString("CUserMgrDA_LocationAlreadyExists", "Location Already Exists"));

                sbQuery = new StringBuilder(" INSERT INTO LOCATION ");
                sbQuery.Append(" (locName, idParentLocation, guidLocation) ");
                // Parent 0 becomes NULL, and any other parent id is written as a quoted literal.
                sbQuery.AppendFormat(" VALUES (@locName, {0}, @guidLocation)", iParentLocationId == 0 ? "null" : "'" + iParentLocationId.ToString() + "'");
                dataProvider.AddParameter("@locName", EDataType.VarChar, 400, sLocationName ?? string.Empty);
                dataProvider.AddParameter("@guidLocation", EDataType.VarChar, 400, sGuidLocation ?? string.Empty);

                // Returns the new idLocation generated by the insert.
                return dataProvider.RunInsertIdentity(sbQuery.ToString(), new AppTableIdentity("Location", "idLocation"));
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Updates a Location
        /// </summary>
        /// <param name="iLocationId"></param>
        /// <param name="sLocationName"></param>
        /// <param name="iParentLocationId"></param>
        /// <param name="sGuidLocation"></param>
        public void updateLocation(int iLocationId, string sLocationName, int iParentLocationId, string sGuidLocation)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" UPDATE LOCATION ");
                sbQuery.Append(" SET locName = @locName, ");
                // Parent 0 clears the parent. Any other id is written as an unquoted number.
                sbQuery.AppendFormat(" idParentLocation = {0}, ", iParentLocationId == 0 ? "null" : iParentLocationId.ToString());
                sbQuery.Append(" guidLocation = @guidLocation ");
                sbQuery.Append(" WHERE idLocation = @idLocation ");

                dataProvider.AddParameter("@locName", EDataType.VarChar, 400, sLocationName ?? string.Empty);
                dataProvider.AddParameter("@guidLocation", EDataType.VarChar, 400, sGuidLocation ?? string.Empty);
                dataProvider.AddParameter("@idLocation", EDataType.Int, 0, iLocationId);

                dataProvider.RunQuery(sbQuery.ToString());
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets the users with the given identifiers
        /// </summary>
        /// <param name="alUserIds"></param>
        /// <returns></returns>
        public DataTable getUsers(ArrayList alUserIds)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Each id becomes its own bound parameter through CDAUtil.BuildInParameters, which
                // returns the placeholder list for the IN clause. Cast<int> throws
                // InvalidCastException if an element is not a boxed int.
                string userInParameters = CDAUtil.BuildInParameters(dataProvider, "@Value0", EDataType.Int, 0, alUserIds.Cast<int>().ToList());
                StringBuilder sbQuery = new StringBuilder("SELECT WFUSER.* ");
                sbQuery.Append(" FROM WFUSER ");
                // Rows whose guidUser equals Guid.Empty are excluded. The GUID is written into the
                // text as a literal.
                sbQuery.AppendFormat(" WHERE WFUSER.guidUser != '{0}' AND WFUSER.idUser IN ({1})", Guid.Empty, userInParameters);

                return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets the users matching the area, location, role, skill, position and boss filters
        /// </summary>
        /// <returns></returns>
        public DataTable GetUsers(string sAreaFilter, string sLocationFilter, string sRoleFilter, string sSkillFilter, string sPositionFilter, int idBossUser)
        {
            // Builds one SELECT from optional filters. Role, skill and position filters add INNER
            // JOINs, while area, location and boss add WHERE conditions. An empty filter string
            // adds nothing.
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            // Each filter is reduced to plain integers before it goes into the SQL text. For
            // example, " 4, 9" becomes "4,9", and a non-numeric entry throws FormatException here.
            sAreaFilter = ToIdList(sAreaFilter);
            sLocationFilter = ToIdList(sLocationFilter);
            sRoleFilter = ToIdList(sRoleFilter);
            sSkillFilter = ToIdList(sSkillFilter);
            sPositionFilter = ToIdList(sPositionFilter);
            bool hasWhere = false;
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append(" SELECT WFUSER.idUser,WFUSER.fullName ");
            sbQuery.Append(" FROM WFUSER ");

            if (sRoleFilter != string.Empty)
            {
                sbQuery.Append(" INNER JOIN USERROLE ");
                sbQuery.Append(" ON USERROLE.idUser = WFUSER.idUser ");
                // The role ids sit in the join condition, so a user with two matching roles
                // produces two rows until the GROUP BY.
                sbQuery.AppendFormat(" AND USERROLE.idRole IN ({0}) ", sRoleFilter);
            }

            if (sSkillFilter != string.Empty)
            {
                sbQuery.Append(" INNER JOIN USERSKILL ");
                sbQuery.Append(" ON USERSKILL.idUser = WFUSER.idUser ");
                // Skill ids are placed in the join condition the same way.
                sbQuery.AppendFormat(" AND USERSKILL.idSkILL IN ({0}) ", sSkillFilter);
            }

            if (sPositionFilter != string.Empty)
            {
                sbQuery.Append(" INNER JOIN USERPOSITION ");
                sbQuery.Append(" ON USERPOSITION.idUser = WFUSER.idUser ");
                // A position matches when it is in the list or is a descendant of a listed
                // position, through the ancestorPath subquery from GetAncestorPathQuery.
                sbQuery.AppendFormat(" AND(  USERPOSITION.idPosition IN ({0}) ", sPositionFilter);
                sbQuery.AppendFormat(" OR USERPOSITION.idPosition IN ({0}) ", GetAncestorPathQuery("ORGPOSITION", "idPosition", sPositionFilter));
                sbQuery.Append(" )");
            }

            if (sAreaFilter != string.Empty)
            {
                // hasWhere picks WHERE for the first condition and AND for each later one. The
                // joins come before this point, so their conditions stay in their ON clauses.
                sbQuery.Append(hasWhere ? " AND " : " WHERE ");
                hasWhere = true;
                // Area has no descendant expansion: only the listed ids match.
                sbQuery.AppendFormat("idArea IN ({0}) ", sAreaFilter);
            }

            if (sLocationFilter != string.Empty)
            {
                sbQuery.Append(hasWhere ? " AND " : " WHERE ");
                hasWhere = true;
                sbQuery.AppendFormat("( idLocation IN ({0}) ", sLocationFilter);
                // Locations include descendants in the same way as positions.
                sbQuery.AppendFormat(" OR idLocation IN ({0}) ", GetAncestorPathQuery("LOCATION", "idLocation", sLocationFilter));
                sbQuery.Append(" )");
            }

            // A value of -1 turns the boss filter off. Any other id returns that user plus every
            // user whose idBossUser equals it; for example, 15 gives "( WFUSER.idUser = 15  OR
            // WFUSER.idBossUser= (15) )".
            if (idBossUser != -1)
            {
                sbQuery.Append(hasWhere ? " AND " : " WHERE ");
                hasWhere = true;
                sbQuery.AppendFormat("( WFUSER.idUser = {0} ", idBossUser);
                sbQuery.AppendFormat(" OR WFUSER.idBossUser= ({0}) ", idBossUser);
                sbQuery.Append(")");
            }

            // GROUP BY collapses the duplicate rows created by the joins, leaving one idUser and
            // fullName pair per user. ORDER BY then sorts the pairs by full name.
            sbQuery.Append(" GROUP BY WFUSER.idUser,WFUSER.fullName ");
            sbQuery.Append(" ORDER BY WFUSER.fullName ");

            return dataProvider.RunQuery(sbQuery.ToString(), "USERASSIGNCOUNT").Tables["USERASSIGNCOUNT"];
        }

        /// <summary>
        /// Normalizes a comma separated list of identifiers so that only integers reach the query
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string ToIdList(string values)
        {
            // Null or empty input is returned unchanged, which callers treat as no filter.
            if (string.IsNullOrEmpty(values))
                return values;

            // Each comma-separated piece is trimmed and parsed with int.Parse, which throws on
            // text, empty pieces or overflow. For example, "1,,2" fails on the empty piece.
            return string.Join(",", values.Split(',').Select(value => int.Parse(value.Trim())));
        }

        /// <summary>
        /// Retrieves the users list from a query in a parametrized SQL format
        /// </summary>
        /// <param name="query">Parametrized query to filter users</param>
        /// <param name="pageIndex">Index of the page to be retrieved</param>
        /// <param name="pageSize">Size of the page to be retrieved</param>
        /// <returns>Data table with the users</returns>
        public DataTable GetUsersForScim(ParametrizedSQL query, int pageIndex, int pageSize, string orderBy = "userName", string orderDirection = "ASC")
        {
            // The ORDER BY text is checked before it is put into the SQL, because it cannot be
            // bound as a parameter.
            string orderClause = BuildScimOrderClause(orderBy, orderDirection);
            // pageIndex starts at 1, and the offset is (pageIndex-1)*pageSize. For example,
            // pageIndex 3 with pageSize 20 skips 40 rows and returns rows 41 to 60. TotalCount
            // repeats on every row the number of rows matched by query.Query before paging.
            var consultQuery = $@"DECLARE
                        @PageSize INT = {pageSize},
                        @PageNum  INT = {pageIndex};
 
                        SELECT u.*, COUNT(1) OVER () TotalCount
	                    FROM WFUSER u 
                        {query.Query}     
                        ORDER BY {orderClause}
                        OFFSET (@PageNum-1)*@PageSize ROWS
                        FETCH NEXT @PageSize ROWS ONLY ";

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // On Oracle the session sort is set to BINARY_CI on this provider before the query
                // runs.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    dataProvider.ExecuteQuery("ALTER SESSION SET NLS_SORT=BINARY_CI");
                }

                // Binds every name and value pair from the parsed filter. Their names must match
                // the placeholders inside query.Query.
                foreach (var parameter in query.NamesAndParameters)
                {
                    // A value wrapped in single quotes that parses as a GUID once the quotes are
                    // trimmed is bound as a Guid parameter. A quoted non-GUID value, or an
                    // unquoted value, is bound unchanged.
                    if (parameter.Item2.ToString().EndsWith("'") && parameter.Item2.ToString().StartsWith("'"))
                    {
                        if (Guid.TryParse(parameter.Item2.ToString().Trim('\''), out var guidValue))
                        {
                            dataProvider.AddParameter(parameter.Item1, EDataType.Guid, 0, guidValue);
                        }
                        else
                        {
                            dataProvider.AddParameter(parameter.Item1, parameter.Item2);
                        }
                    }
                    else
                    {
                        dataProvider.AddParameter(parameter.Item1, parameter.Item2);
                    }
                }

                return dataProvider.RunQuery(consultQuery, "USERS").Tables["USERS"];
            }
        }

        public DataTable GetRolesForScim(ParametrizedSQL query, int pageIndex, int pageSize, string orderBy = "roleDisplayName", string orderDirection = "ASC")
        {
            // Uses the same paging as GetUsersForScim but over ROLE, with roleDisplayName as the
            // default sort. Every parameter is bound as given, with no GUID detection.
            string orderClause = BuildScimOrderClause(orderBy, orderDirection);
            var consultQuery = $@"DECLARE
                        @PageSize INT = {pageSize},
                        @PageNum  INT = {pageIndex};
 
                        SELECT u.*, COUNT(1) OVER () TotalCount
	                    FROM ROLE u 
                        {query.Query}     
                        ORDER BY {orderClause}
                        OFFSET (@PageNum-1)*@PageSize ROWS
                        FETCH NEXT @PageSize ROWS ONLY ";

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    dataProvider.ExecuteQuery("ALTER SESSION SET NLS_SORT=BINARY_CI");
                }

                foreach (var parameter in query.NamesAndParameters)
                {
                    dataProvider.AddParameter(parameter.Item1, parameter.Item2);
                }

                return dataProvider.RunQuery(consultQuery, "ROLES").Tables["ROLES"];
            }
        }

        /// <summary>
        /// Builds the "attribute direction" text for the SCIM ORDER BY after checking both parts.
        /// </summary>
        private static string BuildScimOrderClause(string orderBy, string orderDirection)
        {
            // Only letters, digits, underscore and dot are accepted in the sort attribute, so the
            // name can go into SQL as it is. A null or empty value throws ArgumentException.
            if (string.IsNullOrEmpty(orderBy) || !orderBy.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.'))
                throw new ArgumentException("Invalid sort attribute.", nameof(orderBy));

            // The direction is trimmed and upper-cased, and an empty value is allowed. For
            // example, ("userName", " desc ") gives "userName DESC", ("userName", null) gives
            // "userName ", and "down" throws.
            string direction = (orderDirection ?? string.Empty).Trim().ToUpperInvariant();
            if (direction.Length > 0 && direction != "ASC" && direction != "DESC")
                throw new ArgumentException("Invalid sort direction.", nameof(orderDirection));

            return orderBy + " " + direction;
        }

        /// <summary>
        /// Stages the records in a TMP_WFU table and updates matching WFUSER rows with a MERGE. The
        /// temp table is dropped in every outcome.
        /// </summary>
        private async Task<DataTable> UpdateUsersMassively(IEnumerable<UserSyncRecord> updateUsers, UserSynchronization userSync, bool useGuidUser)
        {
            IDataProvider dataProvider = null;
            // Builds the same tick-plus-thread-id suffix as GetUsersAlreadyExists, here used for
            // TMP_WFU.
            string uniqueString = string.Concat(DateTimeOffset.UtcNow.UtcTicks, Thread.CurrentThread.ManagedThreadId.ToString()).ToString();

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                //creates DataTable that reproduces Struct table WFUser in the database
                var wfuserTemp = CreateStructTempWFUserTable(userSync);

                int userRow = 0;
                // For updates, each row's idUser comes from the record's own IdUser. The records
                // must have distinct IdUser values, since idUser is the temp table's primary key.
                foreach (UserSyncRecord user in updateUsers)
                {
                    //loads data of users in DataTable
                    LoadDataInTemporaryWFUserTableForUpdate(userRow++, user, wfuserTemp);
                }
                // Creates TMP_WFU<suffix> and bulk copies the rows into it in its own committed
                // transaction before the MERGE runs.
                await populateWFUserTemporary(dataProvider, uniqueString, wfuserTemp, userSync);

                StringBuilder updateJoinWFU = new StringBuilder();
                // Every staging column becomes a SET item except idUser, guidUser and
                // baCreatedTime. The id, GUID and creation time of existing users are therefore
                // never overwritten here.
                foreach (DataColumn dataColumn in wfuserTemp.Columns)
                {
                    if (!dataColumn.ColumnName.Equals("idUser") && !dataColumn.ColumnName.Equals("guidUser") && !dataColumn.ColumnName.Equals("baCreatedTime"))
                    {
                        // idBossUser is updated only when at least one record has a Manager above
                        // -1. In that case, records whose Manager is 0 or negative write NULL,
                        // since their cell holds DBNull.
                        if (dataColumn.ColumnName.Equals("idBossUser"))
                        {
                            var userWithManager = updateUsers.Where(user => user.Manager > -1).Count();
                            if (userWithManager <= 0)
                            {
                                continue;
                            }
                        }
                        // Each item ends in a comma. For example, the columns fullName and
                        // userName give "WFU.fullName = WFUT.fullName, WFU.userName =
                        // WFUT.userName, ".
                        updateJoinWFU.Append("WFU." + dataColumn.ColumnName + " = WFUT." + dataColumn.ColumnName + ", ");
                    }
                }

                //execute update query in the database
                string joinCondition = "WFUT.domain = WFU.domain and WFUT.userName = WFU.userName";
                // Matching by guidUser replaces the default domain plus userName condition.
                if (useGuidUser)
                {
                    joinCondition = "WFUT.guidUser = WFU.guidUser";
                }

                // The closing self-assignment of baCreatedTime gives the SET list a last item
                // after the generated trailing comma, so the statement stays valid and the column
                // keeps its value. Only matched rows are updated; nothing is inserted or deleted.
                string strSql = $@"  MERGE WFUSER AS WFU
                                                USING TMP_WFU{uniqueString} AS WFUT 
                                                ON ({joinCondition})  
                                                WHEN MATCHED THEN 
                                                    UPDATE SET 
                                                        {updateJoinWFU.ToString()}                                                         
                                                        WFU.baCreatedTime = WFU.baCreatedTime;";
                // ExecuteQuery's result is used as the count of affected rows.
                int successValue = dataProvider.ExecuteQuery(strSql);

                if (successValue > 0)
                {
                    // A positive count returns the staging table, so the caller sees what was
                    // sent.
                    return wfuserTemp;
                }

                // When no row matched, an empty DataTable is returned.
                return new DataTable();
            }
            catch (Exception ex)
            {
                // Wraps any failure with the method name and keeps the original as the inner
                // exception.
                throw new UserSyncUpdateUserException("Method: UpdateUsersMassively - Exception: " + ex.Message, ex);
            }
            finally
            {
                //Delete temporary tables               
                if (dataProvider != null)
                {
                    // Drops the temp table in every outcome. The existence check skips the DROP
                    // when the table was never created.
                    dataProvider.ExecuteQuery(@"IF EXISTS(SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'TMP_WFU" + uniqueString + @"')
                                DROP TABLE TMP_WFU" + uniqueString);
                }
            }
        }

        /// <summary>
        /// Searches users by optional text, organization and state filters. When no filter is given
        /// at all, the rows are capped.
        /// </summary>
        public DataTable getUsersByUserName(string sDomain, string sUserName, string sUserFullName, string sOrganizationName, string sOrganizationIds, bool enabledUsers = false, bool enabledForAssignation = false)
        {
            IDataProvider dataProvider = null;

            // These two strings form the character map passed to TRANSLATE as @FromValue and
            // @ToValue. Each character in the first string is replaced by the character at the
            // same position in the second.
            const string sTablaOrigen = "ÁÉÍÓÚÀÈÌÒÙÂÊÎÔÛÃÕËÜÏáéíóúàèìòùâêîôûãõëüïÇç";
            const string sTablaDestino = "aeiouaeiouaoaeiouaeiouncAEIOUAEIOUAOAEIOUAEIOUCN";
            // When OracleTranslateQuery is "1", the text filters apply TRANSLATE to both the
            // column and the pattern, so characters in the map compare by their replacements.
            bool translateOracleQuery = CSettingsFactory.Settings["OracleTranslateQuery"] == "1";

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // withTop stays true only when no filter is given. Any domain, name, full name or
                // organization filter turns it off, and then no row limit is added.
                bool withTop = true;

                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    // On Oracle, NLS_COMP=linguistic together with NLS_SORT=BINARY_CI makes this
                    // query's LIKE comparisons ignore case. The finally block sets both back to
                    // BINARY.
                    dataProvider.ExecuteQuery("ALTER SESSION SET NLS_COMP=linguistic");
                    dataProvider.ExecuteQuery("ALTER SESSION SET NLS_SORT=BINARY_CI");
                }

                StringBuilder sbQuery = new StringBuilder("SELECT WFUSER.* ");
                sbQuery.Append(" FROM WFUSER ");

                if (!string.IsNullOrEmpty(sOrganizationName))
                {
                    withTop = false;
                    // An organization name filter needs ORG joined through USERORG. These inner
                    // joins drop users that have no organization.
                    sbQuery.Append(" inner join userorg on (wfuser.iduser = userorg.idUser) ");
                    sbQuery.Append(" inner join org on (userorg.idOrg = org.idOrg) ");
                }
                else if (!string.IsNullOrEmpty(sOrganizationIds))
                {
                    withTop = false;
                    // An id list uses a left outer join instead, so users without any organization
                    // can still qualify through the IS NULL branch further down.
                    sbQuery.Append(" left outer join userorg on (wfuser.iduser = userorg.idUser) ");
                }

                if (translateOracleQuery)
                {
                    if (!string.IsNullOrEmpty(sDomain) || !string.IsNullOrEmpty(sUserName) || !string.IsNullOrEmpty(sUserFullName))
                    {
                        withTop = false;
                        // The map parameters are bound once and shared by every TRANSLATE
                        // condition. They are bound only when some text filter will use them.
                        dataProvider.AddParameter("@FromValue", EDataType.Text, 4000, sTablaOrigen);
                        dataProvider.AddParameter("@ToValue", EDataType.Text, 4000, sTablaDestino);
                    }
                }

                // The WHERE always starts with the guidUser condition. Every later filter can
                // therefore begin with AND, and the Oracle row limit can be attached before ORDER
                // BY.
                sbQuery.Append(String.Format("WHERE wfuser.guidUser != '{0}' ", Guid.Empty));

                // enabledUsers and enabledForAssignation add plain equality checks and leave
                // withTop as it is.
                if (enabledUsers)
                {
                    sbQuery.Append(" AND enabled = 1 ");
                }

                if (enabledForAssignation)
                {
                    sbQuery.Append(" AND enabledForAssignation = 1 ");
                }

                if (!string.IsNullOrEmpty(sDomain))
                {
                    withTop = false;
                    // The filters are contains searches: the value is wrapped in %, so "corp"
                    // becomes "%corp%". Without TRANSLATE, Oracle compares upper-cased values and
                    // SQL Server uses a plain LIKE.
                    dataProvider.AddParameter("@Domain", EDataType.VarChar, 50, "%" + sDomain + "%");
                    if (!translateOracleQuery)
                    {
                        if (dataProvider.ProviderType == EProviderType.Oracle)
                        {
                            sbQuery.Append(" AND Upper(WFUSER.domain) LIKE Upper(@Domain)");
                        }
                        else
                        {
                            sbQuery.Append(" AND WFUSER.domain LIKE @Domain");
                        }

                    }
                    else
                    {
                        sbQuery.Append(" AND TRANSLATE(WFUSER.domain, @FromValue, @ToValue) LIKE TRANSLATE(@Domain, @FromValue, @ToValue)");
                    }
                }

                if (!string.IsNullOrEmpty(sUserName))
                {
                    withTop = false;
                    // The user name pattern is bound as Text with size 4001, matching how userName
                    // is bound elsewhere in this class.
                    dataProvider.AddParameter("@UserName", EDataType.Text, 4001, "%" + sUserName + "%");
                    if (!translateOracleQuery)
                    {
                        if (dataProvider.ProviderType == EProviderType.Oracle)
                        {
                            sbQuery.Append(" AND Upper(WFUSER.userName) LIKE Upper(@UserName)");
                        }
                        else
                        {
                            sbQuery.Append(" AND WFUSER.userName LIKE @UserName");
                        }
                    }
                    else
                    {
                        sbQuery.Append(" AND TRANSLATE(WFUSER.userName, @FromValue, @ToValue) LIKE TRANSLATE(@UserName, @FromValue, @ToValue)");
                    }
                }

                if (!string.IsNullOrEmpty(sUserFullName))
                {
                    withTop = false;
                    // The full name uses the same contains pattern and the same three comparison
                    // forms as domain and user name.
                    dataProvider.AddParameter("@FullName", EDataType.VarChar, 400, "%" + sUserFullName + "%");
                    if (!translateOracleQuery)
                    {
                        if (dataProvider.ProviderType == EProviderType.Oracle)
                        {
                            sbQuery.Append(" AND Upper(WFUSER.fullName) LIKE Upper(@FullName)");
                        }
                        else
                        {
                            sbQuery.Append(" AND WFUSER.fullName LIKE @FullName");
                        }
                    }
                    else
                    {
                        sbQuery.Append(" AND TRANSLATE(WFUSER.fullName, @FromValue, @ToValue) LIKE TRANSLATE(@FullName, @FromValue, @ToValue)");
                    }
                }

                if (!string.IsNullOrEmpty(sOrganizationName))
                {
                    withTop = false;
                    // The organization name is a contains search on org.orgName, compared
                    // upper-cased on Oracle.
                    dataProvider.AddParameter("@OrgName", EDataType.VarChar, 52, "%" + sOrganizationName + "%");
                    if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        sbQuery.Append(" AND Upper(org.orgName) LIKE Upper(@OrgName)");
                    }
                    else
                    {
                        sbQuery.Append(" AND org.orgName LIKE @OrgName");
                    }
                }
                else if (!string.IsNullOrEmpty(sOrganizationIds))
                {
                    withTop = false;
                    // Each comma-separated organization id becomes its own bound parameter.
                    // Together with the left join, a user matches when linked to one of those
                    // organizations or to none.
                    string orgInParameters = CDAUtil.BuildInParameters(dataProvider, "@Value0", EDataType.Int, 0, sOrganizationIds.Split(new char[] { ',' }));
                    sbQuery.AppendFormat(" AND (userorg.idOrg IN ({0})", orgInParameters);
                    sbQuery.Append(" OR userorg.idOrg IS NULL)");
                }

                // Sorting by iduser gives a stable order, and AddClauseTOPInQueryWithoutFilters
                // uses this exact text as its anchor.
                sbQuery.Append(" ORDER BY WFUSER.iduser");

                // The row cap is applied only when withTop is still true.
                String query = AddClauseTOPInQueryWithoutFilters(sbQuery.ToString(), withTop, dataProvider);
                return dataProvider.RunQuery(query, "USER").Tables["USER"];
            }
            finally
            {
                // On Oracle, the compare and sort settings are reset to BINARY after the query,
                // whether it succeeded or not.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    dataProvider.ExecuteQuery("ALTER SESSION SET NLS_COMP=BINARY");
                    dataProvider.ExecuteQuery("ALTER SESSION SET NLS_SORT=BINARY");
                }
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Add the limit top or rownum according to the provider
        /// </summary>
        /// <param name="query"></param>
        /// <param name="dataProvider"></param>
        /// <returns></returns>
        private string AddClauseTOPInQueryWithoutFilters(string query, bool withTop, IDataProvider dataProvider)
        {
            if (withTop)
            {
                // MAXIMUM_NUMBER_USER_TO_CONSULT sets the cap and defaults to 1000 when unset. The
                // value is put into the SQL text exactly as it is read.
                string parameterTop = CSettingsFactory.Settings["MAXIMUM_NUMBER_USER_TO_CONSULT"] ?? "1000";

                if (dataProvider.ProviderType == EProviderType.SqlServer)
                {
                    // On SQL Server the cap is inserted by replacing the exact "SELECT WFUSER.* "
                    // prefix with SELECT TOP(n), so callers must keep that prefix unchanged.
                    query = query.Replace("SELECT WFUSER.* ", "SELECT TOP(" + parameterTop + ") WFUSER.* ");
                }

                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    // On Oracle, ROWNUM < n is added before the ORDER BY. For example, 1000 allows
                    // at most 999 rows, while SQL Server's TOP(1000) allows 1000.
                    query = query.Replace(" ORDER BY WFUSER.iduser", " AND ROWNUM < " + parameterTop + " ORDER BY WFUSER.iduser ");
                }
            }
            // When withTop is false, or the provider is neither SQL Server nor Oracle, the query
            // is returned unchanged.
            return query;
        }

        /// <summary>
        /// Retrieves a userTable with the info of all users
        /// belonging to a certain position given a positionGuid
        /// </summary>
        /// <param name="positionGuid"></param>
        /// <returns></returns>
        public DataTable GetUsersByPosition(Guid positionGuid)
        {
            // Resolves the GUID through GetPositionId, then uses the id overload.
            int positionId = GetPositionId(positionGuid);
            return GetUsersByPosition(positionId);
        }

        /// <summary>
        /// Retrieves a userTable with the info of all users
        /// belonging to a certain position given a positionId
        /// </summary>
        /// <param name="iPositionId"></param>
        /// <returns></returns>
        public DataTable GetUsersByPosition(int positionId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT WFUSER.* ");
                sbQuery.Append(" FROM WFUSER INNER JOIN USERPOSITION ");
                sbQuery.Append(" ON WFUSER.idUser = USERPOSITION.idUser ");
                // Users whose guidUser is Guid.Empty are left out, as in the other user lookups.
                // The position id itself is bound as a parameter.
                sbQuery.Append(String.Format(" WHERE WFUSER.guidUser != '{0}' AND USERPOSITION.idPosition = @idPosition", Guid.Empty));
                dataProvider.AddParameter("@idPosition", EDataType.Int, 4, positionId);

                return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Retrieves a userTable with the info of all users
        /// belonging to a certain Role given a roleGuid
        /// </summary>
        /// <param name="roleGuid"></param>
        /// <returns></returns>
        public DataTable GetUsersByRole(Guid roleGuid)
        {
            IDataProvider dataProvider = null;

            try
            {
                // The role id is resolved before this provider opens, and the lookup disposes its
                // own provider.
                int roleId = GetRoleId(roleGuid);
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT WFUSER.* ");
                sbQuery.Append(" FROM WFUSER INNER JOIN USERROLE ");
                sbQuery.Append(" ON WFUSER.idUser = USERROLE.idUser ");
                sbQuery.Append(String.Format(" WHERE WFUSER.guidUser != '{0}' AND USERROLE.idRole = @idRole", Guid.Empty));
                dataProvider.AddParameter("@idRole", EDataType.Int, 4, roleId);

                return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Retrieves a userTable with the info of all users
        /// belonging to a certain Skill given a skillGuid
        /// </summary>
        /// <param name="skillGuid"></param>
        /// <returns></returns>
        public DataTable GetUsersBySkill(Guid skillGuid)
        {
            IDataProvider dataProvider = null;

            try
            {
                // The skill id is resolved through GetSkillId before the join query.
                int skillId = GetSkillId(skillGuid);
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT WFUSER.* ");
                sbQuery.Append(" FROM WFUSER INNER JOIN USERSKILL ");
                sbQuery.Append(" ON WFUSER.idUser = USERSKILL.idUser ");
                sbQuery.Append(String.Format(" WHERE WFUSER.guidUser != '{0}' AND USERSKILL.idSkill = @idSkill", Guid.Empty));
                dataProvider.AddParameter("@idSkill", EDataType.Int, 4, skillId);

                return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Retrieves a userTable with the info of all users
        /// belonging to a certain Organization given a orgGuid
        /// </summary>
        /// <param name="organizationGuid"></param>
        /// <returns></returns>
        public DataTable GetUsersByOrganization(Guid organizationGuid)
        {
            IDataProvider dataProvider = null;

            try
            {
                // The organization id is resolved through GetOrganizationId before the join query.
                int organizationId = GetOrganizationId(organizationGuid);
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT WFUSER.* ");
                sbQuery.Append(" FROM WFUSER INNER JOIN USERORG ");
                sbQuery.Append(" ON WFUSER.idUser = USERORG.idUser ");
                sbQuery.Append(String.Format(" WHERE WFUSER.guidUser != '{0}' AND USERORG.idOrg = @idOrg", Guid.Empty));

                dataProvider.AddParameter("@idOrg", EDataType.Int, 4, organizationId);

                return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets user info for a certain user!
        /// </summary>
        /// <param name="iUserId"></param>
        /// <returns>User info.</returns>
        public DataTable getUser(int iUserId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Selects all WFUSER columns for one id. No guidUser exclusion is applied here.
                string sbQuery = $"SELECT WFUSER.* FROM WFUSER " +
                                      " WHERE WFUSER.idUser = @iUserId";

                dataProvider.AddParameter("@iUserId", EDataType.Int, 4, iUserId);

                return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets user info for a certain user!
        /// </summary>
        /// <returns>User info.</returns>
        public DataTable getUser(Guid guidUser)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                StringBuilder sbQuery = new StringBuilder("SELECT WFUSER.* ");
                sbQuery.Append(" FROM WFUSER ");
                // Looks up by GUID. A caller passing Guid.Empty can therefore get the row the list
                // queries leave out.
                sbQuery.Append(" WHERE WFUSER.guidUser = @guidUser");

                dataProvider.AddParameter("@guidUser", EDataType.Guid, 0, guidUser);

                return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets user info for a user given his Username
        /// </summary>
        /// <returns>User info.</returns>
        public DataTable getUser(string sDomain, string sUserName)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                StringBuilder sbQuery = new StringBuilder("SELECT WFUSER.* ");
                sbQuery.Append(" FROM WFUSER ");
                // On Oracle the stored values are lower-cased, so they match the lower-cased
                // parameters whatever their case. On SQL Server the columns are compared as stored
                // against the lower-cased parameters.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    sbQuery.Append(" WHERE LOWER(WFUSER.userName) = @userName ");
                    sbQuery.Append(" AND LOWER(WFUSER.domain) = @domain ");
                }
                else
                {
                    sbQuery.Append(" WHERE WFUSER.userName = @userName ");
                    sbQuery.Append(" AND WFUSER.domain = @domain ");
                }
                // ToLower throws NullReferenceException when sUserName or sDomain is null.
                dataProvider.AddParameter("@userName", EDataType.Text, 4001, sUserName.ToLower());
                dataProvider.AddParameter("@domain", EDataType.Text, 4001, sDomain.ToLower());

                return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets user info for a user given his Username (no domain required)
        /// </summary>
        /// <returns>User info.</returns>
        public DataTable getUserByUserName(string userName)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                StringBuilder sbQuery = new StringBuilder("SELECT WFUSER.* ");
                sbQuery.Append(" FROM WFUSER ");
                // Compares the user name exactly as given, with no case conversion and no domain
                // condition, so users with that name in several domains all come back.
                sbQuery.Append(" WHERE WFUSER.userName = @userName ");
                dataProvider.AddParameter("@userName", EDataType.Text, 4001, userName);

                return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <returns>User info.</returns>
        public DataTable getUserByEmail(string email)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                StringBuilder sbQuery = new StringBuilder("SELECT WFUSER.* ");
                sbQuery.Append(" FROM WFUSER ");
                // One lower-cased value is compared with both contactEmail and userName, so a user
                // whose user name equals the given text also matches.
                sbQuery.Append(" WHERE lower(WFUSER.contactEmail) = @email ");
                sbQuery.Append(" OR lower(WFUSER.userName) = @email ");
                // email.ToLower throws when email is null.
                dataProvider.AddParameter("@email", EDataType.Text, 100, email.ToLower());

                return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets user preferences for the running user
        /// </summary>
        /// <returns>User info.</returns>
        public CUserPreference getUserPreferences(int iUserId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // idUser is selected twice, once aliased as idUserPref, because
                // CreateUserPreference reads both columns.
                StringBuilder sbQuery = new StringBuilder("SELECT idUser idUserPref, idUser, notifByEmail, notifByMessenger, notifByCell, contactEmail, contactMessenger, contactCell, wfClassAccessCacheExpiry, DelegateEnabled, idDelegate, idTimeZone, ");
                sbQuery.Append("idWorkingTimeSchema ");
                sbQuery.Append(" FROM WFUSER ");
                sbQuery.Append(" WHERE WFUSER.idUser  = @iUserId ");
                dataProvider.AddParameter("@iUserId", EDataType.Int, 4, iUserId);

                var dtUser = dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];

                // A user id with no row gives null instead of a preference object.
                return dtUser.Rows.Count > 0 ? this.CreateUserPreference(dtUser.Rows[0]) : null;
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets users contact email notify by email enable.
        /// </summary>
        /// <param name="usersId">List of users Id.</param>
        /// <returns>List contact users email.</returns>
        public HashSet<string> GetContactEmailsNotifyByEmailsEnable(HashSet<int> usersId)
        {
            var result = new HashSet<string>();

            // A null or empty id set returns an empty set without querying.
            if (usersId == null || usersId.Count == 0)
            {
                return result;
            }

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder sbQuery = new StringBuilder("select distinct(contactEmail) contactEmail from WFUSER ");
                // The ids are ints, so joining them into the IN list puts only numbers into the
                // SQL. For example, the set {3, 8} gives "idUser in (3,8)".
                sbQuery.Append("where idUser in (" + string.Join(",", usersId) + ") ");
                sbQuery.Append("and notifByEmail = 1 ");

                var usersData = dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];

                if (usersData.Rows.Count > 0)
                {
                    foreach (DataRow dr in usersData.Rows)
                    {
                        // Null or empty addresses are skipped, and the set keeps each remaining
                        // address once.
                        string contactEmail = UtilCommons.NullToString(dr["contactEmail"], "");

                        if (!string.IsNullOrEmpty(contactEmail))
                        {
                            result.Add(contactEmail);
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets  roles information for the specified user.
        /// </summary>
        /// <param name="iUserId">User identifier.</param>
        /// <returns>datatable with Role data.</returns>
        public DataTable getRoles(int iUserId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Joins ROLE and USERROLE through the WHERE clause. A user with no roles gives an
                // empty table.
                StringBuilder sbQuery = new StringBuilder(" SELECT ROLE.idRole, ROLE.roleName, ROLE.roleDisplayName, ROLE.guidRole ");
                sbQuery.Append(" FROM ROLE, USERROLE ");
                sbQuery.Append(" WHERE ROLE.idRole =  USERROLE.idRole ");
                sbQuery.Append(" AND USERROLE.idUser = @iUserId");

                dataProvider.AddParameter("@iUserId", EDataType.Int, 4, iUserId);

                return dataProvider.RunQuery(sbQuery.ToString(), "ROLE").Tables["ROLE"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets all the roles registered in the database
        /// </summary>
        /// <returns>DataTable with the Roles selected from database.</returns>
        public DataTable getRoles()
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT ROLE.idRole, ROLE.roleName, ROLE.roleDisplayName, ROLE.guidRole ");
                // Returns every role, ordered by roleName.
                sbQuery.Append(" FROM ROLE ORDER BY ROLE.roleName");
                return dataProvider.RunQuery(sbQuery.ToString(), "ROLE").Tables["ROLE"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets all skills for the specified user.
        /// </summary>
        /// <param name="iUserId">User identifier.</param>
        /// <returns>Resulting datatable</returns>
        public DataTable getSkills(int iUserId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" SELECT SKILL.idSkill, SKILL.guidSkill, SKILL.skillName, SKILL.skillDisplayName, SKILL.skillDisplayName ");
                sbQuery.Append(" FROM SKILL, USERSKILL ");
                sbQuery.Append(" WHERE ");
                // Returns the skills linked to the user through USERSKILL.
                sbQuery.Append(" SKILL.idSkill =  USERSKILL.idSkill ");
                sbQuery.Append(" AND USERSKILL.idUser = @iUserId ");
                dataProvider.AddParameter("@iUserId", EDataType.Int, 4, iUserId);

                return dataProvider.RunQuery(sbQuery.ToString(), "SKILL").Tables["SKILL"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets all Skills registered in the database
        /// </summary>
        /// <returns>Resulting datatable</returns>
        public DataTable getSkills()
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT SKILL.idSkill, SKILL.skillName, SKILL.skillDisplayName, SKILL.guidSkill ");
                // Returns every skill, ordered by skillName.
                sbQuery.Append(" FROM SKILL ORDER BY SKILL.skillName");
                return dataProvider.RunQuery(sbQuery.ToString(), "SKILL").Tables["SKILL"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets the Positions registered in the database
        /// </summary>
        /// <returns>Resulting datatable</returns>
        public DataTable getPositions()
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT ORGPOSITION.idPosition, ORGPOSITION.posName, ORGPOSITION.posDisplayName, ");
                sbQuery.Append(" ORGPOSITION.idParentPosition, ORGPOSITION.guidPosition ");
                // Returns every position with its parent id, ordered by posName.
                sbQuery.Append(" FROM ORGPOSITION ORDER BY ORGPOSITION.posName");

                return dataProvider.RunQuery(sbQuery.ToString(), "ORGPOSITION").Tables["ORGPOSITION"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets the Positions for the specified user.
        /// </summary>
        /// <param name="iUserId">User identifier.</param>
        /// <returns>Resulting datatable</returns>
        public DataTable getPositions(int iUserId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT ORGPOSITION.idPosition, ORGPOSITION.posName, ORGPOSITION.posDisplayName, ");
                sbQuery.Append(" ORGPOSITION.idParentPosition, ORGPOSITION.guidPosition ");
                sbQuery.Append(" FROM ORGPOSITION, USERPOSITION ");
                // Returns only the positions linked to the user.
                sbQuery.Append(" WHERE ORGPOSITION.idPosition = USERPOSITION.idPosition ");
                sbQuery.AppendFormat(" AND USERPOSITION.idUser = @iUserId ");
                dataProvider.AddParameter("@iUserId", EDataType.Int, 4, iUserId);

                return dataProvider.RunQuery(sbQuery.ToString(), "ORGPOSITION").Tables["ORGPOSITION"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets all Locations registered in the database
        /// </summary>
        /// <returns>Resulting datatable</returns>
        public DataTable getLocations()
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT LOCATION.idLocation, LOCATION.locName, ");
                sbQuery.Append(" LOCATION.idParentLocation ");
                // Returns every location with its parent id, ordered by locName.
                sbQuery.Append(" FROM LOCATION ORDER BY LOCATION.locName");

                return dataProvider.RunQuery(sbQuery.ToString(), "LOCATION").Tables["LOCATION"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets all Areas registered in the database
        /// </summary>
        /// <returns>Resulting datatable</returns>
        public DataTable getAreas()
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT AREA.idArea, AREA.areaName ");
                // Returns every area, ordered by areaName.
                sbQuery.Append(" FROM AREA ORDER BY AREA.areaName");

                return dataProvider.RunQuery(sbQuery.ToString(), "AREA").Tables["AREA"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets all information about an ROLE given a ID
        /// </summary>
        /// <param name="iRoleId"></param>
        /// <returns></returns>
        public DataTable getRole(int iRoleId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" SELECT ROLE.idRole, ROLE.roleName, ROLE.roleDisplayName, ROLE.guidRole ");
                sbQuery.Append(" FROM ROLE ");
                // Returns zero or more ROLE rows for the given id.
                sbQuery.Append(" WHERE ROLE.idRole = @iRoleId ");

                dataProvider.AddParameter("@iRoleId", EDataType.Int, 4, iRoleId);

                return dataProvider.RunQuery(sbQuery.ToString(), "ROLE").Tables["ROLE"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets all information about a Position given a ID
        /// </summary>
        /// <param name="iPositionId"></param>
        /// <returns></returns>
        public DataTable getPosition(int iPositionId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" SELECT ORGPOSITION.idPosition, ORGPOSITION.posName, ORGPOSITION.posDisplayName,");
                // Also returns idOrg and the parent id, which getPositions does not select.
                sbQuery.Append(" ORGPOSITION.idParentPosition , ORGPOSITION.idOrg, ORGPOSITION.guidPosition");
                sbQuery.Append(" FROM ORGPOSITION ");
                sbQuery.Append(" WHERE ORGPOSITION.idPosition = @idPosition");
                dataProvider.AddParameter("@idPosition", EDataType.Int, 0, iPositionId);

                return dataProvider.RunQuery(sbQuery.ToString(), "POSITION").Tables["POSITION"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets all information about a Location given a location ID
        /// </summary>
        /// <param name="idLocation"></param>
        /// <returns></returns>
        public CLocation getLocation(int idLocation)
        {
            // When UseCatalogCalendars is true, guidWorkCalendar is selected in place of
            // idWorkingTimeSchema. Convert.ToBoolean throws if the setting exists but is not
            // "true" or "false".
            bool useCatalogCalendars = System.Configuration.ConfigurationManager.AppSettings["UseCatalogCalendars"] != null && Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["UseCatalogCalendars"]);
            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT LOCATION.idLocation, LOCATION.locName, LOCATION.idParentLocation, LOCATION.idTimeZone, LOCATION.guidLocation,");
                sbQuery.Append(useCatalogCalendars ? " LOCATION.guidWorkCalendar" : " LOCATION.idWorkingTimeSchema");
                sbQuery.Append(" FROM LOCATION ");
                sbQuery.Append(" WHERE LOCATION.idLocation = @idLocation");

                // Bound without an explicit type, so the provider infers the type from the int.
                dataProvider.AddParameter("@idLocation", idLocation);

                // CreateLocation reads the first row, so a missing location makes Rows[0] throw.
                return CreateLocation(dataProvider.RunQuery(sbQuery.ToString(), "LOCATION").Tables["LOCATION"]);
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Get the organizations in which the users belongs
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>The organizations</returns>
        public ArrayList getOrganizations(int userId)
        {
            IDataProvider dataProvider = null;
            ArrayList organizations = new ArrayList();

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder("SELECT ORG.idOrg, ORG.orgName, ORG.orgCreationDate, ORG.idTimeZone, ");
                sbQuery.Append("ORG.idWorkingTimeSchema, ORG.idHolidaySchema ");
                sbQuery.Append(" , ORG.guidOrganization FROM ORG, USERORG ");
                // Joins ORG and USERORG for this user only.
                sbQuery.Append(" WHERE USERORG.idOrg = ORG.idOrg AND USERORG.idUser = @idUser");
                dataProvider.AddParameter("@idUser", userId);

                // Each joined row becomes a COrganization. The result is an untyped ArrayList,
                // empty when the user has no organization.
                foreach (DataRow dr in dataProvider.RunQuery(sbQuery.ToString(), "ORG").Tables["ORG"].Rows)
                {
                    COrganization organization = CreateOrganization(dr);
                    if (organization != null)
                        organizations.Add(organization);
                }

                return organizations;
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets all information about a Area given a area ID.
        /// </summary>
        /// <param name="iAreaId">The area identifier.</param>
        /// <returns></returns>
        public DataTable getArea(int iAreaId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" SELECT AREA.idArea, AREA.areaName, AREA.guidArea ");
                sbQuery.Append(" FROM AREA ");
                sbQuery.Append(" WHERE AREA.idArea = @iAreaId");
                // Returns the area row, including guidArea, for one id.
                dataProvider.AddParameter("@iAreaId", EDataType.Int, 0, iAreaId);

                return dataProvider.RunQuery(sbQuery.ToString(), "AREA").Tables["AREA"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets WF classes
        /// </summary>
        /// <returns>Resulting datatable</returns>
        public DataTable getWFClasses()
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder(" SELECT WFCLASS.idWfClass ");
                // Only the idWfClass column is returned, sorted by class name.
                sbQuery.Append(" FROM WFCLASS ORDER BY WFCLASS.wfClsName");
                return dataProvider.RunQuery(sbQuery.ToString(), "WFCLASS").Tables["WFCLASS"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets the available domains
        /// </summary>
        /// <returns></returns>
        public DataTable getAvailableDomains()
        {
            string showAllDomains = CSettingsFactory.Settings["ShowAllDomains"];
            string showDisabledDomains = CSettingsFactory.Settings["ShowDisabledDomains"];

            int intShowAllDomains = 0;
            int intShowDisabledDomains = 0;

            if (!string.IsNullOrEmpty(showAllDomains))
            {
                // ShowAllDomains goes through Convert.ToInt32, which throws on non-numeric text.
                // ShowDisabledDomains falls back to 0 through TryParse instead.
                intShowAllDomains = Convert.ToInt32(showAllDomains);
            }
            if (!string.IsNullOrEmpty(showDisabledDomains))
            {
                intShowDisabledDomains = int.TryParse(showDisabledDomains, out intShowDisabledDomains) ? intShowDisabledDomains : 0;
            }
            // Only the value 1 turns an exclusion off. For example, ShowAllDomains "1" with
            // ShowDisabledDomains unset gives getAvailableDomains(false, true): domains of all
            // users, but only from enabled rows.
            return getAvailableDomains(intShowAllDomains != 1, intShowDisabledDomains != 1);
        }

        /// <summary>
        /// Gets all available domains.
        /// </summary>
        /// <param name="excludeAdmonUser">if set to <c>true</c> [exclude admon user].</param>
        /// <param name="excludeDisabledDomains">if set to <c>true</c> [exclude disabled domains].</param>
        /// <returns>The available user domains</returns>
        public DataTable getAvailableDomains(bool excludeAdmonUser, bool excludeDisabledDomains = false)
        {
            IDataProvider dataProvider = null;
            // Builds fixed text conditions. WHERE 1=1 lets either one be appended with AND, so
            // with both flags the query ends in "WHERE 1=1 AND idUser <> 1 AND enabled = 1".
            string excludeIDUser = (excludeAdmonUser ? "AND idUser <> 1" : "");
            excludeIDUser += (excludeDisabledDomains ? " AND enabled = 1" : "");

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // DISTINCT returns each domain value once.
                string sbQuery = $" SELECT DISTINCT domain FROM WFUSER WHERE 1=1 {excludeIDUser}";
                return dataProvider.RunQuery(sbQuery.ToString(), "DOMAIN").Tables["DOMAIN"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets user culture
        /// </summary>
        /// <param name="iUserId">Id user</param>
        /// <returns>Resulting datatable</returns>
        public DataTable getUserCulture(int iUserId)
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                var sbQuery = new StringBuilder("SELECT LGLANGUAGE.cultureName");
                // This is an inner join, so a user whose language has no LGLANGUAGE row gives an
                // empty table.
                sbQuery.Append(" FROM WFUSER JOIN LGLANGUAGE ON WFUSER.language = LGLANGUAGE.idLgLanguage");
                sbQuery.Append(" WHERE WFUSER.idUser = @idUser");

                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);

                return dataProvider.RunQuery(sbQuery.ToString(), "USERCULTURE").Tables["USERCULTURE"];
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets the enabled users by user name.
        /// </summary>
        /// <param name="sUserName">Name of the s user.</param>
        /// <returns>The enabled users by username</returns>
        public DataTable GetEnabledUsersByUserNameForAuth(string sUserName)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // The name is a contains pattern. The query text comes from GetQueryForAuthUsers,
                // which uses the same @UserName placeholder for both providers.
                dataProvider.AddParameter("@UserName", EDataType.Text, 4000, "%" + sUserName + "%");
                return dataProvider.RunQuery(this.GetQueryForAuthUsers(dataProvider), "USER").Tables["USER"];
            }
        }

        /// <summary>
        /// Gets the query for authentication users.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <returns>The query for authentication users</returns>
        internal string GetQueryForAuthUsers(IDataProvider dataProvider)
        {
            StringBuilder query = new StringBuilder("SELECT");
            // Returns up to 20 enabled users, ordered by name length and then by name. Oracle
            // compares upper-cased values.
            if (dataProvider.ProviderType == EProviderType.Oracle)
            {
                query.Append(" domain, userName FROM wfuser WHERE enabled = 1 AND UPPER(userName) LIKE UPPER(@UserName) AND ROWNUM <= 20 order by LENGTH(userName), userName");
            }
            else
            {
                query.Append(" TOP 20 domain, userName FROM wfuser WHERE enabled = 1 AND userName LIKE @UserName order by len(userName), userName");
            }

            return query.ToString();
        }

        /// <summary>
        /// Gets  all ancestor identifiers.
        /// </summary>
        /// <param name="sTable">Name of the table.</param>
        /// <param name="sKeyName">Name of the key.</param>
        /// <param name="sValues">The values.</param>
        /// <returns>The ancestor path query</returns>
        public string GetAncestorPathQuery(string sTable, string sKeyName, string sValues)
        {
            StringBuilder query = new StringBuilder();
            // Builds one descendant subquery per comma-separated value and joins them with UNION;
            // for example, "3,7" gives the subquery for 3, then UNION, then the one for 7. The
            // values are copied into the SQL unchanged, so callers pass lists already reduced to
            // integers, as GetUsers does through ToIdList.
            foreach (var sValue in sValues.Split(new char[] { ',' }))
            {
                ////Validates if the string of data is the first element
                if (query.Length != 0)
                {
                    query.Append("UNION ");
                }
                // The UNION separator goes in front of every subquery except the first, because
                // the builder is still empty before the first one is added.
                query.Append(GetSingleAncestorPathQuery(sTable, sKeyName, sValue));
            }

            return query.ToString();
        }

        /// <summary>
        /// Gets  single ancestor path query
        /// </summary>
        /// <param name="sTable">Name of the table.</param>
        /// <param name="sKeyName">Name of the key.</param>
        /// <param name="sKeyValue">The key value.</param>
        /// <returns>Query string with the single ancestor path query</returns>
        public string GetSingleAncestorPathQuery(string sTable, string sKeyName, string sKeyValue)
        {
            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT {0} ", sKeyName);
            query.AppendFormat("FROM {0} ", sTable);
            query.Append("WHERE ancestorPath LIKE (");

            // Selects rows whose ancestorPath starts with the given row's own path, then its id,
            // then a dot, using the provider's concatenation symbol. For example, if row 3 has
            // ancestorPath "1.", the pattern is "1.3.%", which matches rows below 3 but not row 3
            // itself.
            query.AppendFormat("SELECT ancestorPath{0}CAST({1} AS VARCHAR(150)){0}'.%' FROM {2}",
                                CDAUtil.DatabaseProperties.ConcatSymbol, sKeyName, sTable);
            // The key value is placed into the text as given.
            query.AppendFormat(" WHERE {0} = {1} )", sKeyName, sKeyValue);

            return query.ToString();
        }

        /// <summary>
        /// Gets all users
        /// </summary>
        /// <returns></returns>
        public DataTable GetUsers(string domain = null, bool? active = null)
        {
            //ByDba*/Wrapper: In case of an exception the NLS property is always setted on BINARY/*FIN*/
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // On Oracle the session sort is case-insensitive only while this query runs,
                    // and the inner finally resets it.
                    if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        dataProvider.ExecuteQuery("ALTER SESSION SET NLS_SORT=BINARY_CI");
                    }

                    StringBuilder sbQuery = new StringBuilder(" SELECT WFUSER.* FROM WFUSER ");
                    sbQuery.Append(" WHERE WFUSER.guidUser != @guidUser ");
                    // The empty-GUID exclusion is bound here as a Guid parameter, not written as a
                    // literal as in the other lookups.
                    dataProvider.AddParameter("@guidUser", EDataType.Guid, 0, Guid.Empty);

                    if (!String.IsNullOrEmpty(domain))
                    {
                        sbQuery.Append(" AND WFUSER.domain = @domain ");
                        // The domain parameter is sized by DOMAIN_LENGTH, which loads the
                        // attribute length on first use.
                        dataProvider.AddParameter("@domain", EDataType.VarChar, DOMAIN_LENGTH, domain);
                    }

                    // A null active value returns enabled and disabled users alike.
                    if (active.HasValue)
                    {
                        sbQuery.Append(" AND WFUSER.enabled = @active ");
                        dataProvider.AddParameter("@active", EDataType.Boolean, 0, active);
                    }

                    sbQuery.Append(" ORDER BY WFUSER.domain, WFUSER.userName ASC ");

                    return dataProvider.RunQuery(sbQuery.ToString(), "USER").Tables["USER"];
                }
                finally
                {
                    if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        dataProvider.ExecuteQuery("ALTER SESSION SET NLS_SORT=BINARY");
                    }
                }
            }
        }

        /// <summary>
        /// Gets users count
        /// </summary>
        /// <returns></returns>
        public int getUsersCount()
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                string sQuery;

                // Counts at most 101 rows, because both Oracle's rownum<102 and SQL Server's TOP
                // 101 cap the subquery. For example, 250 users give 101 and 40 users give 40.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    sQuery = "SELECT COUNT(*) FROM (SELECT 1 usersCount FROM WFUSER WHERE rownum<102) SubUsersCount";
                }
                else
                {
                    sQuery = "SELECT COUNT(*) FROM (SELECT TOP 101 1 usersCount FROM WFUSER) SubUsersCount";
                }

                return Convert.ToInt32(dataProvider.RunQueryScalar(sQuery.ToString()));
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets only 101 active users
        /// </summary>
        /// <returns></returns>
        public int getActiveUsersCount()
        {
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                string sQuery;

                // Uses the same cap of 101, counting only rows whose enabled flag matches the
                // bound true value.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    sQuery = "SELECT COUNT(*) FROM (SELECT 1 usersCount FROM WFUSER WHERE enabled = @enabled AND rownum<102) SubUsersCount";
                }
                else
                {
                    sQuery = "SELECT COUNT(*) FROM (SELECT TOP 101 1 usersCount FROM WFUSER WHERE enabled = @enabled) SubUsersCount";
                }

                dataProvider.AddParameter("@enabled", EDataType.Boolean, 0, true);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sQuery.ToString()));
            }
            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        private CLocation CreateLocation(DataTable locationData)
        {
            // Reads the first row, so the table must not be empty. Nullable parent, zone and
            // schema ids become 0.
            DataRow locationRow = locationData.Rows[0];
            int idLocation = Convert.ToInt32(locationRow["idLocation"]);
            // The location GUID is kept as text, as the CLocation constructor takes it.
            string guidLocation = locationRow["guidLocation"].ToString();
            string locationName = locationRow["locName"].ToString();
            int idParentLocation = UtilCommons.NullToInt(locationRow["idParentLocation"], 0);
            int idTimeZone = UtilCommons.NullToInt(locationRow["idTimeZone"], 0);
            int idWorkingTimeSchema = UtilCommons.NullToInt(locationRow["idWorkingTimeSchema"], 0);

            return new CLocation(idLocation, locationName, idParentLocation, idWorkingTimeSchema, idTimeZone, guidLocation);
        }

        private COrganization CreateOrganization(DataRow org)
        {
            // idOrg and orgCreationDate must not be null, since Convert throws on DBNull. The
            // nullable schema and zone ids become 0.
            int idOrg = Convert.ToInt32(org["idOrg"]);
            DateTime creationDate = Convert.ToDateTime(org["orgCreationDate"]);
            string orgName = org["orgName"].ToString();
            int idTimeZone = UtilCommons.NullToInt(org["idTimeZone"], 0);
            int idWorkingTimeSchema = UtilCommons.NullToInt(org["idWorkingTimeSchema"], 0);
            int idHolidaySchema = UtilCommons.NullToInt(org["idHolidaySchema"], 0);

            // The guidOrganization column must hold a valid GUID string, or the Guid constructor
            // throws.
            return new COrganization(idOrg, orgName, creationDate, idHolidaySchema, idWorkingTimeSchema, idTimeZone, new Guid(org["guidOrganization"].ToString()));
        }

        private CUserPreference CreateUserPreference(DataRow userPreferenceRow)
        {
            // Null notification flags read as false, a null cache expiry reads as
            // DateTime.MaxValue, and contact fields default to empty strings.
            int idUser = Convert.ToInt32(userPreferenceRow["idUser"].ToString());

            return new CUserPreference(
                Convert.ToInt32(userPreferenceRow["idUserPref"]),
                Convert.ToBoolean(userPreferenceRow["notifByEmail"] == DBNull.Value ? false : userPreferenceRow["notifByEmail"]),
                Convert.ToBoolean(userPreferenceRow["notifByMessenger"] == DBNull.Value ? false : userPreferenceRow["notifByMessenger"]),
                Convert.ToBoolean(userPreferenceRow["notifByCell"] == DBNull.Value ? false : userPreferenceRow["notifByCell"]),
                UtilCommons.NullToString(userPreferenceRow["contactEmail"], ""),
                UtilCommons.NullToString(userPreferenceRow["contactMessenger"], ""),
                UtilCommons.NullToString(userPreferenceRow["contactCell"], ""),
                userPreferenceRow["wfClassAccessCacheExpiry"] == DBNull.Value ? DateTime.MaxValue : DateTime.Parse(userPreferenceRow["wfClassAccessCacheExpiry"].ToString()),
                idUser,
                UtilCommons.NullToInt(userPreferenceRow["idWorkingTimeSchema"], 0),
                UtilCommons.NullToInt(userPreferenceRow["idTimeZone"], 0));
        }

        private async Task<string> GetInsertUserOrgSQLScript(long idOrg, long idUser)
        {
            // Formats the ids straight into an INSERT on [dbo].[USERORG]. Both are numbers, so the
            // text holds only digits. The method has no await, so its task is already complete
            // when returned.
            return string.Format(@"INSERT INTO [dbo].[USERORG]
                       ([idOrg]
                       ,[idUser])
                  VALUES
                       ({0},
                       {1})
                ", idOrg, idUser);
        }

        private async Task<string> GetInsertUserRoleSQLScript(int idRole, long idUser)
        {
            // Builds the same form of INSERT for [dbo].[USERROLE]. The role id is an int and the
            // user id a long.
            return string.Format(@"INSERT INTO [dbo].[USERROLE]
                       ([idRole]
                       ,[idUser])
                  VALUES
                       ({0},
                       {1})
                ", idRole, idUser);
        }

        private DataTable CreateStructTempWFUserTable(UserSynchronization userSync)
        {
            // The base columns follow WFUSER. enabled is a short holding 0 or 1, and both
            // timestamps are longs holding Unix milliseconds, as LoadDataInTemporaryWFUserTable
            // fills them.
            DataTable wfuserTable = new DataTable();
            wfuserTable.Columns.Add("idUser", typeof(long));
            wfuserTable.Columns.Add("fullName", typeof(string));
            wfuserTable.Columns.Add("userName", typeof(string));
            wfuserTable.Columns.Add("domain", typeof(string));
            wfuserTable.Columns.Add("enabled", typeof(short));
            wfuserTable.Columns.Add("contactEmail", typeof(string));
            wfuserTable.Columns.Add("contactCell", typeof(string));
            wfuserTable.Columns.Add("contactMessenger", typeof(string));
            wfuserTable.Columns.Add("idBossUser", typeof(long));
            wfuserTable.Columns.Add("guidUser", typeof(Guid));
            wfuserTable.Columns.Add("baCreatedTime", typeof(long));
            wfuserTable.Columns.Add("baLastUpdated", typeof(long));

            // Only extended definitions add columns. Any definition whose lower-cased target
            // attribute is in the SCIM main or excluded lists is skipped.
            foreach (Definition definition in userSync.Definitions.Where(x => x.IsExtended))
            {
                string targetAttribute = definition.TargetAttribute.ToLower();
                if (ScimConstants.MAIN_ATTRIBUTES.Contains(targetAttribute) || ScimConstants.EXCLUDED_ATTRIBUTES.Contains(targetAttribute))
                    continue;

                // Type names match only in lower case: "smallinteger" gives a short column, while
                // "SmallInteger" falls to the default and becomes a string column. The column
                // keeps TargetAttribute's original casing, and a name already present makes
                // Columns.Add throw DuplicateNameException.
                switch (definition.Type)
                {
                    case "biginteger":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(long));
                        break;
                    case "string":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(string));
                        break;
                    case "boolean":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(short));
                        break;
                    case "currency":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(decimal));
                        break;
                    case "datetime":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(DateTime));
                        break;
                    case "decimal":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(decimal));
                        break;
                    case "extendedtext":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(string));
                        break;
                    case "float":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(double));
                        break;
                    case "integer":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(int));
                        break;
                    case "real":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(decimal));
                        break;
                    case "smallinteger":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(short));
                        break;
                    case "tinyinteger":
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(byte));
                        break;
                    default:
                        wfuserTable.Columns.Add(definition.TargetAttribute, typeof(string));
                        break;
                }
            }

            return wfuserTable;
        }

        private DataTable CreateStructTempUserOrgTable()
        {
            // The staging table for USERORG has idOrg and idUser, both long.
            return new DataTable
            {
                Columns = { { "idOrg", typeof(long) }, { "idUser", typeof(long) } }
            };
        }

        private DataTable CreateStructTempUserNamesTable()
        {
            // The column names match the TMP_UNT table and the mappings in
            // CreateBulkCopyForUserExists. guidUser is held as text here.
            return new DataTable
            {
                Columns =
                {
                    { "idUser", typeof(long) },
                    { "userName", typeof(string) },
                    { "domain", typeof(string) },
                    { "guidUser", typeof(string) },
                    { "enabled", typeof(bool) },
                    { "contactMessenger", typeof(string) }
                }
            };
        }

        private void LoadDataInTempUserNamesTable(UserSyncRecord user, DataTable userNamesTable, int idUser)
        {
            try
            {
                // Adds one record as a row of the names table.
                DataRow userRow = userNamesTable.NewRow();
                userRow["idUser"] = idUser;
                // userName and domain are trimmed, so the join in GetUsersAlreadyExists compares
                // trimmed values. A null name or domain throws, and the rethrown exception carries
                // only the message, with no inner exception.
                userRow["userName"] = user.UserName.Trim();
                userRow["domain"] = user.Domain.Trim();
                userRow["guidUser"] = user.GuidUser.ToString();
                userRow["enabled"] = user.Enabled;
                userRow["contactMessenger"] = user.ContactMessenger;
                userNamesTable.Rows.Add(userRow);
            }
            catch (Exception ex)
            {
                throw new Exception("Method: LoadDataStructUserAccounts - Exception:" + ex.Message);
            }
        }

        private void LoadDataInTemporaryWFUserTableForCreation(long idUser, UserSyncRecord user, DataTable dataWFUser)
        {
            // Creation passes the reserved id in and asks for a fresh GUID and creation time.
            LoadDataInTemporaryWFUserTable(idUser, user, dataWFUser, true);
        }

        private void LoadDataInTemporaryWFUserTableForUpdate(long idUser, UserSyncRecord user, DataTable dataWFUser)
        {
            // Update passes isCreate as false, so the record's own ids are kept.
            LoadDataInTemporaryWFUserTable(idUser, user, dataWFUser, false);
        }

        private void LoadDataInTemporaryWFUserTable(long idUser, UserSyncRecord user, DataTable dataWFUser, bool isCreate)
        {
            try
            {
                DataRow userRow = dataWFUser.NewRow();
                // guidUser first takes the record's GUID. For creation it is replaced below by a
                // new one.
                userRow["guidUser"] = user.GuidUser.ToString();
                userRow["userName"] = user.UserName.Trim();
                // Creation uses the id reserved from the key generator. Update keeps the record's
                // own IdUser instead of the idUser argument.
                userRow["idUser"] = isCreate ? idUser : user.IdUser;
                userRow["fullName"] = user.FullName;
                userRow["domain"] = user.Domain;
                userRow["enabled"] = user.Enabled ? 1 : 0;
                userRow["contactEmail"] = user.ContactEmail;
                userRow["contactCell"] = user.ContactCell;
                userRow["contactMessenger"] = user.ContactMessenger;
                // baLastUpdated is stamped with the current UTC time in Unix milliseconds on every
                // load.
                userRow["baLastUpdated"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

                // A Manager of 0 writes NULL, and a positive Manager writes the boss id. A
                // negative Manager leaves the cell unset, which a new DataRow holds as DBNull.
                if (user.Manager == 0)
                {
                    userRow["idBossUser"] = DBNull.Value;
                }
                else if (user.Manager > 0)
                {
                    userRow["idBossUser"] = user.Manager;
                }

                // New users get a new GUID and a creation time. Updates leave baCreatedTime empty,
                // and UpdateUsersMassively never copies that column back.
                if (isCreate)
                {
                    userRow["guidUser"] = Guid.NewGuid();
                    userRow["baCreatedTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                }

                DataTable userProperties = user.UserProperties;
                if (userProperties != null)
                {
                    foreach (DataRow propertyRow in userProperties.Rows)
                    {
                        // Properties named UserId are skipped.
                        if (propertyRow["propertyName"].ToString() == "UserId")
                            continue;

                        string value = propertyRow["value"].ToString();
                        // Boolean properties are normalized to "1" or "0": "True", "true" and "1"
                        // give "1", and anything else gives "0". An empty boolean value therefore
                        // becomes "0", not NULL.
                        if ("boolean".Equals(propertyRow["dataType"].ToString()))
                        {
                            value = value.ToLower().Equals("true") || value.ToLower().Equals("1") ? "1" : "0";
                        }

                        // Other empty values are written as DBNull.
                        if (string.IsNullOrEmpty(value))
                        {
                            userRow[propertyRow["propertyName"].ToString()] = DBNull.Value;
                        }
                        else
                        {
                            // Non-empty text is assigned to the column named by the property, and
                            // DataRow converts it to that column's type. A value it cannot
                            // convert, such as "abc" for an int column, or a name with no matching
                            // column, throws and is rewrapped below.
                            userRow[propertyRow["propertyName"].ToString()] = value;
                        }
                    }
                }

                dataWFUser.Rows.Add(userRow);
            }
            catch (Exception ex)
            {
                throw new Exception("Method: LoadDataStructUserAccounts - Exception:" + ex.Message);
            }
        }

        private void LoadDataInTempUserOrgTable(long idUser, DataTable dataUserOrg)
        {
            try
            {
                DataRow userOrgRow = dataUserOrg.NewRow();
                // Every row links the user to organization id 1.
                userOrgRow["idOrg"] = 1;
                userOrgRow["idUser"] = idUser;
                dataUserOrg.Rows.Add(userOrgRow);
            }
            catch (Exception ex)
            {
                throw new Exception("Method: LoadDataStructUserAccounts - Exception:" + ex.Message);
            }
        }

        private SqlBulkCopy CreateBulkCopyForUserExists(SqlConnection sqlConnection, SqlTransaction transaction, string destinationTable)
        {
            // The destination is "dbo." plus the upper-cased table name, and columns are mapped by
            // name, so the order of the DataTable columns does not matter.
            return new SqlBulkCopy(sqlConnection, SqlBulkCopyOptions.Default, transaction)
            {
                DestinationTableName = "dbo." + destinationTable.ToUpper(),
                ColumnMappings =
                {
                    { "idUser", "idUser" },
                    { "userName", "userName" },
                    { "domain", "domain" },
                    { "guidUser", "guidUser" },
                    { "enabled", "enabled" },
                    { "contactMessenger", "contactMessenger" }
                }
            };
        }

        private SqlBulkCopy CreateBulkCopyForWFUser(SqlConnection sqlConnection, SqlTransaction transaction, string destinationTable, DataTable table)
        {
            SqlBulkCopy bulkCopy = new SqlBulkCopy(sqlConnection, SqlBulkCopyOptions.Default, transaction)
            {
                DestinationTableName = "dbo." + destinationTable.ToUpper()
            };

            // Maps every DataTable column, base and extended alike, to a destination column of the
            // same name, so each one must exist in the destination table.
            foreach (DataColumn column in table.Columns)
            {
                bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
            }

            return bulkCopy;
        }

        private SqlBulkCopy CreateBulkCopyForUserOrg(SqlConnection sqlConnection, SqlTransaction transaction, string destinationTable)
        {
            // Maps the two USERORG columns by name into the upper-cased destination.
            return new SqlBulkCopy(sqlConnection, SqlBulkCopyOptions.Default, transaction)
            {
                DestinationTableName = "dbo." + destinationTable.ToUpper(),
                ColumnMappings = { { "idOrg", "idOrg" }, { "idUser", "idUser" } }
            };
        }

        private string GetSqlIdKeyGenerator(string table, int stackSize)
        {
            // Builds a batch that calls spBA_DB_KeyGenerator with the generator name and stack
            // size and returns its @NextSequenceValue output as one bigint column named Response.
            // The caller reads it with RunQueryScalar and casts it to long.
            return string.Format(@" DECLARE @WFUserNextSequenceValue bigint;

                      EXEC spBA_DB_KeyGenerator
                            @GeneratorName = N'{0}',
                            @StackSize = {1},
                            @NextSequenceValue = @WFUserNextSequenceValue OUTPUT;

                      SELECT @WFUserNextSequenceValue as N'Response';", table, stackSize);
        }

        private string GetCreateTmpWFUTableSQL(string uniqueString, UserSynchronization userSync)
        {
            // Collects the extended column definitions. Each one ends with a comma so it fits
            // inside the fixed column list, ahead of guidUser.
            StringBuilder extendedColumns = new StringBuilder();

            foreach (Definition definition in userSync.Definitions.Where(x => x.IsExtended))
            {
                // Only a definition whose target attribute is exactly "idUser" is skipped here.
                if (definition.TargetAttribute == "idUser")
                    continue;

                // Each entry takes the form " [attr] [type],", for example " [extra]
                // [nvarchar](4000)," for the string type. Unknown types also become
                // nvarchar(4000).
                extendedColumns.Append(" [" + definition.TargetAttribute + "] ");
                switch (definition.Type)
                {
                    case "biginteger":
                        extendedColumns.Append("[bigint],");
                        break;
                    case "boolean":
                        extendedColumns.Append("[bit],");
                        break;
                    case "currency":
                        extendedColumns.Append("[money],");
                        break;
                    case "datetime":
                        extendedColumns.Append("[datetime],");
                        break;
                    case "decimal":
                        extendedColumns.Append("[decimal],");
                        break;
                    case "extendedtext":
                        extendedColumns.Append("[ntext],");
                        break;
                    case "float":
                        extendedColumns.Append("[float],");
                        break;
                    case "integer":
                        extendedColumns.Append("[int],");
                        break;
                    case "real":
                        extendedColumns.Append("[real],");
                        break;
                    case "smallinteger":
                        extendedColumns.Append("[smallint],");
                        break;
                    case "string":
                        extendedColumns.Append("[nvarchar](4000),");
                        break;
                    case "tinyinteger":
                        extendedColumns.Append("[tinyint],");
                        break;
                    default:
                        extendedColumns.Append("[nvarchar](4000),");
                        break;
                }
            }

            // domain is sized with DOMAIN_LENGTH. idUser is the primary key, so the staged rows
            // must have distinct ids.
            return string.Format(@"CREATE TABLE TMP_WFU{0} ( [idUser] [int], 
                                                        [fullName] [nvarchar](200), 
                                                        [userName] [nvarchar](100), 
                                                        [domain] [nvarchar]({1}), 
                                                        [enabled] [bit], 
                                                        [contactEmail] [nvarchar](100), 
                                                        [contactCell] [nvarchar](20),
                                                        [contactMessenger] [nvarchar](100),
                                                        [idBossUser] [int],
                                                        {2}
                                                        [guidUser] [uniqueidentifier], 
                                                        [baCreatedTime] [bigint],
                                                        [baLastUpdated] [bigint],
                                                        PRIMARY KEY ([idUser]))", uniqueString, DOMAIN_LENGTH, extendedColumns.ToString());
        }

        private async Task populateWFUserTemporary(IDataProvider dataProvider, string uniqueString, DataTable wfuserTemp, UserSynchronization userSync)
        {
            // Opens a SqlConnection from the provider's connection string for the bulk copy.
            using (SqlConnection sqlConnection = new SqlConnection(dataProvider.ConnectionString))
            {
                sqlConnection.Open();

                using (SqlTransaction transaction = sqlConnection.BeginTransaction())
                {
                    try
                    {
                        // The temp table is created through dataProvider, while the rows go in
                        // through this connection's transaction.
                        dataProvider.ExecuteQuery(GetCreateTmpWFUTableSQL(uniqueString, userSync));
                        // The bulk copy maps the staging columns by name into TMP_WFU<suffix>, so
                        // the table created above must contain each of them.
                        await InsertDataInTableWithBulkcopyAsync(CreateBulkCopyForWFUser(sqlConnection, transaction, "TMP_WFU" + uniqueString, wfuserTemp), sqlConnection, wfuserTemp).ConfigureAwait(false);
                        // The commit happens before the caller's MERGE reads the table.
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        // On failure the bulk copy is rolled back and the error rethrown with
                        // throw;, which keeps the original stack trace. UpdateUsersMassively then
                        // drops the table in its finally block.
                        transaction.Rollback();
                        sqlConnection.Close();
                        throw;
                    }
                }

                sqlConnection.Close();
            }
        }

        private async Task InsertDataInTableWithBulkcopyAsync(SqlBulkCopy sqlBulkCopy, SqlConnection sqlConnection, DataTable dataTable)
        {
            // Each operation has a 120-second timeout, and rows go in batches of 10000. For
            // example, 25000 rows are sent as 10000, 10000 and 5000.
            sqlBulkCopy.BulkCopyTimeout = 120;
            sqlBulkCopy.BatchSize = 10000;
            // Writes every row of the DataTable through the given bulk copy, whose connection and
            // transaction were set when it was created.
            await sqlBulkCopy.WriteToServerAsync(dataTable).ConfigureAwait(false);
        }

        private async void InsertRoleUser(UserSyncRecord user, IDataProvider dataProvider)
        {
            // Does nothing when Roles is null or empty. Otherwise it runs one INSERT per role id,
            // paired with the user's IdUser.
            if (user.Roles != null && user.Roles.Count > 0)
            {
                foreach (int role in user.Roles)
                {
                    string sqlScript = await GetInsertUserRoleSQLScript(role, user.IdUser);
                    dataProvider.ExecuteQuery(sqlScript);
                }
            }
        }

        /// <summary>
        /// Maps the same lower-case type names used by the staging-table builders to EDataType
        /// values. The method has no await, so the returned task is already complete.
        /// </summary>
        public async Task<EDataType> ParseUserSyncDefinitionToPrirenorDataType(string attribType)
        {
            switch (attribType)
            {
                case "biginteger":
                    return EDataType.BigInt;

                case "string":
                    return EDataType.VarChar;

                case "boolean":
                    return EDataType.Boolean;

                case "currency":
                    return EDataType.Money;

                case "datetime":
                    return EDataType.DateTime;

                case "decimal":
                    return EDataType.Decimal;

                case "extendedtext":
                    return EDataType.Text;

                case "float":
                    return EDataType.Float;

                case "integer":
                    return EDataType.Int;

                case "real":
                    return EDataType.Real;

                case "smallinteger":
                    return EDataType.SmallInt;

                case "tinyinteger":
                    return EDataType.TinyInt;

                default:
                    // Unknown or differently cased type names map to VarChar.
                    return EDataType.VarChar;
            }
        }
    }
}
