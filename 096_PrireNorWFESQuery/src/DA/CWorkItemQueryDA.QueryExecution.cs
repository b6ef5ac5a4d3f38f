/*
 * Builds and runs the work-item search SQL, and holds the helpers that search uses. RunQuery picks
 * a data provider (ODS or the regular server), has the select, join and order builders filled,
 * then assembles per-application fragments for open work items, closed work items and closed
 * cases. It may expand a delegate token into a user branch plus a delegation branch, then adds
 * ordering, a temp-table prelude, pagination or a row cap, provider rewrites and parameters before
 * running the text. The returned table is flagged for too many results, given a total row count,
 * has its column aliases restored and, for case searches, gets an idCase key. State is shared
 * through instance fields such as m_sbOrder, m_slOrder, m_arrSQLParam and m_sUserIDsExpression,
 * plus helper types for favorites temp tables, parameter naming, virtual keys and an Oracle
 * temp-table builder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Resources;
using PrireNor.WFES.Query.DA.Helpers.Pagination;
using PrireNor.WFES.Query.Engine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.Settings;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.Query.DA
{
    internal partial class CWorkItemQueryDA : System.IDisposable
    {
        #region Enums

        /// <summary>
        /// Positions 0 to 2 name the current assignee full-name, user-name and location columns;
        /// None (3) follows them.
        /// </summary>
        private enum COLUMNS_ASSIGNEE
        {
            CURRENT_FULL_NAME_COLUMN = 0,
            CURRENT_USER_NAME_COLUMN = 1,
            CURRENT_LOCATION_COLUMN = 2,
            None = 3
        }

        #endregion Enums

        internal static readonly string ApplicationFixToken = "**";

        /// <summary>
        /// Read once when the type is initialized, so a change to the setting takes effect only in
        /// a new process; only the exact text "1" enables it, and RunQuery then swaps the
        /// SUFIX_FROM and SUFIX_TO text in the final query.
        /// </summary>
        internal static readonly bool OracleTraslate = Prirenor.Settings.CSettingsFactory.Settings["OracleTranslateQuery"] == "1";

        /// <summary>
        /// Search query
        /// </summary>
        /// <param name="queryType">type of query being executed</param>
        internal DataTable RunQuery(double page, int pageSize, bool bOpenCases, bool bClosedCases, bool bAbortedCases, bool bAllAppsSearch, bool bTaskSelect, bool bGetEventsAsTasks, bool bSortTasks, CQueryParam idApps, CQueryParam idUser, QueryOptimizationParams queryParams, EQuerySearchType queryType, bool useODS)
        {
            IDataProvider dataProvider;

            // The ODS provider comes from the query ODS of the default configuration; otherwise a
            // regular server provider is created.
            if (useODS)
            {
                dataProvider = OdsDataProviderUtils.GetOdsDataProvider(Prirenor.DA.Defs.EOdsType.Query, CConfiguration.DefaultConfiguration).GetDataProvider();
            }
            else
            {
                dataProvider = UtilServer.CreateDataProvider();
            }

            StringBuilder sbSQL = new StringBuilder();
            NameValueCollection nvcAliases = null;

            // This runs before any SQL is appended because the branches below read the select,
            // join and order builders (m_sbOpenSelect, m_htsbOpenAppSelect, m_sbOrder and others).
            BuildSelectGroupOrderClauses(bAllAppsSearch, bTaskSelect, idApps, dataProvider, queryParams.IsAllValues);

            if (IsSingleSearchApp(bAllAppsSearch, idApps))
            {
                // Open plus closed on a case search gives three parts joined by UNION ALL: open
                // work items, closed work items and closed cases. Only the first part's alias map
                // is kept, and it later restores the column names of the whole result.
                if (bOpenCases & bClosedCases && !bTaskSelect)
                {
                    nvcAliases = AddAppClause(sbSQL, true);
                    sbSQL.Append(" UNION ALL ");
                    AddAppClause(sbSQL, false);
                    sbSQL.Append(" UNION ALL ");
                    AddAppClauseClosedCases(sbSQL);
                }
                else if (bOpenCases)
                {
                    nvcAliases = AddAppClause(sbSQL, true);
                }
                else if (bClosedCases)
                {
                    nvcAliases = AddAppClause(sbSQL, false);
                    sbSQL.Append(" UNION ALL ");
                    AddAppClauseClosedCases(sbSQL);
                }
                else
                {
                    // With neither open nor closed requested, the open select and joins are still
                    // emitted so the result has its usual columns, but the filter keeps only
                    // idCase -1.
                    nvcAliases = new NameValueCollection();
                    sbSQL.Append(ReplaceSelectColumnAliases(m_sbOpenSelect, nvcAliases));
                    sbSQL.Append(m_sbOpenFromJoin);
                    sbSQL.Append(" WHERE WFCASE.idCase = -1 ");
                }

                // Runs only when the setting is on, at least one user is given and the token is
                // present. The text is then rebuilt as the user branch UNION ALL the delegation
                // branch, each made only from fragments that contain the token; fragments without
                // the token are not carried over.
                if (Prirenor.Settings.CSettingsFactory.GetBoolean("DelegatesByProcess") && idUser.Values.Count > 0 && sbSQL.ToString().Contains(DelegateToken))
                {
                    // The ids become a literal list inside IN(...), e.g. values 5 and 9 give "5,
                    // 9".
                    string idUserQuery = string.Join(", ", idUser.Values.ToArray());
                    System.Text.StringBuilder sQuery = new System.Text.StringBuilder();

                    //----- From the user
                    sQuery.Append(ReplaceTokenDelegate(sbSQL, idUserQuery));
                    sQuery.Append(" UNION ALL ");
                    //---- From the delegate
                    sQuery.Append(ReplaceTokenDelegateWithDelegation(sbSQL, idUserQuery));

                    sbSQL.Clear();
                    sbSQL.Append(sQuery);
                }
            }
            else
            {
                List<int> apps;
                // With every app requested, or none selected, all ids in m_dtAppInfo are used;
                // with two or more, -100 is appended as one more app to query.
                if (bAllAppsSearch || idApps.Count == 0)
                {
                    apps = m_dtAppInfo.Rows.Cast<DataRow>().Select(drApp => Convert.ToInt32(drApp["idApplication"])).Select(idApp => idApp).ToList();

                    /*
                     * Query too complex exception in the normal query.
                     * Problem: when there are more than 2 processes, and query param is set to none.
                     * Root cause: In SQL all apps union query there is a restriction of 255 tables in the query, where a process with idapp -100 has 35 tables
                     * this leads to surpass the 2 union selects limitation
                    */
                    if (apps.Count > 1)
                    {
                        apps.Add(-100);
                    }
                }
                else
                {
                    apps = idApps.Values.Cast<int>().ToList();
                }

                // appIndex is 1-based; it keys queriesByApps and tells whether the current app is
                // the last, so no trailing UNION ALL is written.
                int appIndex = 0;
                var queriesByApps = new Dictionary<int, string>();

                foreach (var app in apps)
                {
                    appIndex++;
                    StringBuilder sbSQLApp = new StringBuilder();
                    if (bOpenCases & bClosedCases && !bTaskSelect)
                    {
                        nvcAliases = AddAppClause(sbSQLApp, app, true);
                        sbSQLApp.Append(" UNION ALL ");
                        AddAppClause(sbSQLApp, app, false);
                        sbSQLApp.Append(" UNION ALL ");
                        AddAppClauseClosedCases(sbSQLApp, app);
                    }
                    else if (bOpenCases)
                    {
                        nvcAliases = AddAppClause(sbSQLApp, app, true);
                    }
                    else if (bClosedCases)
                    {
                        nvcAliases = AddAppClause(sbSQLApp, app, false);
                        sbSQLApp.Append(" UNION ALL ");
                        AddAppClauseClosedCases(sbSQLApp, app);
                    }
                    else
                    {
                        nvcAliases = new NameValueCollection();
                        sbSQLApp.Append(ReplaceSelectColumnAliases((StringBuilder)m_htsbOpenAppSelect[app], nvcAliases));
                        sbSQLApp.Append(m_htsbOpenAppJoin[app]);
                        sbSQLApp.Append(" WHERE WFCASE.idCase = -1 ");
                    }

                    if (Prirenor.Settings.CSettingsFactory.GetBoolean("DelegatesByProcess") && idUser.Values.Count > 0 && sbSQLApp.ToString().Contains(DelegateToken))
                    {
                        string idUserQuery = string.Join(", ", idUser.Values.ToArray());
                        System.Text.StringBuilder sQuery = new System.Text.StringBuilder();

                        //----- From the user
                        sQuery.Append(ReplaceTokenDelegate(sbSQLApp, idUserQuery));
                        sQuery.Append(" UNION ALL ");
                        //---- From the delegate
                        sQuery.Append(ReplaceTokenDelegateWithDelegation(sbSQLApp, idUserQuery));

                        sbSQLApp.Clear();
                        sbSQLApp.Append(sQuery);
                    }

                    if (CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false))
                    {
                        sbSQL.Append(sbSQLApp.ToString());
                        if (appIndex != apps.Count)
                        {
                            sbSQL.Append(" UNION ALL ");
                        }
                    }
                    else
                    {
                        queriesByApps.Add(appIndex, sbSQLApp.ToString());
                    }
                }

                // Fragments with identical text collapse into one and the rest are joined with
                // UNION, which also removes duplicate rows across apps; e.g. two apps producing
                // the same text yield a single fragment.
                sbSQL.Append(RemoveDuplicatedSentences(queriesByApps));
            }

            // bQueryAllCases holds only for case searches with IsAllValues; such searches skip
            // AddOrderBy, pagination and the row cap.
            var tableName = bTaskSelect ? QueryConsts.TaskTable : QueryConsts.CaseTable;
            bool bQueryAllCases = queryParams.IsAllValues && tableName == QueryConsts.CaseTable;

            //Add 'Open Cases First' option
            if (bQueryAllCases && (Prirenor.Settings.CSettingsFactory.GetBoolean("ShowOpenWorkitemsFirstInCaseSearch") && m_slOrder.ContainsKey((short)-1)
                && m_slOrder[(short)-1].ToString().Equals("CASE WHEN wiEstimatedSolutionDate IS NULL THEN 1 ELSE 0 END")))
            {
                m_slOrder.Remove((short)-1);
            }

            // sbOrderBy stays null for all-cases searches; that is harmless because the pagination
            // call that reads it requires !bQueryAllCases.
            StringBuilder sbOrderBy = null;
            if (!bQueryAllCases)
            {
                sbOrderBy = AddOrderBy(bTaskSelect, bSortTasks, dataProvider, sbSQL, nvcAliases);
            }

            // Applies to ESS users with too much delegates
            if (m_sUserIDsExpression.Length > 0)
            {
                AddUsersIDsFullExpression(sbSQL);
            }

            // The token becomes the literal text ",12,42" when events are fetched as tasks,
            // appending two values to the list it sits in; otherwise it is removed.
            sbSQL.Replace(TypeEventToken, bGetEventsAsTasks ? "," + 12 + "," + 42 : string.Empty);

            try
            {
                // query is the text actually executed; sbSQL keeps the unpaged text, which is used
                // for parameter binding and for the exception message.
                var query = sbSQL.ToString();
                int countRows = 0;
                PrireNor.WFES.Query.DA.Helpers.Pagination.PaginationResponse pagResponse = null;

                // Only case searches that are not all-cases get a row cap or pagination; task
                // searches run exactly as built.
                if (!bTaskSelect && !bQueryAllCases)
                {
                    if (CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false))
                    {
                        query = AddRowCountToQuery(sbSQL.ToString());
                    }
                    else
                    {
                        // countRows is passed by reference so the builder can fill it; pagResponse
                        // is kept for the late-count handling in SetTotalRows.
                        pagResponse = PaginationBuilder.GetPaginationQuery(page, pageSize, dataProvider, sbSQL, ref countRows, sbOrderBy, m_arrSQLParam);
                        query = pagResponse.Query;
                    }
                }

                if (CWorkItemQueryDA.OracleTraslate)
                {
                    // fix oracle query
                    query = query.Replace(CWorkItemQueryDA.SUFIX_FROM, CWorkItemQueryDA.CHANGEFROM);
                    query = query.Replace(CWorkItemQueryDA.SUFIX_TO, CWorkItemQueryDA.CHANGETO);
                }

                //Case: when is a Query then set a default commandTimeout value
                if (dataProvider.ProviderType == EProviderType.Firebird)
                {
                    if (dataProvider.CommandTimeout == -1)
                    {
                        dataProvider.CommandTimeout = 60;
                    }
                }

                // Parameters in m_arrSQLParam are bound against the unpaged sbSQL text just before
                // the run.
                Utils.AddQueryParams(sbSQL.ToString(), dataProvider, m_arrSQLParam);

                DataSet dsQuery;

                //Query all cases in a table
                if (bQueryAllCases && !string.IsNullOrEmpty(queryParams.TemporalTableName))
                {
                    var sbAllCasesOrderBy = ReplaceOrderByColumnAliases(m_sbOrder, nvcAliases).ToString();
                    query += sbAllCasesOrderBy;
                }

                // The recompile suffix goes last, after any ORDER BY already appended.
                if (queryParams.IncludeRecompileOption)
                {
                    query += dataProvider.DatabaseProperties.SelectWithOptionRecompile;
                }

                //Run Complete Query
                dsQuery = dataProvider.RunQuery(query, tableName);

                // Case searches are flagged when the row count reaches the configured maximum,
                // whose value depends on bQueryAllCases; e.g. with a limit of 1000, exactly 1000
                // rows sets the flag.
                if (!bTaskSelect && dsQuery.Tables[tableName].Rows.Count >= QueryMaxRowsAllowedConfigUtil.GetMaxRowsWorkItemQuery(bQueryAllCases))
                {
                    m_bTooMuchResults = true;
                }

                // The table is detached from its DataSet so it can be returned on its own and
                // later added to another DataSet.
                DataTable dtQuery = dsQuery.Tables[tableName];
                dsQuery.Tables.Remove(dtQuery);

                // Total rows are recorded only when pagination is enabled, matching the branch
                // where countRows and pagResponse can be set.
                if (!CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false))
                {
                    SetTotalRows(bTaskSelect, countRows, dtQuery, pagResponse);
                }

                //rename columns to original names
                ReplaceSelectColumnAliases(dtQuery, nvcAliases);

                //Primary key validation
                if (!bTaskSelect & queryType != EQuerySearchType.Workitems)
                {
                    // Setting the key throws when idCase is missing, null or repeated; the empty
                    // catch then returns the table without a primary key.
                    try
                    {
                        dtQuery.PrimaryKey = new DataColumn[] { dtQuery.Columns["idCase"] };
                    }
                    catch
                    {
                    }
                }

                return dtQuery;
            }
            catch (ProviderException exc)
            {
                //View all Task Exception when press the View all tasks link
                // the task count query was query too complex and it never trown the task to trigger
                // the error      
                // Sort by column names Exception than say query too complex 

                System.Data.OleDb.OleDbException oleException = (exc.InnerException as System.Data.OleDb.OleDbException);
                System.Data.SqlClient.SqlException sqlException = (exc.InnerException as System.Data.SqlClient.SqlException);
                // The error code comes from an OleDb inner exception, else a SqlClient one, else
                // 0.
                int errorCode = (oleException != null) ? oleException.ErrorCode : ((sqlException != null) ? sqlException.ErrorCode : 0);
                /*
                 * Comparación con el valor ORA-01366: Select statements have too many tables to access.*/
                if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle || errorCode == -2147217871)
                {
                    // Oracle, judged from the default configuration rather than from dataProvider,
                    // or the one matched error code, rethrows the original exception unchanged.
                    throw;
                }

                // Every other provider failure becomes a query-too-complex exception carrying the
                // message, the inner exception and the unpaged SQL.
                throw new CWIQueryTooComplexException(BaseApplicationException.ENumberError.WiQueryTooComplex, exc.Message, exc.InnerException, sbSQL.ToString());
            }
        }

        /// <summary>
        /// Unless the text already has "ORDER BY x DESC", every "ORDER BY x" is rewritten to sort
        /// nulls last. On Oracle, "ORDER BY due" becomes "ORDER BY due NULLS LAST, due"; elsewhere
        /// it becomes "ORDER BY CASE WHEN due IS NULL THEN 1 ELSE 0 END, due".
        /// </summary>
        private string OrderByNullLast(string sSql, string orderByValue)
        {
            if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
            {
                if (!sSql.Contains("ORDER BY " + orderByValue + " DESC"))
                    sSql = sSql.Replace("ORDER BY " + orderByValue, "ORDER BY " + orderByValue + " NULLS LAST, " + orderByValue);
            }
            else
            {
                //SQL Server
                if (!sSql.Contains("ORDER BY " + orderByValue + " DESC"))
                    sSql = sSql.Replace("ORDER BY " + orderByValue, "ORDER BY CASE WHEN " + orderByValue + " IS NULL THEN 1 ELSE 0 END, " + orderByValue);
            }

            return sSql;
        }


        /// <summary>
        /// Get the count of cases when the pagination is used
        /// </summary>
        /// <param name="pagResponse"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        private int GetLateCountRows(PaginationResponse pagResponse, DataTable table)
        {
            // The total is read from the late-count column of the first row; an empty table gives
            // 0.
            if (table.Rows.Count > 0)
            {
                return Convert.ToInt32(table.Rows[0][pagResponse.LateCountColumn]);
            }

            return 0;
        }

        private System.Text.StringBuilder ReplaceTokenDelegate(System.Text.StringBuilder sbSQL, string idUserQuery)
        {
            StringBuilder sQuery = new StringBuilder();
            // Splitting on "UNION " cuts the text at each union; only fragments holding the
            // delegate token are kept and appended back to back in their original order.
            var rows = from t in sbSQL.ToString().Split(new string[] { "UNION " }, System.StringSplitOptions.RemoveEmptyEntries)
                       where t.Contains(DelegateToken)
                       select t;

            foreach (var row in rows)
            {
                var tableName = GetTableName(row);
                sQuery.Append(row);

                // The token becomes the user filter on that fragment's user table alias, e.g.
                // "WU.idUser  IN(5, 9) ".
                sQuery.Replace(DelegateToken, tableName + ".idUser  IN(" + idUserQuery + ") ");
            }

            return sQuery;
        }

        private System.Text.StringBuilder ReplaceTokenDelegateWithDelegation(System.Text.StringBuilder sbSQL, string idUserQuery)
        {
            StringBuilder sQuery = new StringBuilder();

            var rows = from t in sbSQL.ToString().Split(new string[] { "UNION " }, System.StringSplitOptions.RemoveEmptyEntries)
                       where t.Contains(DelegateToken)
                       select t;

            foreach (var row in rows)
            {
                var tableName = GetTableName(row);
                StringBuilder sWhere = new StringBuilder();

                // For each fragment, every "WHERE" in the built text is replaced by joins to the
                // parent work item, its task and BADELEGATE, followed by a new WHERE. The
                // delegation must belong to the fragment's user, match the workflow class or have
                // a parent task type in the listed set, and cover the current date.
                sWhere.Append(" LEFT OUTER JOIN vwba_wfe_workitem VWBA_WFE_WORKITEMPARENT ON VWBA_WFE_WORKITEM.idParentWorkItem = VWBA_WFE_WORKITEMPARENT.idWorkItem ");
                sWhere.Append(" LEFT OUTER JOIN TASK TASKParent ON VWBA_WFE_WORKITEMPARENT.idtask = TASKParent.idtask ");

                sWhere.Append(" JOIN BADELEGATE BA ON  BA." + "idUser" + " = " + tableName + ".idUser ");
                sWhere.Append(" AND (BA.idWfClass = WFCLASS.idWfClass OR " + "TASKParent.idTaskType" + " IN (7,14,10)) AND GETDATE() between BA." + "startDate" + " AND BA." + "endDate" + " WHERE ");

                sQuery.Append(row);
                // Here the token filters on the delegate user instead, so cases delegated to the
                // given users are returned.
                sQuery.Replace(DelegateToken, " BA.idDelegateUser  IN(" + idUserQuery + ") ");

                sQuery.Replace("WHERE", sWhere.ToString());
            }

            return sQuery;
        }

        private string GetTableName(string query)
        {
            // The text is split on spaces and the token right after the exact word WFUSER is taken
            // as its alias, e.g. "JOIN WFUSER WU ON" gives "WU"; when WFUSER is absent or is the
            // first token, "WFUSER" itself is returned.
            string[] queryTable = query.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            var indexIdUser = Array.IndexOf(queryTable, "WFUSER");

            return indexIdUser > 0 ? queryTable[indexIdUser + 1] : "WFUSER";
        }

        private void SetTotalRows(bool bTaskSelect, int countRows, DataTable dtQuery, PaginationResponse pagResponse)
        {
            // Only case searches get a total. Late counting reads the total from the result and
            // drops its count column; otherwise a count of 0 falls back to the rows returned, e.g.
            // 25 rows give TotalRows 25. The property is added, so a table can receive it only
            // once.
            if (!bTaskSelect)
            {
                if (pagResponse != null && pagResponse.IsLateCounting)
                {
                    countRows = GetLateCountRows(pagResponse, dtQuery);
                    RemoveCountColumn(dtQuery);
                }
                else if (countRows == 0)
                {
                    countRows = dtQuery.Rows.Count;
                }

                dtQuery.ExtendedProperties.Add("TotalRows", countRows);
            }
        }

        private static void RemoveCountColumn(DataTable dtQuery)
        {
            // The fixed count column is removed by name; Columns.Remove throws when it is not
            // present.
            dtQuery.Columns.Remove("COUNTBIZAGI");
        }

        private static string RemoveDuplicatedSentences(Dictionary<int, string> queryApp)
        {
            // Distinct fragment texts are joined with " UNION ", in the set's enumeration order;
            // an empty dictionary gives an empty string.
            var origin = new HashSet<string>(queryApp.Values);

            return string.Join(" UNION ", origin);
        }

        protected string AddRowCountToQuery(string sSQL)
        {
            // The cap comes from a constant rather than from the per-search limit used in
            // RunQuery.
            int maxRows = QueryMaxRowsAllowedConfigUtil.QUERY_MAX_ROWS_ALLOWED;

            if (CConfiguration.DefaultConfiguration.ProviderType.Equals(EProviderType.Oracle))
            {
                // On Oracle the whole text is uppercased and every SELECT not right after "("
                // becomes "SELECT * FROM ( SELECT ", so each top-level select is wrapped for a
                // rownum filter.
                sSQL = Regex.Replace(sSQL.ToUpper(), @"\b((?<!\(\s*?)SELECT)\b", string.Format(@"SELECT * FROM ( SELECT ", maxRows)); /*Subquery on the select*/

                if (sSQL.IndexOf(" UNION ") >= 0)
                {
                    // Each " UNION " is preceded by a closing ") WHERE rownum<=N", capping the
                    // branch before it.
                    sSQL = sSQL.Replace(" UNION ", string.Format(") WHERE rownum<={0} UNION ", maxRows));
                }

                if (sSQL.IndexOf(" ORDER ") >= 0)
                {
                    // With an ORDER, the whole text is wrapped once more and each " ORDER " is
                    // preceded by two rownum filters; without one, the last branch is closed with
                    // a single filter at the end.
                    sSQL = "SELECT * FROM (" + sSQL.Replace(" ORDER ", string.Format(") WHERE rownum<={0} ) WHERE rownum<={0} ORDER ", maxRows));
                }
                else
                {
                    sSQL += string.Format(") WHERE rownum<={0} ", maxRows);
                }
            }
            else
            {
                // Elsewhere every SELECT not followed by "* FROM PV" gets TOP N; e.g. with N 500,
                // "select a from t" becomes "SELECT top 500  A FROM T".
                sSQL = Regex.Replace(sSQL.ToUpper(), @"\bSELECT(?!\s+\*\s+FROM PV)\b", string.Format("SELECT top {0} ", maxRows));
            }

            return sSQL;
        }

        private StringBuilder AddOrderBy(bool bTaskSelect, bool bSortTasks, IDataProvider dataProvider, StringBuilder sbSQL, NameValueCollection nvcAliases)
        {
            var sbAllCasesOrderBy = new StringBuilder();

            // Ordering applies to every case search and to task searches only when sorting is
            // requested; otherwise an empty builder is returned.
            if (!bTaskSelect || (bTaskSelect && bSortTasks))
            {
                if (!dataProvider.ProviderType.Equals(EProviderType.Oracle))
                {
                    // Outside Oracle the whole union is wrapped as a derived table A, so the ORDER
                    // BY sorts the combined rows.
                    sbSQL.Insert(0, "SELECT * FROM ( ");
                    sbSQL.Append(" ) A ");
                }

                // The aliased order text is both appended and returned, and RunQuery passes it on
                // to pagination.
                sbAllCasesOrderBy = ReplaceOrderByColumnAliases(m_sbOrder, nvcAliases);

                sbSQL.Append(sbAllCasesOrderBy);
            }

            return sbAllCasesOrderBy;
        }

        protected void AddAditionalWhereClauseParams(string sQuery, Dictionary<string, object> m_additionalWhereClauseParameters, IDataProvider dataProvider)
        {
            string strParamName = "FTP";
            // Names run FTP0 to FTP(n-1), so the dictionary must hold exactly those keys; a gap
            // throws KeyNotFoundException when it is looked up.
            for (int i = 0; i < m_additionalWhereClauseParameters.Count; i++)
            {
                string strParam = strParamName + i;
                CAttribData oAttrib = (CAttribData)m_additionalWhereClauseParameters[strParam];
                SQLQueryParam oParam = new SQLQueryParam(oAttrib.Type, 100, oAttrib.Value); // Last parameter isn't important
                // A parameter is bound only when its name appears in the query text; null values
                // use the overload that takes the extra true flag.
                if (sQuery.IndexOf(strParamName + i.ToString()) != -1)
                {
                    if (!UtilCommons.IsNull(oParam.oValue))
                    {
                        dataProvider.AddParameter(strParam, oParam.eDataType, oParam.iMaxLength, oParam.oValue);
                    }
                    else
                    {
                        dataProvider.AddParameter(strParam, oParam.eDataType, oParam.iMaxLength, true, oParam.oValue);
                    }
                }
            }
        }

        /// <summary>
        /// Updates a SQL sentence with a full users expression sentence
        /// </summary>
        /// <param name="sbSQL"></param>
        protected virtual void AddUsersIDsFullExpression(StringBuilder sbSQL)
        {
            var sbIDUsers = new StringBuilder();
            // The user-ID expression must yield a single integer column, since it feeds an INSERT
            // into a one-column table; the whole batch then runs as one command, e.g. "CREATE
            // TABLE U ( idUser int ) INSERT INTO U SELECT ... <search> DROP TABLE U".
            sbIDUsers.Append(string.Format("CREATE TABLE {0} ( idUser int ) ", UserIDsTempTable));
            sbIDUsers.Append(string.Format("INSERT INTO {0} {1} ", UserIDsTempTable, m_sUserIDsExpression));

            sbSQL.Insert(0, sbIDUsers);
            sbSQL.Append(string.Format(" DROP TABLE {0}", UserIDsTempTable));
        }

        protected Hashtable GetApplicationList(bool bAllAppsSearch, CQueryParam idApps)
        {
            // Maps idApplication to appName from m_dtAppInfo; all apps are taken when searching
            // all or when none are selected, otherwise only selected ids present in the table.
            // Selected ids missing from the table are ignored, and a repeated idApplication row
            // makes Hashtable.Add throw.
            Hashtable htApps = new Hashtable();
            foreach (DataRow drApp in m_dtAppInfo.Rows)
            {
                int idApp = Convert.ToInt32(drApp["idApplication"]);
                if (bAllAppsSearch || idApps.Count == 0)
                {
                    htApps.Add(idApp, drApp["appName"]);
                }
                else
                {
                    foreach (int selIdApp in idApps)
                    {
                        if (idApp == selIdApp)
                        {
                            htApps.Add(idApp, drApp["appName"]);
                            break;
                        }
                    }
                }
            }

            return htApps;
        }

        /// <summary>
        /// Returns the favorite cases SQL query text.
        /// </summary>
        /// <param name="queryParams">the collection of the query parameters</param>
        /// <param name="tableManager">the temporal table manager</param>
        /// <param name="userParamList">the current user parameter list</param>
        /// <returns>the favorites cases query</returns>
        private static string GetFavoritesCasesAsSubquery(List<SQLQueryParam> queryParams, TemporalTableManager tableManager, string userParamList)
        {
            // Builds the favorites table first, then returns a SELECT of its IDCASE column for
            // embedding in a larger query.
            string tableName = BuildFavoritesCasesTable(queryParams, tableManager, userParamList);
            return "select IDCASE from " + tableName;
        }
        /// <summary>
        /// Builds a temporal table with the favorites cases.
        /// </summary>
        /// <param name="queryParams">the collection of the query parameters</param>
        /// <param name="tableManager">the temporal table manager</param>
        /// <param name="userParamList">the current user parameter list</param>
        /// <returns>the temporal table name</returns>
        private static string BuildFavoritesCasesTable(List<SQLQueryParam> queryParams, TemporalTableManager tableManager, string userParamList)
        {
            var caseId = new BigIntegerTemporalColumn("idCase");
            var columns = new[] { caseId };
            // CreateTableWhenNecessary may return an adjusted name (the Oracle builder appends a
            // unique suffix), so the returned name is used for every later step.
            var tableName = tableManager.TemporalTableBuilder.CreateTableWhenNecessary("tempTaggedCases", columns);

            tableManager.TemporalTableBuilder.CreateIndex(tableName, columns);

            // Tag rows of two definitions that share a tagged object are paired, one value read as
            // a case id and the other as a user id, and only pairs for the listed user parameters
            // are inserted.
            tableManager.TemporalTableBuilder.InsertDataFromSubquery(
                tableName,
                columns,
                "SELECT idCase FROM ( SELECT CAST(B.TAGVALUE AS NUMERIC) AS IDCASE, CAST(B1.TAGVALUE AS NUMERIC) AS IDUSER FROM BATAGS B INNER JOIN BATAGS B1 ON B.GUIDTAGGEDOBJECT = B1.GUIDTAGGEDOBJECT WHERE B.IDTAGDEFINITION = '10001'  AND B1.IDTAGDEFINITION = '10003') a WHERE iduser IN (" + userParamList + ")"
                ,
                queryParams);

            // Recording the name lets DropTemporalTables delete the table later.
            tableManager.TemporalTables.Add(tableName);

            return tableName;
        }



        /// <summary>
        /// Returns the favorite wfClasses SQL query text.
        /// </summary>
        /// <param name="queryParams">the collection of the query parameters</param>
        /// <param name="tableManager">the temporal table manager</param>
        /// <param name="userParamList">the current user parameter list</param>
        /// <returns>the favorites cases query</returns>
        private static string GetFavoritesWfClassesAsSubquery(List<SQLQueryParam> queryParams, TemporalTableManager tableManager, string userParamList)
        {
            // Builds the favorite workflow-class table, then returns a SELECT of its IdWfClass
            // column.
            string tableName = BuildFavoritesWfClassesTable(queryParams, tableManager, userParamList);
            return "select IdWfClass from " + tableName;
        }
        /// <summary>
        /// Builds a temporal table with the favorites wfClass.
        /// </summary>
        /// <param name="queryParams">the collection of the query parameters</param>
        /// <param name="tableManager">the temporal table manager</param>
        /// <param name="userParamList">the current user parameter list</param>
        /// <returns>the temporal table name</returns>
        private static string BuildFavoritesWfClassesTable(List<SQLQueryParam> queryParams, TemporalTableManager tableManager, string userParamList)
        {
            var caseId = new BigIntegerTemporalColumn("idWfClass");
            var columns = new[] { caseId };
            var tableName = tableManager.TemporalTableBuilder.CreateTableWhenNecessary("tempTaggedWfClass", columns);

            tableManager.TemporalTableBuilder.CreateIndex(tableName, columns);
            // A tag value is matched to a workflow class GUID, keeping only tagged objects that
            // also carry a user tag whose value is in the listed users.
            tableManager.TemporalTableBuilder.InsertDataFromSubquery(
                tableName,
                columns,
                string.Format("SELECT W.idWfClass  FROM BATAGS B  INNER JOIN WFCLASS W ON B.TAGVALUE = W.GUIDWFCLASS  WHERE B.IDTAGDEFINITION = '10002'  AND B.GUIDTAGGEDOBJECT IN (  SELECT B1.GUIDTAGGEDOBJECT FROM BATAGS B1 WHERE B1.IDTAGDEFINITION = '10003' AND  B1.TAGVALUE IN ({0}) ) ", userParamList)
                ,
                queryParams);

            tableManager.TemporalTables.Add(tableName);

            return tableName;
        }
        /// <summary>
        /// Builds a parameter to inject the list of user in query
        /// </summary>
        /// <param name="queryParams">list of query parameters</param>
        /// <param name="usersList">list of users</param>
        /// <returns>sql query parameter to inject the list of user in query</returns>
        private static string GetFavoritesUserList(List<SQLQueryParam> queryParams, int[] usersList)
        {
            string sUserList;

            // Each id is added to queryParams as an integer parameter and the generated names are
            // joined with ", ", e.g. users 4 and 7 give two names; null or an empty array returns
            // null.
            if (usersList != null && usersList.Length > 0)
            {
                sUserList = string.Join(", ", usersList.Select(idUser => GetSQLParameter(queryParams, idUser, EDataType.Int)));
            }
            else
            {
                return null;
            }
            return sUserList;
        }

        /// <summary>
        /// Being a value type, copies of this struct share the same SortedList and StringBuilder
        /// instances it references.
        /// </summary>
        private struct SelectListsRedirector
        {
            /// <summary>
            /// Represents the select list for the open cases in a query
            /// </summary>
            public SortedList OpenSelect;

            /// <summary>
            /// Represents the select list for the closed cases in a query
            /// </summary>
            public SortedList ClosedSelect;

            /// <summary>
            /// Represents the select list for the tasks search in a query
            /// </summary>
            public SortedList TaskSelect;

            /// <summary>
            /// Represents the order list for a query
            /// </summary>
            public SortedList OrderList;

            public List<SQLQueryParam> QueryParams { get; set; }

            public string m_sOriginalApplicationClause { get; set; }

            public string m_sFixedApplicationClause { get; set; }

            public StringBuilder m_sbOpenWhere { get; set; }

            public StringBuilder m_sbClosedWhere { get; set; }

            public StringBuilder m_sbClosedCasesWhere { get; set; }

            /// <summary>
            /// Value indicating whether the workitem select lists must be used
            /// </summary>
            public bool IsWorkitemQuery { get; set; }

            public TemporalTableManager TableManager { get; set; }
        }

        /// <summary>
        /// Parameters are named and stored in the owning instance's m_arrSQLParam, so names stay
        /// unique within the query being built.
        /// </summary>
        private class CaseQueryParameterManager : IParameterManager
        {
            private readonly CWorkItemQueryDA _queryDA;
            private readonly List<SearchQueryParam> _parameters = new List<SearchQueryParam>();

            public CaseQueryParameterManager(CWorkItemQueryDA queryDA)
            {
                _queryDA = queryDA;
            }

            public List<SearchQueryParam> Parameters
            {
                get { return _parameters; }
            }

            public string AddNewParameter(SearchQueryParam newParam)
            {
                // The generated name is written back onto the passed object, which the caller then
                // reuses, and the object is also kept in Parameters.
                newParam.ParamName = GetSQLParameter(_queryDA.m_arrSQLParam, newParam.Value, newParam.Type);
                _parameters.Add(newParam);
                return newParam.ParamName;
            }
        }

        /// <summary>
        /// Structure for the key values of an entity
        /// </summary>
        protected struct ColumnKeyValue
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="columnName"></param>
            /// <param name="value"></param>
            /// <param name="dataType"></param>
            public ColumnKeyValue(string columnName, object value, Prirenor.DA.Defs.EDataType dataType)
            {
                ColumnName = columnName;
                Value = value;
                DataType = dataType;
            }

            /// <summary>
            /// Name of the column to query for the value
            /// </summary>
            public string ColumnName;

            /// <summary>
            /// The value for the key column
            /// </summary>
            public object Value;
            /// <summary>
            /// The database type of Value, taken from GetBusinessKeysType when a VirtualKeyInfo is
            /// built.
            /// </summary>
            public Prirenor.DA.Defs.EDataType DataType;
        }

        /// <summary>
        /// Represents a virtual key for an entity
        /// </summary>
        protected class VirtualKeyInfo
        {
            /// <summary>
            /// Creates a virtual key for an entity
            /// </summary>
            /// <param name="keyColumns"></param>
            /// <param name="keyValues"></param>
            public VirtualKeyInfo(IEnumerable<string> keyColumns, DataRow keyValues)
            {
                // Key columns are paired by position with the row's items and the detected types,
                // e.g. columns Code and Num over a row ("A1", 7) give Code = "A1" and Num = 7; the
                // row must have at least as many items as there are key columns.
                _keyColumns = new List<ColumnKeyValue>();
                Prirenor.DA.Defs.EDataType[] eDataTypes = PrireNor.EntityManager.CEMUtil.GetBusinessKeysType(keyValues);
                int i = 0;

                foreach (string column in keyColumns)
                {
                    _keyColumns.Add(new ColumnKeyValue(column, keyValues[i], eDataTypes[i]));
                    i++;
                }
            }

            /// <summary>
            /// The colkumns and corresponding values for this virtual key
            /// </summary>
            private List<ColumnKeyValue> _keyColumns;

            /// <summary>
            /// The colkumns and corresponding values for this virtual key
            /// </summary>
            public List<ColumnKeyValue> KeyValues { get { return _keyColumns; } }
        }

        #region TemporalTableStuff

        /// <summary>
        /// TemporalTableBuilder must be assigned before use; DropTemporalTables deletes each
        /// recorded name but does not clear the list, so a second call deletes the same names
        /// again.
        /// </summary>
        private class TemporalTableManager
        {
            public ITemporalTableBuilder TemporalTableBuilder;

            public List<string> TemporalTables = new List<string>();

            public void DropTemporalTables()
            {
                foreach (string tableName in TemporalTables)
                {
                    TemporalTableBuilder.DeleteTemporalTable(tableName);
                }
            }
        }

        /// <summary>
        /// In RunQuery, IsAllValues turns off pagination for case searches, TemporalTableName (with
        /// IsAllValues) adds the ORDER BY directly, and IncludeRecompileOption appends the
        /// provider's recompile suffix.
        /// </summary>
        internal class QueryOptimizationParams
        {
            public string TemporalTableName { get; set; }

            public bool IsAllValues { get; set; }

            public bool IncludeRecompileOption { get; set; }

            public bool IsQueryForm { get; set; }
        }
        #endregion

        /// <summary>
        /// Gets the fechase formula.
        /// </summary>
        /// <param name="queryParams">The parameters.</param>
        /// <param name="dtThisNight">The dt this night.</param>
        /// <returns></returns>
        private static string GetExpiresToday(List<SQLQueryParam> queryParams, DateTime dtThisNight)
        {
            // Returns a CASE expression: with no at-risk time (null or 0) it is the dtThisNight
            // parameter, otherwise now plus atRiskTime minutes. Oracle divides by 1440 because it
            // adds days, e.g. 90 minutes is 0.0625 day. The provider type comes from the query ODS
            // configuration, and two parameters are added: now first, then dtThisNight.
            string fxExipiresAtRisk;
            var dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Query, CConfiguration.DefaultConfiguration).DatabaseConfiguration;
            string paramDt = GetSQLParameter(queryParams, DateTime.Now, EDataType.DateTime);
            if (!dataProvider.ProviderType.Equals(EProviderType.Oracle))
            {
                fxExipiresAtRisk = String.Concat("(dateadd(minute, WORKFLOW.atRiskTime, ", paramDt, "))");
            }
            else
            {
                fxExipiresAtRisk = String.Concat("(", paramDt, " + WORKFLOW.atRiskTime / 1440)");
            }

            return string.Format(@"(CASE WHEN (WORKFLOW.atRiskTime IS NULL OR WORKFLOW.atRiskTime = 0) THEN {0} ELSE {1} END )",
            GetSQLParameter(queryParams, dtThisNight, EDataType.DateTime), fxExipiresAtRisk);
        }
    }

    /// <summary>
    /// A temporal column whose type is always BigInt.
    /// </summary>
    internal sealed class BigIntegerTemporalColumn : ITemporalColumn
    {
        public BigIntegerTemporalColumn(string columnName)
        {
            ColumnName = columnName;
        }

        public string ColumnName { get; private set; }

        public EDataType ColumnType
        {
            get { return EDataType.BigInt; }
        }
    }

    internal sealed class OracleTemporalTableBuilder : TemporalTableBuilderBase
    {
        public OracleTemporalTableBuilder(CConfiguration configuration) : base(configuration)
        {
        }

        protected override string AdjustTableName(string tableName)
        {
            // The name is padded with a unique key to 26 characters, e.g. "tempTaggedCases" (15)
            // gets an 11-character key, so "IX_" plus the name in CreateIndex is 29 characters.
            return String.Concat(tableName, PrireNor.EntityManager.TableNameGenerator.GetUniqueKey(26 - tableName.Length));
        }

        protected override string CreateTableScript(string tableName, IEnumerable<ITemporalColumn> columns)
        {
            // A provider is opened only to map each column type to its database type name; the
            // script is returned, not run, e.g. "CREATE TABLE T (idCase <type>)".
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                var builder = new StringBuilder("CREATE TABLE " + tableName + " (");
                var columCount = 0;

                foreach (var column in columns)
                {
                    if (columCount++ > 0)
                    {
                        builder.Append(",");
                    }

                    var columnName = column.ColumnName;
                    var typeAsString = dataProvider.GetDBType(column.ColumnType);

                    builder.Append(columnName + " " + typeAsString);
                }

                builder.Append(")");
                return builder.ToString();
            }
        }

        public override void CreateIndex(string tableName, IEnumerable<ITemporalColumn> columns)
        {
            // Unlike CreateTableScript, this builds the index statement over the given columns and
            // runs it at once on its own provider.
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                var builder = new StringBuilder("CREATE INDEX IX_" + tableName + " ON " + tableName + " (");
                var columCount = 0;

                foreach (var column in columns)
                {
                    if (columCount++ > 0)
                    {
                        builder.Append(",");
                    }

                    builder.Append(column.ColumnName);
                }

                builder.Append(")");
                dataProvider.RunQuery(builder.ToString());
            }
        }

        public override bool ExistsTemporalTable(string tableName)
        {
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                // Looks the exact name up in the current schema's user_tables; it returns true
                // only when the result parses as an integer equal to 1, so null or unparsable
                // results give false.
                var result = dataProvider.RunQueryScalar("select count(*) from user_tables where table_name='" + tableName + "'");
                int count;

                return result != null && int.TryParse(result.ToString(), out count) && count == 1;
            }
        }
    }
}
