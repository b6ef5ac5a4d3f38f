/*
 * Reads and writes the workflow transition log in a SQL Server database. One method records a
 * transition through a stored procedure. The others query TRANSITIONLOG, either alone or joined
 * with transitions, tasks, work item state logs, users and assignees, or delete its rows by work
 * item or by case. Each public method opens a data provider from CDataServiceFactory with the
 * default configuration inside a using block, binds named parameters, runs its SQL and disposes
 * the provider before returning. Query rows become objects through private helper pairs: a List
 * method loops over the rows and an Elem method maps one row, replacing DBNull with 0, null or
 * DateTime.Now.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.Log.Loggers.Assignation;
using Prirenor.Interfaces.AssignationLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PrireNor.Log.DA.LocalSQL.Assignation
{
    /// <summary>
    /// Derives from TransitionLogService and implements ILoggerService. Members marked new hide
    /// base members with the same signature, so the body that runs depends on the reference type. A
    /// call made through a TransitionLogDA reference runs the code here. A call made through a
    /// TransitionLogService reference runs the base member.
    /// </summary>
    public class TransitionLogDA : TransitionLogService, ILoggerService
    {

        private static readonly string ACTIVITY_LOG_SQL = @"SELECT DISTINCT
                                                          TL.idtransitionlog,
                                                          TF.idtask AS idTaskFrom,
                                                          TF.tskdisplayname AS TaskFromDisplayName,
                                                          TF.idtasktype AS idTaskType,
                                                          TF.guidtask,
                                                          TT.idtask AS idTaskTo,
                                                          TT.idtasktype AS idTaskTypeTO,
                                                          TT.tskdisplayname AS TaskToDisplayName,
                                                          TLU.fullname AS fullName,
                                                          TL.tlentrydate,
                                                          TL.idworkitemfrom,
                                                          TF.guidtask AS guidTaskFrom,
                                                          TT.guidtask AS guidTaskTo
                                                        FROM transitionlog TL
                                                        INNER JOIN (SELECT
                                                          idWorkItem,
                                                          idTask
                                                        FROM WORKITEM
                                                        UNION ALL
                                                        SELECT
                                                          idWorkItem,
                                                          idTask
                                                        FROM WORKITEMCL) WT
                                                          ON TL.idworkitemto = WT.idworkitem
                                                        INNER JOIN (SELECT
                                                          idWorkItem,
                                                          idTask
                                                        FROM WORKITEM
                                                        UNION ALL
                                                        SELECT
                                                          idWorkItem,
                                                          idTask
                                                        FROM WORKITEMCL) WF
                                                          ON TL.idworkitemfrom = WF.idworkitem
                                                        INNER JOIN task TT
                                                          ON WT.idtask = TT.idtask
                                                        INNER JOIN task TF
                                                          ON WF.idtask = TF.idtask
                                                        LEFT OUTER JOIN wistatelog WL
                                                          ON TL.idworkitemfrom = WL.idworkitem
                                                        LEFT OUTER JOIN wfuser TLU
                                                          ON TL.iduser = TLU.iduser
                                                        WHERE TL.idcase = @idCase
                                                        AND (WL.idstate IS NULL
                                                        OR WL.idstate IN (1, 3, 4, 7))
                                                        ORDER BY TL.idtransitionlog ";

        /// <summary>
        /// Adds Log
        /// </summary>
        /// <param name="iProcId"></param>
        /// <param name="iTransitionId"></param>
        /// <param name="transitionType"></param>
        /// <param name="iWorkItemFromId"></param>
        /// <param name="iWorkItemToId"></param>
        /// <param name="iUserId"></param>
        /// <param name="dtEntryDate"></param>
        public void AddToTransitionLog(int iProcId,
                                        long iTransitionId,
                                        ETransitionType transitionType,
                                        long iWorkItemFromId,
                                        long iWorkItemToId,
                                        int iUserId,
                                        DateTime dtEntryDate)
        {
            // The provider is disposed when the block ends, whether RunProc returns normally or
            // throws.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Seven values feed the stored procedure. The sizes come from sizeof, which is 4
                // for int and 8 for long, matching the Int and BigInt types given beside them.
                dataProvider.AddParameter("idCase", EDataType.Int, sizeof(int), iProcId);
                dataProvider.AddParameter("idTransition", EDataType.BigInt, sizeof(long), iTransitionId);
                dataProvider.AddParameter("idUser", EDataType.Int, sizeof(int), iUserId);
                dataProvider.AddParameter("idWorkItemFrom", EDataType.BigInt, sizeof(long), iWorkItemFromId);
                dataProvider.AddParameter("idWorkItemTo", EDataType.BigInt, sizeof(long), iWorkItemToId);
                // The enum is sent as its underlying int value, so renumbering ETransitionType
                // members changes what gets stored for the same transition type.
                dataProvider.AddParameter("idTransitionType", EDataType.Int, sizeof(int), (int)transitionType);
                dataProvider.AddParameter("tlEntryDate", EDataType.DateTime, 0, dtEntryDate);

                // The insert itself happens inside spBA_WFE_add_to_transitionlog. The method
                // returns nothing to its caller.
                dataProvider.RunProc("spBA_WFE_add_to_transitionlog");
            }
        }

        /// <summary>
        /// Gets the work items from the log after.
        /// </summary>
        /// <param name="iWorkItemId">The i work item identifier.</param>
        /// <param name="iProcId">The i proc identifier.</param>
        /// <returns>List of TransitionLogInfo</returns>
        public new List<TransitionLogInfo> GetWorkItemsFromLogAfter(long iWorkItemId, int iProcId)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Selects each log row of the case whose entry date is on or after the entry date
                // of the log row that left the given work item. Example: if that row is dated
                // 10:00, rows of the same case dated 10:00 and 11:30 are returned and one dated
                // 09:45 is not. No ORDER BY is given, so rows come back in whatever order the
                // server produces.
                StringBuilder strSql = new StringBuilder();
                strSql.Append(" SELECT idWorkItemFrom, idWorkItemTo, tlEntryDate ");
                strSql.Append(" FROM TRANSITIONLOG ");
                strSql.Append(" WHERE idCase = @iProcId ");
                // The subquery has to yield at most one row, so the work item should appear once
                // as idWorkItemFrom; with more than one, SQL Server raises an error. With no
                // match, the subquery yields NULL, the comparison is never true and an empty list
                // comes back. The subquery is not restricted to the case.
                strSql.Append(" AND tlEntryDate >= (SELECT TL.tlEntryDate FROM TRANSITIONLOG TL WHERE TL.idWorkItemFrom = @iWorkItemId) ");

                dataProvider.AddParameter("@iProcId", EDataType.Int, sizeof(Int32), iProcId);
                dataProvider.AddParameter("@iWorkItemId", EDataType.Int, sizeof(Int32), iWorkItemId);

                // The DataSet table is named WORKITEM by RunQuery and read back by that same name,
                // so the two strings have to match.
                DataTable dtResult = dataProvider.RunQuery(strSql.ToString(), "WORKITEM").Tables["WORKITEM"];

                // Rows are mapped inside the using block, before the provider is disposed.
                return GetWorkItemsFromLogAfterList(dtResult.Rows);
            }

        }

        /// <summary>
        /// get list:workItems from log after
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private List<TransitionLogInfo> GetWorkItemsFromLogAfterList(DataRowCollection rows)
        {
            // Produces one TransitionLogInfo per row, in row order. An empty row collection gives
            // an empty list, never null.
            List<TransitionLogInfo> listResults = new List<TransitionLogInfo>();
            foreach (DataRow row in rows)
            {
                listResults.Add(GetWorkItemsFromLogAfterElem(row));
            }
            return listResults;
        }

        /// <summary>
        /// Get element: workitem from log after
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private TransitionLogInfo GetWorkItemsFromLogAfterElem(DataRow row)
        {
            // Reads only the three columns this query selects, so every other TransitionLogInfo
            // property keeps its default. NULL ids become 0, and a NULL entry date is replaced by
            // DateTime.Now at the moment of mapping.
            return new TransitionLogInfo()
            {
                IdWorkItemFrom = row["idWorkItemFrom"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemFrom"]),
                IdWorkItemTo = row["idWorkItemTo"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemTo"]),
                TlEntryDate = row["tlEntryDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["tlEntryDate"])
            };
        }

        /// <summary>
        /// Get transition logs
        /// </summary>
        /// <param name="idTransitions"></param>
        /// <returns></returns>
        public new List<TransitionLogInfo> GetTransitionLog(List<int> idTransitions)
        {
            // Fetches log rows for many transition ids in one query by writing the ids into a
            // scratch table and filtering with IN against it. The steps run in a fixed order:
            // create and fill the table, query it, then drop it. All three steps are handed to
            // LocalSQLUtils.ChainedAction, whose result is used as the rows to map.
            using (IDataProvider dataProvider = CDataServiceFactory
                                                .getDatabaseFactory()
                                                .createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // 32 random bytes give 64 hex characters once the dashes that BitConverter inserts
                // are removed. The first 21 are kept, so the name is TEMP_TRAN_ plus 21 hex
                // digits, 31 characters in all. Concurrent calls therefore get distinct tables
                // with overwhelming likelihood.
                var randomBytes = new byte[32];
                RandomNumberGenerator.Create().GetBytes(randomBytes);
                //converts the random bytes to string
                var tableName = "TEMP_TRAN_" + BitConverter
                                                    .ToString(randomBytes)
                                                    .Replace("-", "")
                                                    .Substring(0, 21);

                // Three lambdas: populate, query, drop. Each one captures the same tableName, so
                // all three work on one table. The query lambda is the one that returns a
                // DataRowCollection.
                var rows = LocalSQLUtils.ChainedAction(() =>
                {
                    // The helper opens its own provider, separate from the outer one. The name has
                    // no # prefix, so it is an ordinary table in the database, and each provider
                    // reaches it by name.
                    CreateAndPopulateTemporalTableIdTransitions(tableName, idTransitions);
                }, () =>
                {
                    StringBuilder strSql = new StringBuilder();
                    strSql.Append(" SELECT ");
                    strSql.Append(" idTransitionLog, ");
                    strSql.Append(" idCase, ");
                    strSql.Append(" idTransition, ");
                    strSql.Append(" idUser, ");
                    strSql.Append(" tlEntryDate, ");
                    strSql.Append(" idWorkItemFrom, ");
                    strSql.Append(" idWorkItemTo, ");
                    strSql.Append(" idTransitionType ");
                    strSql.Append(" FROM TRANSITIONLOG ");
                    // The table name is concatenated into the SQL text because a table name cannot
                    // be bound as a parameter. It consists only of the fixed prefix and hex
                    // digits.
                    strSql.Append(" WHERE idTransition IN (SELECT idTransition FROM " + tableName + ") ");
                    // Rows are sorted by case only, so rows within one case have no guaranteed
                    // order.
                    strSql.Append(" ORDER BY idCase ");


                    // This query runs on the outer provider, while creating and dropping the table
                    // each use a provider of their own.
                    DataTable dtResults = dataProvider.RunQuery(strSql.ToString(), "TRANSITIONLOG").Tables["TRANSITIONLOG"];

                    return dtResults.Rows;
                }, () =>
                {
                    // Drops the scratch table through a further provider once the query step has
                    // produced its rows.
                    DropTemporalTableIdTransitions(tableName);
                });

                // The rows are held in memory in their DataTable, so mapping them here does not
                // read the scratch table that has just been dropped.
                return GetTransitionLogList(rows);

            }
        }

        /// <summary>
        /// Builds one SQL batch and runs it in a single call. The batch drops any table with the
        /// same name, creates it with one bigint column, and inserts the ids in INSERT … SELECT a
        /// union all SELECT b statements of at most 200 rows each. With 450 ids, that gives
        /// statements of 200, 200 and 50 rows. An empty list sends only the drop and create part,
        /// leaving the table empty. A null list throws at Count before anything runs.
        /// </summary>
        private void CreateAndPopulateTemporalTableIdTransitions(string tableName, List<int> idTransitions)
        {
            using (IDataProvider dataProvider = CDataServiceFactory
                                                    .getDatabaseFactory()
                                                    .createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder strSql = new StringBuilder();
                // object_id returns NULL when no table has that name, so the drop runs only when
                // the name is already taken and the CREATE that follows then succeeds.
                strSql.Append(string.Concat("if object_id('", tableName, "') is not null begin drop table ", tableName, " end \n"));
                strSql.Append(string.Concat("CREATE TABLE ", tableName, " (idTransition bigint) \n"));

                // currentPackage is the position of the next id inside the current INSERT, from 1
                // to TOTAL_ROWS_PER_PACKAGE. A value of 1 means a new INSERT has to be opened
                // first.
                int currentPackage = 1;
                int TOTAL_ROWS_PER_PACKAGE = 200;
                int numberIdsTransitions = idTransitions.Count;
                for (int i = 0; i < numberIdsTransitions; i++)
                {
                    if (currentPackage == 1)
                    {
                        strSql.Append(string.Concat("INSERT INTO ", tableName, " "));
                    }

                    // Each id becomes a one-row SELECT whose value goes into the bigint column.
                    // Ids are formatted as plain integers into the text.
                    strSql.Append(string.Concat("SELECT ", idTransitions[i]));

                    // Chains with union all while the statement holds fewer than 200 rows and more
                    // ids follow. Trace: at i = 199 currentPackage is 200, so the statement ends
                    // with a semicolon and i = 200 opens a new INSERT. The last id always ends its
                    // statement, because i < count - 1 is false there.
                    if (currentPackage < TOTAL_ROWS_PER_PACKAGE
                       && i < numberIdsTransitions - 1)
                    { //if is not the last package, add union all
                        strSql.Append(" union all ");
                        currentPackage++;
                    }
                    else
                    {
                        //new command insert
                        strSql.Append("; \n");
                        currentPackage = 1;
                    }
                }

                // RunQuery is called without a table name, and its return value is not read.
                dataProvider.RunQuery(strSql.ToString());
            }
        }

        /// <summary>
        /// Issues a plain DROP TABLE with no existence check. If the table is already gone, SQL
        /// Server raises an error for this statement.
        /// </summary>
        private void DropTemporalTableIdTransitions(string nameTable)
        {
            using (IDataProvider dataProvider = CDataServiceFactory
                                        .getDatabaseFactory()
                                        .createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append(string.Concat("\nDROP TABLE ", nameTable, " \n"));
                dataProvider.RunQuery(strSql.ToString());
            }
        }

        /// <summary>
        /// Gets the transition log.
        /// </summary>
        /// <param name="idTransition">The id transition.</param>
        /// <returns></returns>
        public new List<TransitionLogInfo> GetTransitionLog(int idTransition)
        {

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Same columns and order as the list overload, but for a single transition id
                // bound as @idTransition. Each log row with that id is returned, ordered by case.
                StringBuilder strSql = new StringBuilder();

                strSql.Append(" SELECT ");
                strSql.Append(" idTransitionLog, ");
                strSql.Append(" idCase, ");
                strSql.Append(" idTransition, ");
                strSql.Append(" idUser, ");
                strSql.Append(" tlEntryDate, ");
                strSql.Append(" idWorkItemFrom, ");
                strSql.Append(" idWorkItemTo, ");
                strSql.Append(" idTransitionType ");
                strSql.Append(" FROM TRANSITIONLOG ");
                strSql.Append(" WHERE idTransition = @idTransition ");
                strSql.Append(" ORDER BY idCase ");

                dataProvider.AddParameter("@idTransition", EDataType.Int, sizeof(Int32), idTransition);

                DataTable dtResults = dataProvider.RunQuery(strSql.ToString(), "TRANSITIONLOG").Tables["TRANSITIONLOG"];

                // An id with no log rows gives an empty list.
                return GetTransitionLogList(dtResults.Rows);
            }
        }

        /// <summary>
        /// get list: transitionlog
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private List<TransitionLogInfo> GetTransitionLogList(DataRowCollection rows)
        {
            // Shared by both public GetTransitionLog overloads. It produces one object per row, in
            // row order.
            List<TransitionLogInfo> listResults = new List<TransitionLogInfo>();
            foreach (DataRow row in rows)
            {
                listResults.Add(GetTransitionLogElem(row));
            }
            return listResults;
        }

        /// <summary>
        /// Get element: transitionLog
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private TransitionLogInfo GetTransitionLogElem(DataRow row)
        {
            // NULL numeric columns become 0 and a NULL entry date becomes DateTime.Now.
            // Convert.ToInt32 throws OverflowException for a stored value outside the Int32 range.
            return new TransitionLogInfo()
            {
                IdCase = row["idCase"] is DBNull ? 0 : Convert.ToInt32(row["idCase"]),
                IdTransition = row["idTransition"] is DBNull ? 0 : Convert.ToInt32(row["idTransition"]),
                IdUser = row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"]),
                TlEntryDate = row["tlEntryDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["tlEntryDate"]),
                IdWorkItemFrom = row["idWorkItemFrom"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemFrom"]),
                IdWorkItemTo = row["idWorkItemTo"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemTo"]),
                IdTransitionType = row["idTransitionType"] is DBNull ? 0 : Convert.ToInt32(row["idTransitionType"])
            };
        }

        /// <summary>
        /// Get transition info query result
        /// </summary>
        /// <returns></returns>
        public new List<TransitionLogInfo> GetTransitionLogInfoQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // No filter is applied, so the whole table is read, newest entry first, and the
                // list grows with the table.
                var strSql = "SELECT idTransitionLog, idCase, idTransition, idUser, tlEntryDate, idWorkItemFrom, idWorkItemTo, idTransitionType" +
                    " FROM TRANSITIONLOG" +
                    " ORDER BY tlEntryDate DESC";
                DataTable dtResult = dataProvider.RunQuery(strSql.ToString(), "TRANSITIONLOG").Tables["TRANSITIONLOG"];

                // Resolves to the private GetTransitionLog(DataRowCollection) overload. The
                // argument type selects it over the public int and List<int> overloads.
                return GetTransitionLog(dtResult.Rows);
            }
        }

        /// <summary>
        /// get List: TransitionLog
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private List<TransitionLogInfo> GetTransitionLog(DataRowCollection rows)
        {
            // Builds one object per row through GetTransitionInfo, in the descending date order of
            // the query.
            List<TransitionLogInfo> listResults = new List<TransitionLogInfo>();
            foreach (DataRow row in rows)
            {
                listResults.Add(GetTransitionInfo(row));
            }
            return listResults;
        }

        /// <summary>
        /// Get element: TransitionInfo
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private TransitionLogInfo GetTransitionInfo(DataRow row)
        {
            // Same column mapping and NULL defaults as GetTransitionLogElem.
            return new TransitionLogInfo()
            {
                IdCase = row["idCase"] is DBNull ? 0 : Convert.ToInt32(row["idCase"]),
                IdTransition = row["idTransition"] is DBNull ? 0 : Convert.ToInt32(row["idTransition"]),
                IdUser = row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"]),
                TlEntryDate = row["tlEntryDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["tlEntryDate"]),
                IdWorkItemFrom = row["idWorkItemFrom"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemFrom"]),
                IdWorkItemTo = row["idWorkItemTo"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemTo"]),
                IdTransitionType = row["idTransitionType"] is DBNull ? 0 : Convert.ToInt32(row["idTransitionType"])
            };
        }

        /// <summary>
        /// Gets the trail info.
        /// </summary>
        /// <param name="iCaseId">The i case identifier.</param>
        /// <returns>List TransitionTrailLogInfo</returns>
        public new List<TransitionTrailLogInfo> GetTrailInfo(int iCaseId)
        {
            // The catch rethrows ProviderException with throw, which keeps the original stack
            // trace. Other exception types pass through unchanged.
            try
            {

                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(
                    CConfiguration.DefaultConfiguration))
                {
                    // Builds the trail of one case as a union of two halves. Each row is a log
                    // entry joined to its transition definition through t.*, its from and to
                    // tasks, and one user with area, location and position details.
                    StringBuilder strSql = new StringBuilder();

                    // First half: rows whose from work item has a state log row with state 4 or 7.
                    // The user is the one recorded in that state log row.
                    strSql.Append("(Select t.*, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.idCase, tl.tlEntryDate, u.iduser, u.fullName, u.userName, u.domain, up.idPosition, a.areaDisplayName, a.guidArea, ");
                    strSql.Append("l.locDisplayName, l.idParentLocation, l.guidLocation, op.posDisplayName, op.idParentPosition, op.guidPosition, tf.guidTask guidTaskFrom, tf.idtask IdTaskFromTask, tf.tskName tskNameFrom, tt.guidTask guidTaskTo, tt.idtask idTaskTo, tt.tskName tskNameTo ");
                    strSql.Append("From TRANSITIONLOG tl   ");
                    strSql.Append("Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                    strSql.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask  ");
                    strSql.Append("Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                    // Being an inner join, it leaves out log rows whose from work item has no
                    // state log row in this half.
                    strSql.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemFrom  ");
                    strSql.Append("Inner Join WFUSER u on u.idUser = wsl.idUser  ");
                    // Area, location and position are left joins, so a user without them still
                    // appears with NULL columns. A user with several positions yields one row per
                    // position.
                    strSql.Append("Left outer Join AREA a on a.idArea = u.idArea  ");
                    strSql.Append("Left outer Join LOCATION l on l.idLocation = u.idLocation  ");
                    strSql.Append("Left outer Join USERPOSITION up on up.idUser = u.idUser  ");
                    strSql.Append("Left outer Join ORGPOSITION op on op.idPosition = up.idPosition  ");
                    strSql.Append("Where idcase = @idCase and wsl.idState IN (4, 7)  ");
                    // UNION removes rows that are identical in every column across both halves.
                    strSql.Append("UNION  ");
                    strSql.Append("Select t.*, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.idCase, tl.tlEntryDate, u.iduser, u.fullName, u.userName, u.domain, up.idPosition, a.areaDisplayName, a.guidArea, ");
                    strSql.Append("l.locDisplayName, l.idParentLocation, l.guidLocation, op.posDisplayName, op.idParentPosition, op.guidPosition, tf.guidTask guidTaskFrom, tf.idtask IdTaskFromTask, tf.tskName tskNameFrom, tt.guidTask guidTaskTo, tt.idtask idTaskTo, tt.tskName tskNameTo ");
                    strSql.Append("From TRANSITIONLOG tl   ");
                    strSql.Append("Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                    strSql.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask  ");
                    strSql.Append("Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                    // Second half: rows whose to work item has a state log row with a state other
                    // than 4 or 7. The user is each current assignee of that work item with
                    // deleted = 0, one row per assignee. A state log row with a NULL state
                    // satisfies neither IN nor NOT IN, so it falls in neither half.
                    strSql.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemTo  ");
                    strSql.Append("inner join CURRENTASSIGNEE curAsig on curAsig.idWorkitem = tl.idWorkitemTo and curAsig.deleted = 0  ");
                    strSql.Append("Inner Join WFUSER u on u.idUser = curAsig.idUser  ");
                    strSql.Append("Left outer Join AREA a on a.idArea = u.idArea  ");
                    strSql.Append("Left outer Join LOCATION l on l.idLocation = u.idLocation  ");
                    strSql.Append("Left outer Join USERPOSITION up on up.idUser = u.idUser  ");
                    strSql.Append("Left outer Join ORGPOSITION op on op.idPosition = up.idPosition  ");
                    strSql.Append("Where idcase = @idCase and wsl.idState NOT IN (4, 7))  ");
                    // The ORDER BY follows the closing parenthesis and sorts the combined result
                    // by log entry date.
                    strSql.Append("Order By tlEntryDate");

                    dataProvider.AddParameter("@idCase", EDataType.Int, sizeof(Int32), iCaseId);

                    DataTable dtResult = dataProvider.RunQuery(strSql.ToString(), "TRAILINFO").Tables["TRAILINFO"];

                    // The mapping runs inside the using and try blocks, so a ProviderException
                    // raised here also passes through the catch.
                    return GetTrailInfoList(dtResult.Rows);
                }
            }
            catch (Prirenor.DA.Exceptions.ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// gets list: traiInfo
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private List<TransitionTrailLogInfo> GetTrailInfoList(DataRowCollection rows)
        {
            // Builds one trail object per row, keeping the entry date order of the query.
            List<TransitionTrailLogInfo> listResults = new List<TransitionTrailLogInfo>();
            foreach (DataRow row in rows)
            {
                listResults.Add(GetTrailInfoElem(row));
            }
            return listResults;
        }

        /// <summary>
        /// Get element: trailInfo
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private TransitionTrailLogInfo GetTrailInfoElem(DataRow row)
        {
            // Reads the TRANSITION columns brought in by t.*, such as guidTransition, names,
            // diagram geometry, ports and error code, together with the aliased task, user and
            // organisation columns. The user from either half lands in IdUserTo. GUID columns are
            // parsed from their string form, and text that is not a GUID throws FormatException. A
            // column name absent from the result makes the DataRow indexer throw
            // ArgumentException.
            TransitionTrailLogInfo transitionInfo = new TransitionTrailLogInfo
            {
                IdTransitionTr = row["idTransition"] is DBNull ? 0 : Convert.ToInt32(row["idTransition"]),
                GuidTransition = row["guidTransition"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidTransition"]))),
                TrName = row["trName"] is DBNull ? null : Convert.ToString(row["trName"]),
                TrDisplayname = row["trDisplayName"] is DBNull ? null : Convert.ToString(row["trDisplayName"]),
                TrDescription = row["trDescription"] is DBNull ? null : Convert.ToString(row["trDescription"]),
                DiagramXpos = row["DiagramXPos"] is DBNull ? 0 : Convert.ToInt32(row["DiagramXPos"]),
                DiagramYpos = row["DiagramYPos"] is DBNull ? 0 : Convert.ToInt32(row["DiagramYPos"]),

                DiagramWidth = row["DiagramWidth"] is DBNull ? 0 : Convert.ToInt32(row["DiagramWidth"]),
                DiagramHeight = row["DiagramHeight"] is DBNull ? 0 : Convert.ToInt32(row["DiagramHeight"]),
                IdTaskFrom = row["idTaskFrom"] is DBNull ? 0 : Convert.ToInt32(row["idTaskFrom"]),
                IdTaskTo = row["idTaskTo"] is DBNull ? 0 : Convert.ToInt32(row["idTaskTo"]),
                TrDefaultOption = row["trDefaultOption"] is DBNull ? 0 : Convert.ToInt32(row["trDefaultOption"]),
                IdWorkFlow = row["idWorkflow"] is DBNull ? 0 : Convert.ToInt32(row["idWorkflow"]),
                IdTransitionTypeTrans = row["idTransitionType"] is DBNull ? 0 : Convert.ToInt32(row["idTransitionType"]),
                DplyTransition = row["dplyTransition"] is DBNull ? 0 : Convert.ToInt32(row["dplyTransition"]),
                TrStartPort = row["trStartPort"] is DBNull ? 0 : Convert.ToInt32(row["trStartPort"]),
                TrendPort = row["trEndPort"] is DBNull ? 0 : Convert.ToInt32(row["trEndPort"]),
                IdErrorCode = row["idErrorCode"] is DBNull ? 0 : Convert.ToInt32(row["idErrorCode"]),
                IdTransitionLog = row["idTransitionLog"] is DBNull ? (long)0 : Convert.ToInt64(row["idTransitionLog"]),
                IdWorkItemFrom = row["idWorkItemFrom"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemFrom"]),
                IdWorkItemTo = row["idWorkItemTo"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemTo"]),
                IdCase = row["idCase"] is DBNull ? 0 : Convert.ToInt32(row["idCase"]),
                TlEntryDate = row["tlEntryDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["tlEntryDate"]),
                IdUserTo = row["iduser"] is DBNull ? 0 : Convert.ToInt32(row["iduser"]),
                FullName = row["fullName"] is DBNull ? null : Convert.ToString(row["fullName"]),
                UserName = row["userName"] is DBNull ? null : Convert.ToString(row["userName"]),
                Domain = row["domain"] is DBNull ? null : Convert.ToString(row["domain"]),
                IdPosition = row["idPosition"] is DBNull ? 0 : Convert.ToInt32(row["idPosition"]),
                AreaDisplayName = row["areaDisplayName"] is DBNull ? null : Convert.ToString(row["areaDisplayName"]),
                GuidArea = row["guidArea"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidArea"]))),
                LocDisplayName = row["locDisplayName"] is DBNull ? null : Convert.ToString(row["locDisplayName"]),
                IdParentLocation = row["idParentLocation"] is DBNull ? 0 : Convert.ToInt32(row["idParentLocation"]),
                GuidLocation = row["guidLocation"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidLocation"]))),
                PosDisplayName = row["posDisplayName"] is DBNull ? null : Convert.ToString(row["posDisplayName"]),
                IdParentPosition = row["idParentPosition"] is DBNull ? 0 : Convert.ToInt32(row["idParentPosition"]),
                GuidPosition = row["guidPosition"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidPosition"]))),
                TskNameFrom = row["tskNameFrom"] is DBNull ? null : Convert.ToString(row["tskNameFrom"]),
                GuidTaskFrom = row["guidTaskFrom"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidTaskFrom"]))),
                IdTaskFromTask = row["IdTaskFromTask"] is DBNull ? 0 : Convert.ToInt32(row["IdTaskFromTask"]),
                GuidTaskTo = row["guidTaskTo"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidTaskTo"]))),
                IdTaskToTask = row["idTaskTo"] is DBNull ? 0 : Convert.ToInt32(row["idTaskTo"]),
                TskNameTo = row["tskNameTo"] is DBNull ? null : Convert.ToString(row["tskNameTo"])
            };
            return transitionInfo;
        }

        /// <summary>
        /// Gets the trail info without users.
        /// </summary>
        /// <param name="iCaseId">The i case identifier.</param>
        /// <returns>List: TransitionTrailLogInfo</returns>
        public new List<TransitionTrailLogInfo> GetTrailInfoWithoutUsers(int iCaseId)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Uses the same two-half split as GetTrailInfo but without the user, assignee and
                // organisation joins. A to-side work item therefore appears whether or not it has
                // a current assignee.
                StringBuilder strSql = new StringBuilder();

                // The from half fills guidTaskFrom and puts NULL in guidTaskTo and idTaskTo, and
                // the to half does the reverse. This keeps both SELECT lists the same width and
                // column order, as UNION requires. tskNameFrom and tskNameTo are filled in both
                // halves.
                strSql.Append("(Select t.guidTRansition, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.tlEntryDate, tf.guidTask guidTaskFrom, tf.tskName tskNameFrom, null guidTaskTo, null idTaskTo, tt.tskName tskNameTo ");
                strSql.Append("From TRANSITIONLOG tl   ");
                strSql.Append("Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                strSql.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask  ");
                strSql.Append("Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                strSql.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemFrom  ");
                strSql.Append("Where idcase = @idCase and wsl.idState IN (4, 7)  ");
                strSql.Append("UNION  ");
                strSql.Append("Select t.guidTRansition, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.tlEntryDate, null guidTaskFrom, tf.tskName tskNameFrom, tt.guidTask guidTaskTo, tt.idtask idTaskTo, tt.tskName tskNameTo ");
                strSql.Append("From TRANSITIONLOG tl   ");
                strSql.Append("Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                strSql.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask  ");
                strSql.Append("Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                strSql.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemTo  ");
                strSql.Append("Where idcase = @idCase and wsl.idState NOT IN (4, 7))  ");
                strSql.Append("Order By tlEntryDate");

                dataProvider.AddParameter("@idCase", EDataType.Int, sizeof(Int32), iCaseId);

                DataTable dtResult = dataProvider.RunQuery(strSql.ToString(), "TRAILINFO").Tables["TRAILINFO"];

                // Mapping goes through the same helpers as the Guid overload.
                return GetTrailInfoWithoutUsersList(dtResult.Rows);
            }
        }

        /// <summary>
        /// groups list: previous list
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private List<TransitionTrailLogInfo> GetTrailInfoWithoutUsersList(DataRowCollection rows)
        {
            // Shared by both GetTrailInfoWithoutUsers overloads, one object per row in entry date
            // order.
            List<TransitionTrailLogInfo> listResults = new List<TransitionTrailLogInfo>();
            foreach (DataRow row in rows)
            {
                listResults.Add(GetTrailInfoWithoutUsersElem(row));
            }
            return listResults;
        }

        /// <summary>
        /// Returns a element: previous list
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private TransitionTrailLogInfo GetTrailInfoWithoutUsersElem(DataRow row)
        {
            // Reads only the ten columns the two queries select, so every other property keeps its
            // default. On from-half rows, GuidTaskTo is null and IdTaskToTask is 0. On to-half
            // rows, GuidTaskFrom is null.
            TransitionTrailLogInfo transitionInfo = new TransitionTrailLogInfo
            {
                GuidTransition = row["guidTRansition"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidTRansition"]))),
                IdTransitionLog = row["idTransitionLog"] is DBNull ? (long)0 : Convert.ToInt64(row["idTransitionLog"]),
                IdWorkItemFrom = row["idWorkItemFrom"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemFrom"]),
                IdWorkItemTo = row["idWorkItemTo"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemTo"]),
                TlEntryDate = row["tlEntryDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["tlEntryDate"]),
                GuidTaskFrom = row["guidTaskFrom"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidTaskFrom"]))),
                TskNameFrom = row["tskNameFrom"] is DBNull ? null : Convert.ToString(row["tskNameFrom"]),
                GuidTaskTo = row["guidTaskTo"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidTaskTo"]))),
                IdTaskToTask = row["idTaskTo"] is DBNull ? 0 : Convert.ToInt32(row["idTaskTo"]),
                TskNameTo = row["tskNameTo"] is DBNull ? null : Convert.ToString(row["tskNameTo"])
            };
            return transitionInfo;
        }

        /// <summary>
        /// Gets the list trail info without user.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns>List: TransitionTrailLogInfo</returns>
        public new List<TransitionTrailLogInfo> GetTrailInfoWithoutUsers(Guid guid)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Same query as the int overload, but the case is resolved through
                // wfcase.caseguid. Because of IN, log rows of each case carrying that guid are
                // included. An unknown guid gives an empty list.
                StringBuilder strSql = new StringBuilder();

                strSql.Append("(Select t.guidTRansition, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.tlEntryDate, tf.guidTask guidTaskFrom, tf.tskName tskNameFrom, null guidTaskTo, null idTaskTo, tt.tskName tskNameTo ");
                strSql.Append("From TRANSITIONLOG tl   ");
                strSql.Append("Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                strSql.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask  ");
                strSql.Append("Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                strSql.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemFrom  ");
                strSql.Append("Where idcase in (select idCase from wfcase where caseguid = @caseGuid) and wsl.idState IN (4, 7)  ");
                strSql.Append("UNION  ");
                strSql.Append("Select t.guidTRansition, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.tlEntryDate, null guidTaskFrom, tf.tskName tskNameFrom, tt.guidTask guidTaskTo, tt.idtask idTaskTo, tt.tskName tskNameTo ");
                strSql.Append("From TRANSITIONLOG tl   ");
                strSql.Append("Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                strSql.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask  ");
                strSql.Append("Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                strSql.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemTo  ");
                strSql.Append("Where idcase in (select idCase from wfcase where caseguid = @caseGuid) and wsl.idState NOT IN (4, 7))  ");
                strSql.Append("Order By tlEntryDate");

                dataProvider.AddParameter("@caseGuid", EDataType.Guid, 0, guid);

                DataTable dtResult = dataProvider.RunQuery(strSql.ToString(), "TRAILINFO").Tables["TRAILINFO"];

                // Mapped by the same helpers as the int overload, so the two overloads produce
                // identically shaped objects.
                return GetTrailInfoWithoutUsersList(dtResult.Rows);
            }
        }

        /// <summary>
        /// Gets list trail userInfo
        /// </summary>
        /// <param name="iCaseId"></param>
        /// <param name="guidTask"></param>
        /// <returns></returns>
        public new List<TransitionTrailLogInfo> GetTrailUsers(int iCaseId, Guid guidTask)
        {

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Lists, for one case and one task guid, the users seen at that task. From half:
                // log rows leaving the task with state 4 or 7, where the state log user also has
                // to equal the user on the log row; the work item state comes from
                // VWBA_WFE_WORKITEMCL. To half: log rows entering the task with any other state;
                // the user is a current assignee with deleted = 0, and the state comes from
                // WORKITEM.
                StringBuilder strSql = new StringBuilder();

                // Wrapping the union in the derived table TableUnion lets the ORDER BY on
                // wislEntryDate sort the whole combined result, newest state log entry first.
                strSql.Append("Select * from (Select tl.idTransitionLog, u.idUser, u.fullName, u.username, u.domain, tf.guidTask guidTaskFrom, null guidTaskTo, tl.idWorkitemFrom as idWorkItem, w.idWorkItemState, wsl.wislEntryDate ");
                strSql.Append("From TRANSITIONLOG tl ");
                strSql.Append("Inner Join TRANSITION t on t.idtransition = tl.idtransition ");
                strSql.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask ");
                strSql.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemFrom ");
                strSql.Append("Inner Join WFUSER u on u.idUser = wsl.idUser and tl.idUser = wsl.idUser ");
                strSql.Append("inner Join VWBA_WFE_WORKITEMCL w on w.idWorkItem = tl.idWorkItemFrom ");
                strSql.Append("Where tl.idcase = @idCase and wsl.idState IN (4, 7) and tf.guidtask = @guidTask  ");
                strSql.Append("UNION  ");

                strSql.Append("Select tl.idTransitionLog, u.idUser, u.fullName, u.username, u.domain, null guidTaskFrom, tt.guidTask guidTaskTo, tl.idWorkItemTo as idWorkItem, w.idWorkItemState, wsl.wislEntryDate ");
                strSql.Append("From TRANSITIONLOG tl   ");
                strSql.Append("Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                strSql.Append("Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                strSql.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemTo  ");
                strSql.Append("inner join CURRENTASSIGNEE curAsig on curAsig.idWorkitem = tl.idWorkitemTo and curAsig.deleted = 0  ");
                // The CASE falls back to the state log user when the assignee row has a NULL
                // idUser. The inner join on CURRENTASSIGNEE still requires an assignee row to
                // exist.
                strSql.Append("Inner Join WFUSER u on\tu.idUser = CASE WHEN curAsig.idUser IS NOT NULL THEN curAsig.idUser ELSE wsl.idUser END ");
                // This half needs the work item in WORKITEM, while the from half needs it in
                // VWBA_WFE_WORKITEMCL.
                strSql.Append("inner Join WORKITEM w on w.idWorkItem = tl.idWorkitemTo ");
                strSql.Append("Where tl.idcase = @idCase and wsl.idState NOT IN (4, 7) and  tt.guidtask = @guidTask ) TableUnion ORDER BY wislEntryDate DESC ");


                dataProvider.AddParameter("@idCase", EDataType.Int, sizeof(Int32), iCaseId);
                dataProvider.AddParameter("@guidTask", EDataType.Guid, 0, guidTask);


                DataTable dtResult = dataProvider.RunQuery(strSql.ToString(), "TRAILUSERS").Tables["TRAILUSERS"];

                // A task guid that the case never passed through gives an empty list.
                return GetTrailUsersList(dtResult.Rows);
            }
        }

        /// <summary>
        /// get traiUserInfo List
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private List<TransitionTrailLogInfo> GetTrailUsersList(DataRowCollection rows)
        {
            // Builds one object per row in the newest-first order of the query.
            List<TransitionTrailLogInfo> listResults = new List<TransitionTrailLogInfo>();
            foreach (DataRow row in rows)
            {
                listResults.Add(GetTrailUsersElem(row));
            }
            return listResults;
        }

        /// <summary>
        /// Gets element: trailUserInfo
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private TransitionTrailLogInfo GetTrailUsersElem(DataRow row)
        {
            // idUser fills both IdUserTo and IdUser, and the work item state is stored in
            // TrDefaultOption. The code reads userName while the SQL selects u.username; DataRow
            // lookup falls back to a case-insensitive match when there is no exact one, so the
            // column resolves. wislEntryDate only drives the ordering.
            TransitionTrailLogInfo transitionInfo = new TransitionTrailLogInfo
            {
                IdTransitionLog = row["idTransitionLog"] is DBNull ? (long)0 : Convert.ToInt64(row["idTransitionLog"]),
                IdUserTo = row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"]),
                IdUser = row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"]),
                FullName = row["fullName"] is DBNull ? null : Convert.ToString(row["fullName"]),
                UserName = row["userName"] is DBNull ? null : Convert.ToString(row["userName"]),
                Domain = row["domain"] is DBNull ? null : Convert.ToString(row["domain"]),
                GuidTaskFrom = row["guidTaskFrom"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidTaskFrom"]))),
                GuidTaskTo = row["guidTaskTo"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidTaskTo"]))),
                TrDefaultOption = row["idWorkItemState"] is DBNull ? 0 : Convert.ToInt32(row["idWorkItemState"])
            };
            return transitionInfo;
        }

        /// <summary>
        /// Returns a list of TransitionTrailLogInfo
        /// </summary>
        /// <param name="idCase"></param>
        /// <returns></returns>
        public new List<TransitionTrailLogInfo> GetActivityLog(int idCase)
        {
            using (IDataProvider dataProvider = CDataServiceFactory
                                                .getDatabaseFactory()
                                                .createDataProvider(CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("@idCase", EDataType.Int, sizeof(Int32), idCase);

                // RunQuery names the table Log, but the result is read positionally as Tables[0].
                DataSet result = dataProvider.RunQuery(ACTIVITY_LOG_SQL, "Log");

                // A case with no log rows gives an empty list.
                return GetActivityLogList(result.Tables[0].Rows);
            }
        }

        /// <summary>
        /// get activity log list
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private List<TransitionTrailLogInfo> GetActivityLogList(DataRowCollection rows)
        {
            // Builds one object per row, in idtransitionlog order.
            List<TransitionTrailLogInfo> listResults = new List<TransitionTrailLogInfo>();
            foreach (DataRow row in rows)
            {
                listResults.Add(GetActivityLogElem(row));
            }
            return listResults;
        }

        /// <summary>
        /// gets activitylog list by element
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private TransitionTrailLogInfo GetActivityLogElem(DataRow row)
        {
            // TaskFromDisplayName fills both TrDisplayname and TskNameFrom, and GuidTaskFrom is
            // read from the guidTask column, the from task's guid. Names such as idTransitionLog
            // and tlEntryDate differ in case from the SQL's TL.idtransitionlog and TL.tlentrydate
            // and resolve through case-insensitive lookup. idWorkItemTo is not selected, so
            // IdWorkItemTo keeps its default.
            TransitionTrailLogInfo transitionInfo = new TransitionTrailLogInfo()
            {
                IdTransitionLog = row["idTransitionLog"] is DBNull ? 0 : Convert.ToInt64(row["idTransitionLog"]),
                IdTaskFrom = row["idTaskFrom"] is DBNull ? 0 : Convert.ToInt32(row["idTaskFrom"]),
                TrDisplayname = row["TaskFromDisplayName"] is DBNull ? null : Convert.ToString(row["TaskFromDisplayName"]),
                TskNameFrom = row["TaskFromDisplayName"] is DBNull ? null : Convert.ToString(row["TaskFromDisplayName"]),
                IdTaskType = row["idTaskType"] is DBNull ? 0 : Convert.ToInt32(row["idTaskType"]),
                GuidTaskFrom = row["guidTask"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidTask"]))),
                IdTaskToTask = row["idTaskTo"] is DBNull ? 0 : Convert.ToInt32(row["idTaskTo"]),
                IdTaskTypeTO = row["idTaskTypeTO"] is DBNull ? 0 : Convert.ToInt32(row["idTaskTypeTO"]),
                TskNameTo = row["TaskToDisplayName"] is DBNull ? null : Convert.ToString(row["TaskToDisplayName"]),
                FullName = row["fullName"] is DBNull ? null : Convert.ToString(row["fullName"]),
                TlEntryDate = row["tlEntryDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["tlEntryDate"]),
                IdWorkItemFrom = row["idWorkItemFrom"] is DBNull ? (long)0 : Convert.ToInt64(row["idWorkItemFrom"]),
                GuidTaskTo = row["guidTaskTo"] is DBNull ? ((Guid?)null) : (new Guid(Convert.ToString(row["guidTaskTo"])))
            };
            return transitionInfo;
        }

        /// <summary>
        /// Delete transitionLog on cancel a task
        /// </summary>
        /// <param name="iWorkItemId"></param>
        public new void DeleteTransitionLogWorkItem(long iWorkItemId)
        {

            using (IDataProvider dataProvider = CDataServiceFactory
                                                .getDatabaseFactory()
                                                .createDataProvider(CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("@iWorkItemId", EDataType.BigInt, sizeof(long), iWorkItemId);

                // Removes each log row whose target is the given work item. Rows where that item
                // is the source stay in place. When no row matches, nothing is deleted and no
                // error is raised.
                dataProvider.RunQuery(" DELETE TRANSITIONLOG WHERE idWorkItemTo = @iWorkItemId ");
            }

        }

        /// <summary>
        /// delete transitionLog by idCase
        /// </summary>
        /// <param name="idCase"></param>
        public new void DeleteTransitionLogIdCase(int idCase)
        {
            using (IDataProvider dataProvider = CDataServiceFactory
                                               .getDatabaseFactory()
                                               .createDataProvider(CConfiguration.DefaultConfiguration))
            {

                dataProvider.AddParameter("@idCase", EDataType.Int, sizeof(Int32), idCase);

                // Removes every log row of the case in one statement. A case with no rows is not
                // an error.
                dataProvider.RunQuery("DELETE FROM TRANSITIONLOG WHERE idCase = @idCase");
            }
        }
    }
}
