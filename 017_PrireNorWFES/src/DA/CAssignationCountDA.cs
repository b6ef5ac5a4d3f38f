/*
 * Reads and maintains a per-user count of current work assignments, leaving out tasks of the
 * EmailTaskType type. The stored counts live in the USERASSIGNCOUNT table: PersistAssignationCount
 * shifts one user's count by a signed amount, GetCurrentAssignationCount gives per-user amounts
 * for one case, and SynchronizeAssignationCount rebuilds the whole table from the current-assignee
 * view. GetLessAssignedUserId ignores the stored table and counts open work items live to pick one
 * user from a candidate list. All methods except GetLessAssignedUserId share one static
 * data-access instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.UI.Util;
using Prirenor.UtilCommon;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.Defs;

namespace PrireNor.WFES.DA {
    public class CAssignationCountDA {

        #region private members

        /// <summary>
        /// Each query here that counts assignments excludes this task type.
        /// </summary>
        private const int EmailTaskType = 12;

        private static readonly IDataAccess DataAccess = PrireNor.WFES.DA.DataAccess.Instance();
        /// <summary>
        /// Used only by GetLessAssignedUserId to wrap any failure as a DataAccessException with
        /// ERR_WFE_DATA_ACCESS, keeping the original message and inner exception.
        /// </summary>
        private static readonly Func<Exception, Exception> ExceptionProcessor =
            ex => new DataAccessException(BaseApplicationException.ENumberError.ERR_WFE_DATA_ACCESS, ex.Message, ex);

        #endregion

        #region public static members
        /// <summary>
        /// Get actual assignations count from a user
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns>Actual assignee</returns>
        public static int GetActualAssignationLoadCount(int userId) {
            StringBuilder sql = new StringBuilder();
            sql.Append(" SELECT COUNT(idUser) ");
            // The lock-hint text comes from the database properties, so the SQL differs by
            // database.
            sql.AppendFormat(" FROM VWBA_WFE_CURRENTASSIGNEE {0} ", CDAUtil.DatabaseProperties.SelectWithNoLock);
            // The constant is written into the SQL text as a literal, while the user id is bound
            // as a parameter.
            sql.AppendFormat(" WHERE idTaskType <> {0} ", EmailTaskType);
            sql.AppendFormat(" AND idUser = @idUser ");

            // A user with no current assignments yields COUNT 0, so the result is 0, not null.
            return Convert.ToInt32(DataAccess.getFromDbAsScalar(sql.ToString(),
                dataProvider => dataProvider.AddParameter("@idUser", EDataType.Int, 0, userId)));
        }

        /// <summary>
        /// Get information of user assignation count
        /// </summary>
        /// <returns></returns>
        public static DataTable GetFullAssignationLoadCount() {
            var query = "SELECT  idUser, UserAssignCount FROM USERASSIGNCOUNT ";
            // The cast picks the overload that takes a parameter list; null means the query has no
            // parameters.
            return DataAccess.getFromDBAsDataTable(query, "USERASSIGNCOUNT", (List<IParameter>)null);
        }

        /// <summary>
        /// Persist the assignation count of a user
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="userAssignCountVariance">User Assignation count variance</param>
        public static void PersistAssignationCount(int userId, int userAssignCountVariance) {
            // The update, the existence check and the optional insert all run on the one provider
            // passed in by RunCustomQuery.
            DataAccess.RunCustomQuery(dataProvider => {
                //update
                var updateQuery = new StringBuilder("UPDATE USERASSIGNCOUNT ");
                // The variance is put into the SQL as text with its sign. Example: 3 gives
                // "UserAssignCount +3", -2 gives "UserAssignCount -2", and 0 gives
                // "UserAssignCount +0".
                updateQuery.AppendFormat(" SET UserAssignCount = UserAssignCount {0} ",
                                                            userAssignCountVariance >= 0 ? "+" + userAssignCountVariance : userAssignCountVariance.ToString());
                // Only the user's row is changed.
                updateQuery.AppendFormat(" WHERE idUser = @idUser ");

                dataProvider.AddParameter("@idUser", EDataType.Int, 0, userId);
                // A user with no USERASSIGNCOUNT row gets one holding the variance.
                dataProvider.RunQuery(updateQuery.ToString());
                // Each run clears the bound parameters, so @idUser is bound again.
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, userId);
                // The count shows whether a row exists after the update, not how many rows the
                // update touched.
                var existingRows = dataProvider.RunQueryScalar("SELECT COUNT(*) FROM USERASSIGNCOUNT WHERE idUser = @idUser");
                if (Convert.ToInt32(existingRows) == 0) {
                    dataProvider.AddParameter("@idUser", EDataType.Int, 0, userId);
                    // The new row starts at the variance itself; for example, -1 for a user with
                    // no row stores -1.
                    dataProvider.AddParameter("@userAssignCount", EDataType.Int, 0, userAssignCountVariance);
                    dataProvider.RunQuery("INSERT INTO USERASSIGNCOUNT (idUser, UserAssignCount) VALUES (@idUser, @userAssignCount)");
                }

                // RunCustomQuery needs a return value, and this method ignores it.
                return 0;
            });
        }

        /// <summary>
        /// Gets the current assignation count for a given process id
        /// </summary>
        /// <param name="procId">Process Id</param>
        /// <returns>Current assignation count, if process has no assigned workitems returns 0 </returns>
        public static DataTable GetCurrentAssignationCount(int procId) {
            var query = new StringBuilder();
            // One row per user holding work items of the case; for example, user 5 with two such
            // items in case 10 gives (5, 2). A case with none gives an empty table.
            query.Append("SELECT CA.idUser, Count(*) AS AssignationsToDecrement ");
            query.Append("FROM VWBA_WFE_CURRENTASSIGNEE CA INNER JOIN VWBA_WFE_WORKITEM W ON W.idWorkItem = CA.idWorkItem ");
            query.Append("INNER JOIN TASK T ON T.idTask = W.idTask ");
            query.AppendFormat("WHERE W.idCase = @idCase AND T.idTaskType <> {0} ", EmailTaskType);
            query.Append(" GROUP BY CA.idUser ");

            return DataAccess.getFromDBAsDataTable(query.ToString(), "CURRENTASSIGNATIONCOUNT",
                                            dataProvider => dataProvider.AddParameter("@idCase", EDataType.Int, 0, procId));

        }

        /// <summary>
        /// Recalculates the entire USERASSIGNCOUNT table
        /// </summary>
        public static void SynchronizeAssignationCount() {
            //clear current table
            StringBuilder query = new StringBuilder("DELETE USERASSIGNCOUNT");
            // Deleting first means users who now have no assignments end with no row at all
            // instead of an old count.
            DataAccess.executeStatement(query.ToString(), _ => { });

            //populate it with current data
            query = new StringBuilder();
            query.Append("INSERT INTO USERASSIGNCOUNT ");
            // The insert fills columns by position, so the select must list idUser before the
            // count.
            query.Append("SELECT idUser, COUNT(*) AS UserAssignationCount ");
            query.Append("FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE, VWBA_WFE_WORKITEM WORKITEM, TASK ");
            query.Append("WHERE CURRENTASSIGNEE.idWorkItem = WORKITEM.idWorkItem ");
            query.Append("AND WORKITEM.idTask = TASK.idTask ");
            query.AppendFormat("AND TASK.idTaskType <> {0} ", EmailTaskType);
            query.Append("GROUP BY idUser ");
            DataAccess.executeStatement(query.ToString(), _ => { });
        }

        /// <summary>
        /// Returns the candidate with the fewest open, non-email work items. The LEFT JOINs keep
        /// users with none, counting them as 0. For example, users 3 and 7 with 2 and 0 items sort
        /// 7 first, so 7 is returned.
        /// </summary>
        internal static int GetLessAssignedUserId(List<int> userIds) {
            return DataProviderExtensions.NewDataProvider.ExecuteQueryAndProcessException(dataProvider => {
                // One parameter is bound for each id, and the returned names are joined into the
                // IN list.
                var userIdsQuery = dataProvider.AddListParameters(EDataType.Int, "@user", userIds);

                var query = " SELECT WFUSER.idUser, COUNT(wi.idworkitem) userAssignCount " +
                            $" FROM WFUSER {CDAUtil.DatabaseProperties.SelectWithNoLock}" +
                            $" LEFT OUTER JOIN VWBA_WFE_CURRENTASSIGNEE {CDAUtil.DatabaseProperties.SelectWithNoLock} ON WFUSER.idUser = VWBA_WFE_CURRENTASSIGNEE.idUser " +
                            " AND VWBA_WFE_CURRENTASSIGNEE.idTaskType <> @idTaskType " +
                            " LEFT OUTER JOIN WORKITEM wi ON (VWBA_WFE_CURRENTASSIGNEE.idWorkitem = wi.idWorkitem AND wi.wiClosed = 0) " +
                            " WHERE WFUSER.idUser IN ( " + string.Join(",", userIdsQuery) + " ) " +
                            " GROUP BY WFUSER.idUser " +
                            " ORDER BY userAssignCount ASC ";

                // Unlike the other methods, the task type is bound here as a parameter.
                dataProvider.AddParameter("@idTaskType", EDataType.Int, 0, EmailTaskType);
                
                // The scalar is the idUser of the first row, which has the lowest count; ties come
                // back in no fixed order.
                var scalar = dataProvider.RunQueryScalar(query.ToString());
                
                // When none of the ids is in WFUSER, no row comes back and the first candidate is
                // returned.
                return UtilCommons.IsNull(scalar) ? Convert.ToInt32(userIds[0]) : Convert.ToInt32(scalar);
            },ExceptionProcessor);            
        }
        #endregion
    }
}
