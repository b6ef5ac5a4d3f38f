/*
 * Writes and reads reassignment log records through a data provider built from the default
 * configuration. AddToReassignLog passes the work item, workflow, case, task and user ids to a
 * stored procedure. GetReAssignLogInfoQueryResult reads the whole REASSIGNLOG table, newest first,
 * and maps each row to a ReAssignLogInfo through GetReAssignLog and GetReAssignInfo. Each public
 * method opens and disposes its own provider, so no connection state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces;
using Prirenor.Interfaces.AssignationLog;

namespace PrireNor.Log.DA.LocalSQL.Assignation
{
    public class ReAssignLogDA : PrireNor.Log.Loggers.Assignation.ReAssignLogService, ILoggerService
    {
        /// <summary>
        /// Adds to reassignlog.
        /// </summary>
        /// <param name="iWorkItemId">The work item id.</param>
        /// <param name="iOldUserId">The old user id.</param>
        /// <param name="iNewUserId">The new user id.</param>
        /// <param name="dtEntryDate">The dt entry date.</param>
        /// <param name="iAdmonUserId">The admon user id.</param>
        /// <param name="iWorkflowId">The workflow id.</param>
        /// <param name="iCaseId">The case id.</param>
        /// <param name="iTaskId">The task id.</param>
        public void AddToReassignLog(long iWorkItemId, int iOldUserId, int iNewUserId, DateTime dtEntryDate, int iAdmonUserId, int iWorkflowId, int iCaseId, int iTaskId)
        {
            // The provider lives only for this call; the using block disposes it once the
            // procedure has run or thrown.
            using (var dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Each size is the byte width of its type: 8 for the 64-bit work item id and 4 for
                // each 32-bit id.
                dp.AddParameter("idWorkItem", EDataType.BigInt, 8, iWorkItemId);
                dp.AddParameter("idOldUser", EDataType.Int, 4, iOldUserId);
                dp.AddParameter("idNewUser", EDataType.Int, 4, iNewUserId);
                dp.AddParameter("idAdmonUser", EDataType.Int, 4, iAdmonUserId);
                dp.AddParameter("idWorkflow", EDataType.Int, 4, iWorkflowId);
                dp.AddParameter("idCase", EDataType.Int, 4, iCaseId);
                dp.AddParameter("idTask", EDataType.Int, 4, iTaskId);
                // The procedure runs only after all seven parameters have been added to this
                // provider.
                dp.RunProc("spBA_WFE_add_to_reassignlog");
            }
        }

        /// <summary>
        /// Gets the re assign log info query result.
        /// </summary>
        /// <returns></returns>
        public List<ReAssignLogInfo> GetReAssignLogInfoQueryResult()
        {
            using (var dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Sorting descending on rlOldAssignDate puts the newest reassignment first, and
                // the returned list keeps that order.
                const string strSql = "SELECT idReassignLog, idWorkflow, idCase, idTask, idWorkItem, idOldUser, idNewUser, idAdmonUser, rlOldAssignDate FROM REASSIGNLOG ORDER BY rlOldAssignDate DESC";
                // The table name given to RunQuery is also the key used to take that table back
                // out of the returned set.
                DataTable temp = dp.RunQuery(strSql, "REASSIGNLOG").Tables["REASSIGNLOG"];
                return GetReAssignLog(temp.Rows);
                
            }
        }

        /// <summary>
        /// Gets the re assign log.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <returns></returns>
        private List<ReAssignLogInfo> GetReAssignLog(DataRowCollection rows)
        {
            // An empty table gives an empty list, not null.
            var reLogInfos = new List<ReAssignLogInfo>();
            foreach (DataRow row in rows)
            {
                reLogInfos.Add(GetReAssignInfo(row));
            }
            return reLogInfos;
        }

        /// <summary>
        /// Gets the re assign info.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns></returns>
        private ReAssignLogInfo GetReAssignInfo(DataRow row)
        {
            // A null id column becomes 0, so a null idCase gives IdCase 0. A null rlOldAssignDate
            // becomes the local time at the moment of reading, so two reads of the same row can
            // return different dates.
            return new ReAssignLogInfo
                       {
                           IdWorkflow = row["idWorkflow"] is DBNull ? 0 : Convert.ToInt32(row["idWorkflow"]),
                           IdCase = row["idCase"] is DBNull ? 0 : Convert.ToInt32(row["idCase"]),
                           IdTask = row["idTask"] is DBNull ? 0 : Convert.ToInt32(row["idTask"]),
                           IdWorkItem = row["idWorkItem"] is DBNull ? 0 : Convert.ToInt64(row["idWorkItem"]),
                           IdOldUser = row["idOldUser"] is DBNull ? 0 : Convert.ToInt32(row["idOldUser"]),
                           IdNewUser = row["idNewUser"] is DBNull ? 0 : Convert.ToInt32(row["idNewUser"]),
                           IdAdmonUser = row["idAdmonUser"] is DBNull ? 0 : Convert.ToInt32(row["idAdmonUser"]),
                           RlOldAssignDate = row["rlOldAssignDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["rlOldAssignDate"]),
                       };

        }

    }
}
