/*
 * Writes authentication events to the AUTHLOG table through a stored procedure and reads them
 * back, either as a filtered, paged listing or as per-user lookups of the latest lock,
 * failed-login and previous-login events. For the listing, the filter builder adds its parameters
 * to the same data provider that then runs the query, so the filter must be built before RunQuery
 * on that provider. Paging happens in memory: the whole filtered result set is fetched, TotalPages
 * is written back into the caller's PaginationInfo, and only the current page's rows become
 * AuthLogInfo objects. The write method and the per-user lookups rethrow ProviderException as
 * DataAccessException with the query-not-executed code.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection;
using Prirenor.Interfaces.AuthLog;
using PrireNor.Log.Loggers;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Interfaces;
using PrireNor.Defs;
using PrireNor.Log.ExceptionManagement;
using PrireNor.Log.ExceptionManagement.DA;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace PrireNor.Log.DA.LocalSQL
{
    public class AuthLogDA : AuthLogService, ILoggerService
    {
        #region ILoggerService Members

        /// <summary>
        /// Every string is swapped for an empty string when null. The boolean before the value is
        /// true for idUser 0 and for a None subtype, the same kind of flag ArchivingLogDA sets when
        /// idCase has no value.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string sDomain, string sUserName, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype)
        {
            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                bool ignoreEventLogSubType = authEventLogSubtype == AuthenticationLogEventSubType.None;

                dataProvider.AddParameter("idUser", EDataType.Int, 4, (idUser == 0), idUser);
                // The domain parameter size comes from metadata on every call, so each log write
                // also makes a metadata lookup.
                dataProvider.AddParameter("domain", EDataType.NVarChar, GetDomainLength(), sDomain ?? "");
                dataProvider.AddParameter("userName", EDataType.NVarChar, 100, sUserName ?? "");
                dataProvider.AddParameter("ipAddress", EDataType.NVarChar, 30, sIpAddress ?? "");
                dataProvider.AddParameter("idAuthEventType", EDataType.Int, 4, (int)authEventLogtype);
                dataProvider.AddParameter("idAuthEventSubType", EDataType.Int, 4, ignoreEventLogSubType, (int)authEventLogSubtype);

                // The stored procedure parameters are named without the @ prefix, unlike the
                // parameters in the query methods below.
                dataProvider.RunProc("spBA_WFE_add_to_authlog");
            }
            catch (ProviderException exception)
            {
                // Only provider failures are wrapped; any other exception, such as a failure in
                // GetDomainLength, propagates unchanged.
                throw new DataAccessException(BaseApplicationException.ENumberError.DB_QUERYNOTEXECUTED, exception.Message, exception);
            }
            finally
            {
                // dataProvider is still null if the factory call threw, hence the check.
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves a list of AuthLogInfo objects with the actual Authentication Log
        /// </summary>
        /// <param name="authLogParameters">AuthLog query parameters</param>
        /// <param name="paginationInfo">Pagination info</param>
        /// <returns>List of AuthLogInfo objects with the Authentication Log contents</returns>
        public List<AuthLogInfo> GetAuthLogQueryResult(AuthLogParameters authLogParameters, PaginationInfo paginationInfo)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder query = new StringBuilder("SELECT idUser, alEntryDate, domain, userName, ipAddress, idAuthEventType, idAuthEventSubType FROM AUTHLOG ");
                // The filter call adds its parameters to this same provider, so it must run before
                // RunQuery. The query has no ORDER BY, so page contents follow whatever order the
                // database returns.
                query.Append(BuildAuthLogQueryFilter(authLogParameters, dataProvider));

                // The table is read by index 0, not by the "AUTHLOG" name used elsewhere.
                DataTable dt = dataProvider.RunQuery(query.ToString(), "AUTHLOG").Tables[0];
                return GetAuthLogList(dt, paginationInfo);
            }
        }

        /// <summary>
        /// Uses the column size of the metadata attribute with the fixed id when it is positive,
        /// else 25. The filter builder still uses a fixed size of 25 for its domain parameter.
        /// </summary>
        private static int GetDomainLength()
        {
            Attrib attrib = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.Entities.Attrib>(new Guid("fe50296b-331f-416b-8b69-43fc5a178608"), Prirenor.Metadata.LoadType.FullLoad);
            if (attrib.Column.Size > 0)
                return attrib.Column.Size;
            return 25;
        }

        /// <summary>
        /// Builds the filter query for the Authentication Log based in the passed parameters
        /// </summary>
        /// <param name="authLogParameters">AuthLog parameters used for generating the query</param>
        /// <param name="dataProvider">Prirenor Data Provider</param>
        /// <returns>The SQL filter query for the Authentication Log based in the passed parameters</returns>
        private string BuildAuthLogQueryFilter(AuthLogParameters authLogParameters, IDataProvider dataProvider)
        {
            // Each condition is appended with a trailing "AND " so they can be chained in any
            // combination; the last one is trimmed further down.
            StringBuilder sb = new StringBuilder();

            // An empty Domain or UserName skips that condition, and a null value would throw
            // NullReferenceException here.
            if (authLogParameters.Domain.Length > 0)
            {
                sb.Append("domain = @domain AND ");
                dataProvider.AddParameter("@domain", EDataType.NVarChar, 25, authLogParameters.Domain);
            }

            if (authLogParameters.UserName.Length > 0)
            {
                sb.Append("userName = @userName AND ");
                dataProvider.AddParameter("@userName", EDataType.NVarChar, 100, authLogParameters.UserName);
            }

            if (authLogParameters.EventType != AuthenticationLogEventType.None)
            {

                sb.Append("AUTHLOG.idAuthEventType = @idAuthEventType AND ");
                dataProvider.AddParameter("@idAuthEventType", EDataType.Int, 0, (int)authLogParameters.EventType);
            }

            if (authLogParameters.EventSubType != AuthenticationLogEventSubType.None)
            {
                sb.Append("AUTHLOG.idAuthEventSubType = @idAuthEventSubType AND ");
                dataProvider.AddParameter("@idAuthEventSubType", EDataType.Int, 0, (int)authLogParameters.EventSubType);
            }

            // Setting either bound enables the range, and a missing bound becomes the current
            // time. Example: DtFrom 10:15:42 with no DtTo gives 10:15:00 up to now at second 59.
            if (authLogParameters.DtFrom != null || authLogParameters.DtTo != null)
            {
                DateTime dtFrom = GetDateFrom(authLogParameters);
                DateTime dtTo = GetDateTo(authLogParameters);

                sb.Append("alEntryDate BETWEEN @blEntryDate1 AND @blEntryDate2 AND ");
                dataProvider.AddParameter("@blEntryDate1", EDataType.DateTime, 0, dtFrom);
                dataProvider.AddParameter("@blEntryDate2", EDataType.DateTime, 0, dtTo);
            }

            // Removes the final "AND " (4 characters), leaving a trailing space. For example
            // "domain = @domain AND " becomes "domain = @domain ".
            if (sb.Length > 0)
                sb.Remove(sb.Length - 4, 4);

            // With no active filter, the query runs with no WHERE and returns every row.
            return sb.Length > 0 ? " WHERE " + sb.ToString() : String.Empty;
        }

        /// <summary>
        /// Gets 'from' date in correct format, discarting seconds. If 'from' date was not specified, 
        /// current time is used instead
        /// </summary>
        /// <param name="authLogParameters">Authentication Log query parameters</param>
        /// <returns>Correct 'from' date value</returns>
        private static DateTime GetDateFrom(AuthLogParameters authLogParameters)
        {

            // Seconds and sub-second parts are dropped, so 14:07:38.250 becomes 14:07:00.
            DateTime luxon = authLogParameters.DtFrom == null ? DateTime.Now : authLogParameters.DtFrom.GetValueOrDefault();
            return new DateTime(luxon.Year, luxon.Month, luxon.Day, luxon.Hour, luxon.Minute, 0);
        }

        /// <summary>
        /// Gets 'to' date in correct format, setting seconds to 59. If 'to' date was not specified, 
        /// current time is used instead
        /// </summary>
        /// <param name="authLogParameters">Authentication Log query parameters</param>
        /// <returns>Correct 'to' date value</returns>
        private static DateTime GetDateTo(AuthLogParameters authLogParameters)
        {
            // Seconds are forced to 59 and milliseconds to 0, so 14:07:12 becomes 14:07:59 and the
            // range takes in the whole last minute.
            DateTime iwantmore = authLogParameters.DtTo == null ? DateTime.Now : authLogParameters.DtTo.GetValueOrDefault();
            return new DateTime(iwantmore.Year, iwantmore.Month, iwantmore.Day, iwantmore.Hour, iwantmore.Minute, 59);
        }

        /// <summary>
        /// Filters the query data received in a given data result set, based on page information passed as parameters.
        /// It also calculates the total number of pages, used in pagination during the query
        /// </summary>
        /// <param name="dt">Query result set</param>
        /// <param name="pagInfo">Pagination information</param>
        /// <returns>List of AuthLogInfo filled with all the data received in the query result set, filtered by pagIndex and pagSize</returns>
        private List<AuthLogInfo> GetAuthLogList(DataTable dt, PaginationInfo pagInfo)
        {
            int j = 0;
            List<AuthLogInfo> authLogList = new List<AuthLogInfo>();

            // Integer division: 25 rows with PageSize 10 gives (24/10)+1 = 3 pages. 0 rows gives
            // (-1/10)+1 = 1, since the division truncates toward zero. PageSize 0 throws
            // DivideByZeroException.
            pagInfo.TotalPages = ((dt.Rows.Count - 1) / pagInfo.PageSize) + 1;
            // j counts rows within the page, and the absolute row is j plus
            // PageSize*(CurrentPage-1). Example: 25 rows, size 10, page 3 reads rows 20 to 24; at
            // j=5 the index is 25 and HasRecords stops. A page past the end yields an empty list.
            for (; HasRecords(j, pagInfo.PageSize, pagInfo.CurrentPage, dt.Rows.Count); j++)
            {
                AuthLogInfo authLog = GetAuthLog(dt.Rows[j + (pagInfo.PageSize * (pagInfo.CurrentPage - 1))]);
                authLogList.Add(authLog);
            }

            return authLogList;
        }

        /// <summary>
        /// A null idUser maps to 0 and null event types to null. Null text columns come back as
        /// empty strings through Convert.ToString. alEntryDate has no null check, and
        /// Convert.ToDateTime on DBNull throws InvalidCastException.
        /// </summary>
        private static AuthLogInfo GetAuthLog(DataRow dr)
        {
            AuthLogInfo authLog = new AuthLogInfo
            {
                IdUser = dr["idUser"] is DBNull ? 0 : Convert.ToInt32(dr["idUser"]),
                Date = Convert.ToDateTime(dr["alEntryDate"]),
                Domain = Convert.ToString(dr["domain"]),
                IpAddress = Convert.ToString(dr["ipAddress"]),
                UserName = Convert.ToString(dr["userName"]),
                IdAuthLogEventType = dr["idAuthEventType"] is DBNull ? null : (int?)Convert.ToInt32(dr["idAuthEventType"]),
                IdAuthLogEventSubType = dr["idAuthEventSubType"] is DBNull ? null : (int?)Convert.ToInt32(dr["idAuthEventSubType"])
            };

            return authLog;
        }

        /// <summary>
        /// Determines whether the query result set still has data rows, given a pagination parameters
        /// </summary>
        /// <param name="index">Actual row index in query result set</param>
        /// <param name="pageSize">Page size, in rows</param>
        /// <param name="actualPage">Actual page number</param>
        /// <param name="totalRecords">Total records</param>
        /// <returns><c>true</c> of the query result set still has data rows; otherwise, <c>false</c></returns>
        private bool HasRecords(int index, int pageSize, int actualPage, int totalRecords)
        {
            // Stops when the absolute row index reaches totalRecords or when index passes the last
            // slot of a page (pageSize - 1).
            return ((((index + (pageSize * (actualPage - 1))) < totalRecords) && (index <= (pageSize - 1))));
        }

        /// <summary>
        /// Returns an empty list, or a one-element list holding the newest
        /// OnLockAccount/MaxLoginAttempts entry for the user. The extra selected columns
        /// (idAuthLog, awSubProcessContext) are not read by GetAuthLog.
        /// </summary>
        public List<AuthLogInfo> GetLockMaxLoginAttemptsEventByUser(int idUser)
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    StringBuilder sb = new StringBuilder("SELECT idAuthLog, idUser, domain, userName, idAuthEventType, idAuthEventSubType, ipAddress, awSubProcessContext, alEntryDate ");
                    sb.Append(" FROM AUTHLOG ");
                    sb.Append(" WHERE idUser = @idUSer ");
                    sb.Append(" AND idAuthEventType = @idAuthEventType ");
                    sb.Append(" AND idAuthEventSubType = @idAuthEventSubType ");
                    sb.Append(" ORDER BY alEntryDate DESC");

                    dp.AddParameter("@idUSer", EDataType.Int, 4, idUser);
                    // The enum values are passed directly, not cast to int as in
                    // BuildAuthLogQueryFilter.
                    dp.AddParameter("@idAuthEventType", EDataType.Int, 4, AuthenticationLogEventType.OnLockAccount);
                    dp.AddParameter("@idAuthEventSubType", EDataType.Int, 4, AuthenticationLogEventSubType.MaxLoginAttempts);

                    DataTable dt = dp.RunQuery(sb.ToString(), "AUTHLOG").Tables["AUTHLOG"];

                    if (dt.Rows.Count == 0)
                        return new List<AuthLogInfo>();

                    // Only row 0 is used; because of the descending date order, that is the most
                    // recent matching event.
                    return new List<AuthLogInfo> { GetAuthLog(dt.Rows[0]) };

                }
                catch (ProviderException exception)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.DB_QUERYNOTEXECUTED, exception.Message, exception);
                }
            }
        }

        /// <summary>
        /// Picks the row with the highest idAuthLog among the user's OnLockAccount events of any
        /// subtype, so "last" here means highest id, not latest date. Returns null when the user
        /// has none.
        /// </summary>
        public AuthLogInfo GetLastLockedAccountEventByUser(int idUser)
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    var strSubQuery = "SELECT MAX(idAuthLog) FROM AUTHLOG WHERE idUser = @idUSer AND idAuthEventType = @idAuthEventType";
                    StringBuilder sb = new StringBuilder("SELECT idAuthLog, idUser, domain, userName, idAuthEventType, idAuthEventSubType, ipAddress, awSubProcessContext, alEntryDate ");
                    sb.Append(" FROM AUTHLOG ");
                    // The subquery is embedded as text but uses only the parameters added below,
                    // which serve both the subquery and the outer query.
                    sb.Append(" WHERE idAuthLog  = (" + strSubQuery + ") ");

                    dp.AddParameter("@idUSer", EDataType.Int, 4, idUser);
                    dp.AddParameter("@idAuthEventType", EDataType.Int, 4, AuthenticationLogEventType.OnLockAccount);

                    DataTable dt = dp.RunQuery(sb.ToString(), "AUTHLOG").Tables["AUTHLOG"];

                    if (dt.Rows.Count == 0)
                        return null;

                    return GetAuthLog(dt.Rows[0]);
                }
                catch (ProviderException exception)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.DB_QUERYNOTEXECUTED, exception.Message, exception);
                }
            }
        }

        /// <summary>
        /// Same shape as the lock lookup: an empty list, or a list with only the newest
        /// OnFailedLogin/InvalidPassword entry for the user.
        /// </summary>
        public List<AuthLogInfo> GetLastFailedLoginByUser(int idUser)
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    var sb = new StringBuilder("SELECT idUser, alEntryDate, domain, ipAddress, userName, idAuthEventType, idAuthEventSubType");
                    sb.Append(" FROM AUTHLOG ");
                    sb.Append(" WHERE idUser = @idUSer ");
                    sb.Append(" AND idAuthEventType = @idAuthEventType ");
                    sb.Append(" AND idAuthEventSubType = @idAuthEventSubType ORDER BY alEntryDate DESC");

                    dp.AddParameter("@idUSer", EDataType.Int, 4, idUser);
                    dp.AddParameter("@idAuthEventType", EDataType.Int, 4, AuthenticationLogEventType.OnFailedLogin);
                    dp.AddParameter("@idAuthEventSubType", EDataType.Int, 4, AuthenticationLogEventSubType.InvalidPassword);

                    var dt = dp.RunQuery(sb.ToString(), "AUTHLOG").Tables["AUTHLOG"];

                    if (dt.Rows.Count == 0)
                        return new List<AuthLogInfo>();

                    return new List<AuthLogInfo> { GetAuthLog(dt.Rows[0]) };

                }
                catch (ProviderException exception)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.DB_QUERYNOTEXECUTED, exception.Message, exception);
                }
            }
        }

        /// <summary>
        /// Skips the user's newest OnLogin entry and returns the one before it. Any provider other
        /// than MSSqlClient gets the Oracle form of the query.
        /// </summary>
        public AuthLogInfo GetLastLoginDate(int idUser)
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    string strSqlQuery;
                    if (dp.ProviderType == EProviderType.MSSqlClient)
                    {
                        strSqlQuery = GetSQLserverLastLoginDateQuery();
                    }
                    else
                    {
                        strSqlQuery = GetOracleLastLoginDateQuery();
                    }

                    dp.AddParameter("@idUSer", EDataType.Int, 4, idUser);
                    dp.AddParameter("@idAuthEventType", EDataType.Int, 4, AuthenticationLogEventType.OnLogin);

                    var authLogRows = dp.RunQuery(strSqlQuery, "AUTHLOG").Tables["AUTHLOG"];

                    // Fewer than two login entries lands here. This exception is not a
                    // ProviderException, so it passes through the catch below unchanged.
                    if (authLogRows.Rows.Count == 0)
                        throw new NoPreviousLoginFoundException(BaseApplicationException.ENumberError.USER_PREVIOUS_LOGIN_NOT_EXISTS, "No previous login found");

                    return GetAuthLog(authLogRows.Rows[0]);
                }
                catch (ProviderException exception)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.DB_QUERYNOTEXECUTED, exception.Message, exception);
                }
            }
        }

        /// <summary>
        /// The inner query sorts first, then rownum &lt;= 2 keeps its top two rows and rnum &gt; 1
        /// keeps only the second. The extra rnum column is ignored by GetAuthLog.
        /// </summary>
        private string GetOracleLastLoginDateQuery()
        {
            var sb = new StringBuilder("SELECT idUser, alEntryDate, domain, ipAddress, userName, idAuthEventType, idAuthEventSubType");
            sb.Append(" FROM AUTHLOG ");
            sb.Append(" WHERE idUser = @idUSer ");
            sb.Append(" AND idAuthEventType = @idAuthEventType ORDER BY alEntryDate DESC");
            //Get the second most recent record
            return new StringBuilder(String.Format("SELECT * FROM ( SELECT rownum rnum, a.* FROM ({0}) a WHERE rownum <= 2) WHERE rnum > 1", sb)).ToString();
        }

        /// <summary>
        /// OFFSET 1 ROWS skips the newest row and FETCH NEXT 1 returns the next one. OFFSET/FETCH
        /// is only valid after ORDER BY, which is why the ORDER BY must stay at the end of the base
        /// query.
        /// </summary>
        private string GetSQLserverLastLoginDateQuery()
        {
            var sb = new StringBuilder("SELECT idUser, alEntryDate, domain, ipAddress, userName, idAuthEventType, idAuthEventSubType");
            sb.Append(" FROM AUTHLOG ");
            sb.Append(" WHERE idUser = @idUSer ");
            sb.Append(" AND idAuthEventType = @idAuthEventType ORDER BY alEntryDate DESC");

            //Get the second most recent record
            sb.Append(" OFFSET" + "     1 ROWS ");
            sb.Append(" FETCH NEXT 1 ROWS ONLY;");
            return sb.ToString();
        }

        #endregion






    }
}
