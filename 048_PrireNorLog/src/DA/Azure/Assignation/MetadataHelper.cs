/*
 * Reads workflow data (tasks, cases, users and transitions) from the database configured by
 * CConfiguration.DefaultConfiguration and turns it into counts, id lists, names and
 * TransitionTrailLogInfo objects. Each public-facing method opens its own IDataProvider, so there
 * is no connection or state shared between calls. The three trail methods and the activity-log
 * method first copy the caller's TransitionLogEntry list into a randomly named table, then join it
 * against TRANSITION, TASK, WISTATELOG and WFUSER, and finally drop the table. The create, query
 * and drop steps are handed to LocalSQLUtils.ChainedAction in that order, and the only thing they
 * share is the table name.
 */
using Prirenor.DA.Defs;
using Prirenor.Interfaces.AssignationLog;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System;
using Prirenor.DA;
using PrireNor.Log.DA.LocalSQL;
using System.Security.Cryptography;

namespace PrireNor.Log.DA.Azure.Assignation
{
    /// <summary>
    /// Stateless holder of static query helpers; every member is static, and nothing is cached
    /// between calls.
    /// </summary>
    public class MetadataHelper
    {

        /// <summary>
        /// Counts TASK rows whose idTask is in the distinct IdUser values of the entries, whose
        /// task type is not 12 and whose workflow is iProcDefId; returns 0 when the scalar comes
        /// back null or DBNull.
        /// </summary>
        internal static int GetAssignationCount(int iProcDefId, List<AssignationLogEntry> assignationLogEntries)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Builds a comma-separated list with one value per distinct IdUser, keeping
                // first-seen order: users 4, 9, 4 become "4,9". Aggregate has no seed, so an empty
                // list throws InvalidOperationException; the caller must pass at least one entry.
                var usersIdsString = assignationLogEntries
                    .GroupBy(x => x.IdUser)
                    .Select(g => g.First())
                    .ToList()
                    .Select(i => i.IdUser.ToString())
                    .Aggregate((i, j) => i + "," + j);

                // The list is written straight into the SQL text rather than passed as a
                // parameter; this is possible because each value comes from the integer IdUser.
                string sqlQuery = " SELECT COUNT(idTask) FROM TASK  WHERE TASK.idTask IN (" + usersIdsString + ")" +
                    " AND TASK.idTaskType <> @idTaskType AND TASK.idWorkflow = @iProcDefId ";

                // The excluded task type (12) is bound as a 4-byte int parameter rather than
                // written into the SQL text.
                dataProvider.AddParameter("@idTaskType", EDataType.Int, 4, 12);
                dataProvider.AddParameter("@iProcDefId", EDataType.Int, 4, iProcDefId);

                var queryResult = dataProvider.RunQueryScalar(sqlQuery.ToString());
                // The scalar is turned into a string and parsed back to an int, so a COUNT result
                // of any numeric provider type ends up as an int.
                return (queryResult != null && queryResult != DBNull.Value ? int.Parse(queryResult.ToString()) : 0);
            }
        }

        /// <summary>
        /// Returns the idCase of every WFCASE row whose caseguid matches, in the order the provider
        /// returns them; the list is empty when no row matches.
        /// </summary>
        internal static List<int> GetIdCaseAssignationWithGuid(Guid guid)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                List<int> listIdProc = new List<int>();

                string sqlQuery = " SELECT idCase FROM WFCASE WHERE caseguid = @caseGuid ";

                dataProvider.AddParameter("@caseGuid", EDataType.Int, 0, guid);
                // The result is read from the first table of the returned DataSet, which is named
                // "WFCASE".
                DataTable results = dataProvider.RunQuery(sqlQuery.ToString(), "WFCASE").Tables[0];


                if (results.Rows.Count > 0)
                {
                    foreach (DataRow item in results.Rows)
                    {
                        // A null idCase is added as 0 instead of being skipped, so the list always
                        // has one element per row.
                        listIdProc.Add(item["idCase"] != DBNull.Value ? Convert.ToInt32(item["idCase"]) : 0);
                    }
                }
                
                return listIdProc;
            }
        }

        /// <summary>
        /// Returns a comma-separated id list made of the case, its parent (when it has one) and its
        /// direct children. Example: for case 5 with parent 3 and children 7 and 8, rows 5, 7 and 8
        /// give "5,3,7,8," and then "5,3,7,8" after trimming. When no row matches, the result is
        /// just "5".
        /// </summary>
        internal static StringBuilder GetIdCaseAssignation(int iProcId)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder strListIdProc = new StringBuilder();

                // One query fetches both the case itself (idCase = @idCase) and its direct
                // children (idParentCase = @idCase); grandchildren are not included.
                string sqlQuery = " SELECT idCase, idParentCase FROM WFCASE WHERE idParentCase = @idCase " +
                     " OR idCase = @idCase ";

                dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                DataTable results = dataProvider.RunQuery(sqlQuery.ToString(), "PROCFAMILY").Tables[0];


                if (results.Rows.Count > 0)
                {
                    foreach (DataRow item in results.Rows)
                    {

                        // The case's own row is found by comparing string forms of the ids; only
                        // this row adds the parent id, so the parent appears at most once.
                        if (item["idCase"].ToString() == iProcId.ToString())
                        {
                            // Obtiene Casos Hijos y al ultimo Pardre
                            strListIdProc.AppendFormat("{0},{1}", item["idCase"].ToString(), item["idParentCase"] != null && item["idParentCase"] != DBNull.Value ? item["idParentCase"].ToString() + "," : string.Empty);
                            continue;
                        }

                        // Obtiene los Casos Hijos
                        strListIdProc.AppendFormat("{0},", item["idCase"].ToString());
                    }

                    // Every append ends with a comma, so removing the last character leaves a
                    // clean list; this runs only when at least one row was appended.
                    strListIdProc.Remove(strListIdProc.Length - 1, 1);
                    return strListIdProc;
                }
                else
                {
                    // No rows means the case was not found, so the input id is returned alone and
                    // callers still get a usable list.
                    strListIdProc.Append(iProcId.ToString());
                    return strListIdProc;
                }
            }
        }

        /// <summary>
        /// Same count as GetAssignationCount, but without the workflow filter: it counts TASK rows
        /// whose idTask is in the entries' distinct IdUser values and whose type is not 12.
        /// </summary>
        internal static int GetProcessAssignationCount(List<AssignationLogEntry> assignationLogEntries)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Also Aggregate without a seed, so an empty entry list throws
                // InvalidOperationException before any query runs.
                var usersIdsString = assignationLogEntries
                    .GroupBy(x => x.IdUser)
                    .Select(g => g.First())
                    .ToList()
                    .Select(i => i.IdUser.ToString())
                    .Aggregate((i, j) => i + "," + j);

                string sqlQuery = " SELECT COUNT(idTask) FROM TASK  WHERE TASK.idTask IN (" + usersIdsString + ")" +
                    " AND TASK.idTaskType <> @idTaskType ";

                dataProvider.AddParameter("@idTaskType", EDataType.Int, 4, 12);

                var queryResult = dataProvider.RunQueryScalar(sqlQuery.ToString());
                return (queryResult != null && queryResult != DBNull.Value ? int.Parse(queryResult.ToString()) : 0);
            }
        }

        /// <summary>
        /// Looks up WFUSER.fullName for one user id.
        /// </summary>
        internal static string GetFullNameWithidUser(int idUser)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                string sqlQuery = " SELECT WFUSER.fullName FROM WFUSER  WHERE WFUSER.idUser = @idUser ";

                dataProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);

                var queryResult = dataProvider.RunQueryScalar(sqlQuery.ToString());
                // Returns an empty string, not null, both when the user does not exist and when
                // fullName is NULL, so callers cannot tell these two cases apart.
                return (queryResult != null && queryResult != DBNull.Value ? queryResult.ToString() : "");
            }
        }

        /// <summary>
        /// Returns one TransitionTrailLogInfo per matching row, with transition, task, user, area,
        /// location and position details for each log entry. Each entry is paired with a user
        /// through one of two routes, described in the query below. Rows come back sorted by the
        /// entry's position in the input list and then by date.
        /// </summary>
        internal static List<TransitionTrailLogInfo> GetTrailInfo(List<TransitionLogEntry> transitionLogEntries)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // 32 random bytes give 64 hex digits; only the first 21 are kept, so the table
                // name is always 10 + 21 = 31 characters long.
                byte[] data = new byte[32];
                using (var rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(data);
                }
                // The name has no '#' prefix, so it is an ordinary table rather than a session
                // temporary table. The create, query and drop steps each use their own provider,
                // and this is what lets all of them see it. The random suffix keeps concurrent
                // calls from using the same table.
                string tableName =
                    "TEMP_TRAN_" +
                    BitConverter.ToString(data)
                        .Replace("-", "")
                        .Substring(0, 21); // TABLE NAME MAX 128 CHARACTER

               // The three lambdas are passed in the order create-and-fill, query, drop; the query
               // lambda uses the outer dataProvider, while the other two open providers of their
               // own.
               return LocalSQLUtils.ChainedAction(
                    () => CreateAndPopulateTemporalTableTransitionLog(tableName, transitionLogEntries),
                    () =>
                    {
                        StringBuilder strQuery = new StringBuilder();

                        // The first half of the UNION takes log entries whose from-workitem has a
                        // WISTATELOG row in state 4 or 7; the user comes from that state log row.
                        strQuery.Append("(Select t.*, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.idCase, tl.tlEntryDate, u.iduser, u.fullName, u.userName, u.domain, up.idPosition, a.areaDisplayName, a.guidArea, ");
                        strQuery.Append("l.locDisplayName, l.idParentLocation, l.guidLocation, op.posDisplayName, op.idParentPosition, op.guidPosition, tf.guidTask guidTaskFrom, tf.idtask IdTaskFromTask, tf.tskName tskNameFrom, tt.guidTask guidTaskTo, tt.idtask idTaskTo, tt.tskName tskNameTo ");
                        strQuery.Append("From " + tableName + " tl Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                        strQuery.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask  Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                        strQuery.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemFrom Inner Join WFUSER u on u.idUser = wsl.idUser  ");
                        strQuery.Append("Left outer Join AREA a on a.idArea = u.idArea  Left outer Join LOCATION l on l.idLocation = u.idLocation  ");
                        strQuery.Append("Left outer Join USERPOSITION up on up.idUser = u.idUser Left outer Join ORGPOSITION op on op.idPosition = up.idPosition  ");
                        strQuery.Append("Where wsl.idState IN (4, 7)  ");
                        strQuery.Append("UNION  ");
                        // The second half uses the to-workitem when its state is not 4 or 7, and
                        // takes the user from the non-deleted CURRENTASSIGNEE row. The column list
                        // matches the first half, as UNION requires.
                        strQuery.Append("Select t.*, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.idCase, tl.tlEntryDate, u.iduser, u.fullName, u.userName, u.domain, up.idPosition, a.areaDisplayName, a.guidArea, ");
                        strQuery.Append("l.locDisplayName, l.idParentLocation, l.guidLocation, op.posDisplayName, op.idParentPosition, op.guidPosition, tf.guidTask guidTaskFrom, tf.idtask IdTaskFromTask, tf.tskName tskNameFrom, tt.guidTask guidTaskTo, tt.idtask idTaskTo, tt.tskName tskNameTo ");
                        strQuery.Append("From " + tableName + " tl Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                        strQuery.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask  Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                        strQuery.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemTo  ");
                        // Only assignee rows with deleted = 0 count, so a workitem that has no
                        // active assignee is left out of this half.
                        strQuery.Append("inner join CURRENTASSIGNEE curAsig on curAsig.idWorkitem = tl.idWorkitemTo and curAsig.deleted = 0  ");
                        strQuery.Append("Inner Join WFUSER u on u.idUser = curAsig.idUser  Left outer Join AREA a on a.idArea = u.idArea  ");
                        strQuery.Append("Left outer Join LOCATION l on l.idLocation = u.idLocation Left outer Join USERPOSITION up on up.idUser = u.idUser  ");
                        strQuery.Append("Left outer Join ORGPOSITION op on op.idPosition = up.idPosition  ");
                        strQuery.Append("Where wsl.idState NOT IN (4, 7))  ");
                        // idTransitionLog in the copied table is the entry's index in the input
                        // list, so this ordering follows the caller's list order, with the date as
                        // the tie-breaker. UNION removes rows that are exact duplicates.
                        strQuery.Append("Order By idTransitionLog, tlEntryDate ");

                        // The rows are read from the table named "TRAILINFO" in the returned
                        // DataSet and mapped one by one.
                        return GetTrailInfoList(dataProvider.RunQuery(strQuery.ToString(), "TRAILINFO").Tables["TRAILINFO"].Rows);
                    },
                    () => DropTemporalTableTransitionLog(tableName)
                );
            }
        }

        /// <summary>
        /// Recreates the table and fills it with one row per entry. The rows are sent as INSERT ...
        /// SELECT statements, with up to 200 SELECTs joined by UNION ALL in each statement, and
        /// everything is sent in a single batch.
        /// </summary>
        private static void CreateAndPopulateTemporalTableTransitionLog(string tableName, List<TransitionLogEntry> transitionLog)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder strQuery = new StringBuilder();

                // A table that already has this name is dropped first, so the create statement
                // cannot fail on an existing object.
                strQuery.Append("if object_id('" + tableName + "') is not null begin drop table " + tableName + " end \n");
                strQuery.Append("create table " + tableName + " (idTransitionLog bigint, idCase int, idTransition int, idUser int, tlEntryDate datetime, idWorkItemFrom int, idWorkItemTo int, idTransitionType tinyint) \n");

                // temp is the position of the next SELECT inside the current INSERT statement; 1
                // means a new INSERT header has to be written.
                int temp = 1;

                // The largest number of rows per INSERT statement.
                int max = 200;

                for (int i = 0, len = transitionLog.Count; i < len; i++)
                {

                    if (temp == 1)
                    {
                        strQuery.Append("INSERT INTO " + tableName + " ");
                    }

                    strQuery.Append("SELECT ");
                    // The first column is the loop index i, not an id from the entry, which gives
                    // each row a 0-based sequence number. The date is written with the invariant
                    // culture as yyyy-MM-ddTHH:mm:ss.fff, so the literal keeps the same form
                    // whatever the thread culture is.
                    strQuery.Append(i + "," + transitionLog[i].IdCase + "," + transitionLog[i].IdTransition + "," + transitionLog[i].IdUser + ", '" + String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fff}", transitionLog[i].TlEntryDate) + "'," + transitionLog[i].IdWorkItemFrom + "," + transitionLog[i].IdWorkItemTo + "," + transitionLog[i].IdTransitionType);

                    // Worked example: with 450 entries, statements end after i = 199 and i = 399
                    // (temp has reached 200) and at the last entry, which gives INSERTs of 200,
                    // 200 and 50 rows. With one entry, the single SELECT is closed right away.
                    if (temp < max && i < len - 1)
                    {
                        strQuery.Append(" union all ");
                        temp++;
                    }
                    else
                    {
                        // Ending the statement resets temp, so the next entry starts a new INSERT
                        // header.
                        strQuery.Append("; \n");
                        temp = 1;
                    }
                }

                // With an empty list only the drop-if-exists and create statements run, so the
                // table is created but left empty.
                dataProvider.RunQuery(strQuery.ToString());
            }
        }

        /// <summary>
        /// Drops the table by name on a new provider; if the table does not exist, the statement
        /// raises a database error.
        /// </summary>
        private static void DropTemporalTableTransitionLog(string tableName)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder strQuery = new StringBuilder();

                strQuery.Append("\ndrop table " + tableName + " \n");

                dataProvider.RunQuery(strQuery.ToString());
            }
        }

        /// <summary>
        /// Maps each row with GetTrailInfoElem and keeps the row order of the query.
        /// </summary>
        private static List<TransitionTrailLogInfo> GetTrailInfoList(DataRowCollection rows)
        {
            List<TransitionTrailLogInfo> results = new List<TransitionTrailLogInfo>();
            foreach (DataRow row in rows)
            {
                results.Add(GetTrailInfoElem(row));
            }
            return results;
        }

        /// <summary>
        /// Maps one row of the GetTrailInfo query. Missing integers become 0, missing strings and
        /// GUIDs become null, and a missing date becomes the current local time. GUID columns are
        /// read through their string form and parsed with new Guid.
        /// </summary>
        private static TransitionTrailLogInfo GetTrailInfoElem(DataRow row)
        {
            // The columns from trName to idErrorCode come from t.*, the TRANSITION columns, so
            // this mapping depends on the TRANSITION table having those column names.
            var transition = new TransitionTrailLogInfo
            {
                IdTransitionTr = (row["idTransition"] is DBNull ? 0 : Convert.ToInt32(row["idTransition"])),
                TrName = (row["trName"] is DBNull ? null : Convert.ToString(row["trName"])),
                TrDisplayname = (row["trDisplayName"] is DBNull ? null : Convert.ToString(row["trDisplayName"])),
                TrDescription = (row["trDescription"] is DBNull ? null : Convert.ToString(row["trDescription"])),
                IdTaskFrom = (row["idTaskFrom"] is DBNull ? 0 : Convert.ToInt32(row["idTaskFrom"])),
                IdTaskTo = (row["idTaskTo"] is DBNull ? 0 : Convert.ToInt32(row["idTaskTo"])),
                IdWorkFlow = (row["idWorkflow"] is DBNull ? 0 : Convert.ToInt32(row["idWorkflow"])),
                GuidTransition = (row["guidTransition"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidTransition"]))),
                DiagramXpos = (row["DiagramXPos"] is DBNull ? 0 : Convert.ToInt32(row["DiagramXPos"])),
                DiagramYpos = (row["DiagramYPos"] is DBNull ? 0 : Convert.ToInt32(row["DiagramYPos"])),
                DiagramWidth = (row["DiagramWidth"] is DBNull ? 0 : Convert.ToInt32(row["DiagramWidth"])),
                DiagramHeight = (row["DiagramHeight"] is DBNull ? 0 : Convert.ToInt32(row["DiagramHeight"])),
                TrDefaultOption = (row["trDefaultOption"] is DBNull ? 0 : Convert.ToInt32(row["trDefaultOption"])),
                IdTransitionTypeTrans = (row["idTransitionType"] is DBNull ? 0 : Convert.ToInt32(row["idTransitionType"])),
                DplyTransition = (row["dplyTransition"] is DBNull ? 0 : Convert.ToInt32(row["dplyTransition"])),
                TrStartPort = (row["trStartPort"] is DBNull ? 0 : Convert.ToInt32(row["trStartPort"])),
                TrendPort = (row["trEndPort"] is DBNull ? 0 : Convert.ToInt32(row["trEndPort"])),
                IdErrorCode = (row["idErrorCode"] is DBNull ? 0 : Convert.ToInt32(row["idErrorCode"])),
                IdTransitionLog = (row["idTransitionLog"] is DBNull ? 0 : Convert.ToInt64(row["idTransitionLog"])),
                IdWorkItemFrom = (row["idWorkItemFrom"] is DBNull ? 0 : Convert.ToInt64(row["idWorkItemFrom"])),
                IdWorkItemTo = (row["idWorkItemTo"] is DBNull ? 0 : Convert.ToInt64(row["idWorkItemTo"])),
                IdCase = (row["idCase"] is DBNull ? 0 : Convert.ToInt32(row["idCase"])),
                TlEntryDate = (row["tlEntryDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["tlEntryDate"])),
                IdUserTo = (row["iduser"] is DBNull ? 0 : Convert.ToInt32(row["iduser"])),
                FullName = (row["fullName"] is DBNull ? null : Convert.ToString(row["fullName"])),
                UserName = (row["userName"] is DBNull ? null : Convert.ToString(row["userName"])),
                Domain = (row["domain"] is DBNull ? null : Convert.ToString(row["domain"])),
                IdPosition = (row["idPosition"] is DBNull ? 0 : Convert.ToInt32(row["idPosition"])),
                AreaDisplayName = (row["areaDisplayName"] is DBNull ? null : Convert.ToString(row["areaDisplayName"])),
                GuidArea = (row["guidArea"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidArea"]))),
                LocDisplayName = (row["locDisplayName"] is DBNull ? null : Convert.ToString(row["locDisplayName"])),
                IdParentLocation = (row["idParentLocation"] is DBNull ? 0 : Convert.ToInt32(row["idParentLocation"])),
                GuidLocation = (row["guidLocation"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidLocation"]))),
                PosDisplayName = (row["posDisplayName"] is DBNull ? null : Convert.ToString(row["posDisplayName"])),
                IdParentPosition = (row["idParentPosition"] is DBNull ? 0 : Convert.ToInt32(row["idParentPosition"])),
                GuidPosition = (row["guidPosition"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidPosition"]))),
                TskNameFrom = (row["tskNameFrom"] is DBNull ? null : Convert.ToString(row["tskNameFrom"])),
                IdTaskFromTask = (row["IdTaskFromTask"] is DBNull ? 0 : Convert.ToInt32(row["IdTaskFromTask"])),
                GuidTaskFrom = (row["guidTaskFrom"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidTaskFrom"]))),
                GuidTaskTo = (row["guidTaskTo"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidTaskTo"]))),
                IdTaskToTask = (row["idTaskTo"] is DBNull ? 0 : Convert.ToInt32(row["idTaskTo"])),
                TskNameTo = (row["tskNameTo"] is DBNull ? null : Convert.ToString(row["tskNameTo"]))
            };


            return transition;
        }

        /// <summary>
        /// Builds activity rows for the entries: the from task and to task with their display names
        /// and types, the user from the from-workitem's state log, and the user stored on the log
        /// entry itself.
        /// </summary>
        internal static List<TransitionTrailLogInfo> GetActivityLog(List<TransitionLogEntry> transitionLogEntries)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                byte[] data = new byte[32];
                using (var rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(data);
                }
                string tableName =
                    "TEMP_TRAN_" +
                    BitConverter.ToString(data)
                        .Replace("-", "")
                        .Substring(0, 21); // TABLE NAME MAX 128 CHARACTER

                // Uses the same create, query, drop sequence and the same kind of random table
                // name as GetTrailInfo.
                return LocalSQLUtils.ChainedAction(
                    () => CreateAndPopulateTemporalTableTransitionLog(tableName, transitionLogEntries),
                    () =>
                    {
                        // DISTINCT removes repeated rows caused by joins that match more than
                        // once. The LEFT OUTER JOINs keep entries that have no state log or no
                        // user. The WHERE clause keeps state 4 or 7, or no state log row at all,
                        // since a NULL idState passes only through the IS NULL test.
                        string strQuery = "SELECT DISTINCT " +
                            "TRANSITIONLOG.idTransitionLog, TASK.idTask AS idTaskFrom, TASK.tskDisplayName AS TaskFromDisplayName,  TASK.idTaskType AS idTaskType,TASK.guidTask, " +
                            "TASK_1.idTask AS idTaskTo, TASK_1.idTaskType AS idTaskTypeTO, TASK_1.tskDisplayName AS TaskToDisplayName,   WFUSER.fullName, TRANSITIONLOG.tlEntryDate, TRANSITIONLOG.idWorkItemFrom, " +
                            "WFUSER_1.fullName AS fullName_1, TASK.guidTask AS guidTaskFrom, TASK_1.guidTask AS guidTaskTo  " +
                            "FROM " + tableName +
                            "  INNER JOIN TRANSITION ON TRANSITIONLOG.idTransition = TRANSITION.idTransition  " +
                            "INNER JOIN TASK ON TRANSITION.idTaskFrom = TASK.idTask  " +
                            "INNER JOIN TASK TASK_1 ON TRANSITION.idTaskTo = TASK_1.idTask  " +
                            "LEFT OUTER JOIN WISTATELOG ON TRANSITIONLOG.idWorkItemFrom = WISTATELOG.idWorkItem  " +
                            "LEFT OUTER JOIN WFUSER ON WISTATELOG.idUser = WFUSER.idUser  " +
                            "LEFT OUTER JOIN WFUSER WFUSER_1 ON TRANSITIONLOG.idUser = WFUSER_1.idUser  " +
                            "WHERE (TRANSITIONLOG.idCase = @idCase)  " +
                            "AND (WISTATELOG.idState = 4 OR WISTATELOG.idState = 7 OR WISTATELOG.idState IS NULL)  " +
                            "ORDER BY TRANSITIONLOG.idTransitionLog";

                        // Results are read from the table named "TRAILUSERS" and mapped one by one
                        // in query order.
                        return GetActivityLogList(dataProvider.RunQuery(strQuery.ToString(), "TRAILUSERS").Tables["TRAILUSERS"].Rows);
                    },
                    () => DropTemporalTableTransitionLog(tableName)
                );
            }
        }

        /// <summary>
        /// Maps each row with GetActivityLogElem and keeps the query order.
        /// </summary>
        private static List<TransitionTrailLogInfo> GetActivityLogList(DataRowCollection rows)
        {
            List<TransitionTrailLogInfo> results = new List<TransitionTrailLogInfo>();
            foreach (DataRow row in rows)
            {
                results.Add(GetActivityLogElem(row));
            }
            return results;
        }

        /// <summary>
        /// Maps one activity row, putting the from-task display name in TrDisplayname and the
        /// to-task display name in TskNameTo. FullName holds the state log user and FullName_1 the
        /// user stored on the log entry.
        /// </summary>
        private static TransitionTrailLogInfo GetActivityLogElem(DataRow row)
        {
            // Null handling matches GetTrailInfoElem: 0 for numbers, null for strings and GUIDs,
            // and the current time for a missing date.
            var transition = new TransitionTrailLogInfo
            {
                IdTransitionLog = (row["idTransitionLog"] is DBNull ? 0 : Convert.ToInt64(row["idTransitionLog"])),
                IdTaskFrom = (row["idTaskFrom"] is DBNull ? 0 : Convert.ToInt32(row["idTaskFrom"])),
                TrDisplayname = (row["TaskFromDisplayName"] is DBNull ? null : Convert.ToString(row["TaskFromDisplayName"])),
                GuidTaskFrom = (row["guidTask"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidTask"]))),
                IdTaskToTask = (row["idTaskTo"] is DBNull ? 0 : Convert.ToInt32(row["idTaskTo"])),
                IdTaskType = (row["idTaskType"] is DBNull ? 0 : Convert.ToInt32(row["idTaskType"])),
                IdTaskTypeTO = (row["idTaskTypeTO"] is DBNull ? 0 : Convert.ToInt32(row["idTaskTypeTO"])),
                TskNameTo = (row["TaskToDisplayName"] is DBNull ? null : Convert.ToString(row["TaskToDisplayName"])),
                FullName = (row["fullName"] is DBNull ? null : Convert.ToString(row["fullName"])),
                TlEntryDate = (row["tlEntryDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["tlEntryDate"])),
                IdWorkItemFrom = (row["idWorkItemFrom"] is DBNull ? 0 : Convert.ToInt64(row["idWorkItemFrom"])),
                FullName_1 = (row["fullName_1"] is DBNull ? null : Convert.ToString(row["fullName_1"])),
                GuidTaskTo = (row["guidTaskTo"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidTaskTo"])))
            };


            return transition;
        }

        /// <summary>
        /// Lists the users linked to one task of one case: users from the state log when the task
        /// is the transition's source and the workitem state is 4 or 7, and current assignees when
        /// it is the target and the state is not 4 or 7.
        /// </summary>
        internal static List<TransitionTrailLogInfo> GetTrailUsers(int iCaseId, Guid guidTask, List<TransitionLogEntry> transitionLogEntries)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                byte[] data = new byte[32];
                using (var rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(data);
                }
                string tableName =
                    "TEMP_TRAN_" +
                    BitConverter.ToString(data)
                        .Replace("-", "")
                        .Substring(0, 21); // TABLE NAME MAX 128 CHARACTER

                return LocalSQLUtils.ChainedAction(
                    () => CreateAndPopulateTemporalTableTransitionLog(tableName, transitionLogEntries),
                    () =>
                    {
                        StringBuilder strQuery = new StringBuilder();

                        // In this half guidTaskTo is NULL, and in the second half guidTaskFrom is
                        // NULL, so each mapped result shows which side of the transition matched
                        // guidTask.
                        strQuery.Append("(Select tl.idTransitionLog, u.idUser, u.fullName, u.username, u.domain, tf.guidTask guidTaskFrom, null guidTaskTo, tl.tlEntryDate ");
                        strQuery.Append("From " + tableName + " tl   ");
                        strQuery.Append("Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                        strQuery.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask  ");
                        strQuery.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemFrom  ");
                        strQuery.Append("Inner Join WFUSER u on u.idUser = wsl.idUser  ");
                        strQuery.Append("Where idcase = @idCase and wsl.idState IN (4, 7) and tf.guidtask = @guidTask  ");
                        strQuery.Append("UNION  ");
                        // This half takes the user from the non-deleted CURRENTASSIGNEE row of the
                        // to-workitem, not from the state log.
                        strQuery.Append("Select tl.idTransitionLog, u.idUser, u.fullName, u.username, u.domain, null guidTaskFrom, tt.guidTask guidTaskTo, tl.tlEntryDate ");
                        strQuery.Append("From " + tableName + " tl   ");
                        strQuery.Append("Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                        strQuery.Append("Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                        strQuery.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemTo  ");
                        strQuery.Append("inner join CURRENTASSIGNEE curAsig on curAsig.idWorkitem = tl.idWorkitemTo and curAsig.deleted = 0  ");
                        strQuery.Append("Inner Join WFUSER u on u.idUser = curAsig.idUser  ");
                        strQuery.Append("Where idcase = @idCase and wsl.idState NOT IN (4, 7) and  tt.guidtask = @guidTask)  ");

                        // The parameters are added inside the query lambda, to the provider that
                        // runs the query. The create and drop steps use their own providers and do
                        // not receive them.
                        dataProvider.AddParameter("@idCase", EDataType.Int, 4, iCaseId);
                        dataProvider.AddParameter("@guidTask", EDataType.Guid, 0, guidTask);

                        // There is no ORDER BY, so the order of the rows is whatever the database
                        // returns.
                        return GetTrailUsersList(dataProvider.RunQuery(strQuery.ToString(), "TRAILUSERS").Tables["TRAILUSERS"].Rows);
                    },
                    () => DropTemporalTableTransitionLog(tableName)
                );
            }
        }

        /// <summary>
        /// Maps each row with GetTrailUsersElem and keeps the row order.
        /// </summary>
        private static List<TransitionTrailLogInfo> GetTrailUsersList(DataRowCollection rows)
        {
            List<TransitionTrailLogInfo> results = new List<TransitionTrailLogInfo>();
            foreach (DataRow row in rows)
            {
                results.Add(GetTrailUsersElem(row));
            }
            return results;
        }

        /// <summary>
        /// Maps only the identity fields of a user row and the side GUIDs; every other
        /// TransitionTrailLogInfo field keeps its default value.
        /// </summary>
        private static TransitionTrailLogInfo GetTrailUsersElem(DataRow row)
        {
            var transition = new TransitionTrailLogInfo
            {
                IdTransitionLog = (row["idTransitionLog"] is DBNull ? 0 : Convert.ToInt64(row["idTransitionLog"])),
                IdUserTo = (row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"])),
                FullName = (row["fullName"] is DBNull ? null : Convert.ToString(row["fullName"])),
                UserName = (row["userName"] is DBNull ? null : Convert.ToString(row["userName"])),
                Domain = (row["domain"] is DBNull ? null : Convert.ToString(row["domain"])),
                GuidTaskFrom = (row["guidTaskFrom"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidTaskFrom"]))),
                GuidTaskTo = (row["guidTaskTo"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidTaskTo"])))
            };


            return transition;
        }


        /// <summary>
        /// Same two-route trail as GetTrailInfo, but with no user, area, location or position
        /// joins: only transition, workitem, date and task details. Because there is no user join,
        /// an entry is not dropped for lacking a user or assignee.
        /// </summary>
        internal static List<TransitionTrailLogInfo> GetTrailInfoWithoutUsers(List<TransitionLogEntry> transitionLogEntries)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                byte[] data = new byte[32];
                using (var rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(data);
                }
                string tableName =
                    "TEMP_TRAN_" +
                    BitConverter.ToString(data)
                        .Replace("-", "")
                        .Substring(0, 21); // TABLE NAME MAX 128 CHARACTER

                return LocalSQLUtils.ChainedAction(
                    () => CreateAndPopulateTemporalTableTransitionLog(tableName, transitionLogEntries),
                    () =>
                    {
                        StringBuilder strQuery = new StringBuilder();

                        // The first half nulls guidTaskTo and idTaskTo and keeps the from-task
                        // GUID; both halves still return both task names.
                        strQuery.Append("(Select t.guidTRansition, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.tlEntryDate, tf.guidTask guidTaskFrom, tf.tskName tskNameFrom, null guidTaskTo, null idTaskTo, tt.tskName tskNameTo ");
                        strQuery.Append("From " + tableName + " tl Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                        strQuery.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                        strQuery.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemFrom  ");
                        strQuery.Append("Where wsl.idState IN (4, 7)  ");
                        strQuery.Append("UNION  ");
                        // The second half nulls guidTaskFrom and fills the to-task GUID and id;
                        // the state test is the opposite of the first half's, so for a given
                        // workitem state a row can come from only one half.
                        strQuery.Append("Select t.guidTRansition, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.tlEntryDate, null guidTaskFrom, tf.tskName tskNameFrom, tt.guidTask guidTaskTo, tt.idtask idTaskTo, tt.tskName tskNameTo ");
                        strQuery.Append("From " + tableName + " tl Inner Join TRANSITION t on t.idtransition = tl.idtransition  ");
                        strQuery.Append("Inner Join TASK tf on t.idTaskFrom = tf.idTask Inner Join TASK tt on t.idTaskTo = tt.idTask  ");
                        strQuery.Append("Inner Join WISTATELOG wsl on wsl.idWorkitem = tl.idWorkitemTo  ");
                        strQuery.Append("Where wsl.idState NOT IN (4, 7))  ");
                        // Sorted by date only, unlike GetTrailInfo, so entries with the same
                        // timestamp have no set order.
                        strQuery.Append("Order By tlEntryDate ");

                        return GetTrailInfoWithoutUsersList(dataProvider.RunQuery(strQuery.ToString(), "TRAILINFO").Tables["TRAILINFO"].Rows);
                    },
                    () => DropTemporalTableTransitionLog(tableName)
                );
            }
        }

        /// <summary>
        /// Maps each row with GetTrailInfoWithoutUsersElem and keeps the query order.
        /// </summary>
        private static List<TransitionTrailLogInfo> GetTrailInfoWithoutUsersList(DataRowCollection rows)
        {
            List<TransitionTrailLogInfo> results = new List<TransitionTrailLogInfo>();
            foreach (DataRow row in rows)
            {
                results.Add(GetTrailInfoWithoutUsersElem(row));
            }
            return results;
        }

        /// <summary>
        /// Maps one row of GetTrailInfoWithoutUsers. The guidTRansition column is read using its
        /// mixed-case alias from the query, and idTaskTo fills IdTaskToTask.
        /// </summary>
        private static TransitionTrailLogInfo GetTrailInfoWithoutUsersElem(DataRow row)
        {
            // As in the other mappers, DBNull becomes 0, null, or DateTime.Now for the date, and
            // GUIDs are parsed from their string form.
            var transition = new TransitionTrailLogInfo
            {
                GuidTransition = (row["guidTRansition"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidTRansition"]))),
                IdTransitionLog = (row["idTransitionLog"] is DBNull ? 0 : Convert.ToInt64(row["idTransitionLog"])),
                IdWorkItemFrom = (row["idWorkItemFrom"] is DBNull ? 0 : Convert.ToInt64(row["idWorkItemFrom"])),
                IdWorkItemTo = (row["idWorkItemTo"] is DBNull ? 0 : Convert.ToInt64(row["idWorkItemTo"])),
                TlEntryDate = (row["tlEntryDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["tlEntryDate"])),
                GuidTaskFrom = (row["guidTaskFrom"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidTaskFrom"]))),
                TskNameFrom = (row["tskNameFrom"] is DBNull ? null : Convert.ToString(row["tskNameFrom"])),
                GuidTaskTo = (row["guidTaskTo"] is DBNull ? new Nullable<Guid>() : new Guid(Convert.ToString(row["guidTaskTo"]))),
                IdTaskToTask = (row["idTaskTo"] is DBNull ? 0 : Convert.ToInt32(row["idTaskTo"])),
                TskNameTo = (row["tskNameTo"] is DBNull ? null : Convert.ToString(row["tskNameTo"]))
            };

            return transition;
        }
    }
}
