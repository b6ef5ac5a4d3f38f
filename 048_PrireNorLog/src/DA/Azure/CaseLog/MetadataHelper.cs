/*
 * Reads admin log details from the relational database through an IDataProvider that is opened
 * from the default configuration and disposed after each query. The CaseLogEntry overload joins a
 * case's abort reasons with the entry's user and stamps every row with the entry's date. The
 * idCase overload unions reassignment and tracking-assignment history and reads each row's own
 * date column. Both pass the rows of the first result table to private converters that turn DBNull
 * columns into 0 or empty strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.CaseLog;

namespace PrireNor.Log.DA.Azure.CaseLog
{
    public class MetadataHelper
    {
        public static List<AdminLogInfo> GetAdminLogInfoList(CaseLogEntry caseLogEntry)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // The join compares WFUSER to the parameter, not to the abort-reason row, so each
                // abort reason of the case pairs with the single user row. Two reasons and an
                // existing user give two rows, and an unknown user gives none. Operation is the
                // constant 1001 and Task is always NULL, so Task ends up empty.
                var sbQuery = new StringBuilder(
                    "SELECT WFUSER.FullName, 1001 AS Operation,NULL AS Task, WFCASEABORTREASON.abortReason AS AditionalInformation " +
                    " FROM WFCASEABORTREASON INNER JOIN WFUSER ON WFUSER.idUSER = @idUser " +
                    " WHERE WFCASEABORTREASON.IDCASE = @idCase");

                dataProvider.AddParameter("@idCase", EDataType.Int, 4, caseLogEntry.IdCase);
                dataProvider.AddParameter("@idUser", EDataType.Int, 4, caseLogEntry.IdUser);

                DataSet dsResult = dataProvider.RunQuery(sbQuery.ToString(), "AUTHLOG");

                return GetAdminLogInfoList(dsResult.Tables[0].Rows, caseLogEntry);
            }
        }


        private static List<AdminLogInfo> GetAdminLogInfoList(DataRowCollection dataTable, CaseLogEntry caseLogEntry)
        {
            List<AdminLogInfo> lst = new List<AdminLogInfo>();
            foreach (DataRow dr in dataTable)
            {
                lst.Add(GetAdminLogInfo(dr, caseLogEntry));
            }

            return lst;
        }

        private static AdminLogInfo GetAdminLogInfo(DataRow dr, CaseLogEntry caseLogEntry)
        {
            // The date comes from the table entity, since this SQL result has no date column.
            AdminLogInfo adminLogInfo = new AdminLogInfo(){
                    Operation = dr["Operation"] is System.DBNull ? 0 : Convert.ToInt32(dr["Operation"]),
                    FullName = dr["FullName"] is System.DBNull ? "" : Convert.ToString(dr["FullName"]),
                    Task = dr["Task"] is System.DBNull ? "" : Convert.ToString(dr["Task"]),
                    AditionalInformation = dr["AditionalInformation"] is System.DBNull ? "" : Convert.ToString(dr["AditionalInformation"]),
                    PrirenorLogDate = caseLogEntry.ClsEntryDate
            };
            return adminLogInfo;
        }

        /// <summary>
        /// Gets the admin log.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <returns>Generic list of some instances of the AdminLogInfo class.</returns>
        public static List<AdminLogInfo> GetAdminLog(int idCase)
        {
            // The first SELECT lists REASSIGNLOG rows with the admin, the task and the old and new
            // users. The second lists Tracking-type ASSIGNATIONLOG rows whose logged user differs
            // from the work item's current assignee. Both report Operation 2, and the union is
            // ordered by PrirenorLogDate.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // The format arguments fill {0} with the provider's concatenation symbol and {1}
                // and {2} with the literal text {FROM} and {TO}. {3} and {4} cap the second SELECT
                // at five rows, using TOP 5 outside Oracle and a ROWNUM condition on Oracle. The
                // dialect is decided by a provider created through UtilServer.CreateDataProvider,
                // separate from the one that runs the query.
                StringBuilder sbQuery = new StringBuilder().AppendFormat("SELECT " +
                      "WFUSER.FULLNAME," +
                      "2 AS Operation, TASK.tskDisplayName " +
                      "AS Task," +
                      "('{1}:' {0} USERFROM.FULLNAME {0} '{2}:' {0} USERTO.FULLNAME) AS AditionalInformation, " +
                      "rLOldAssignDate " +
                      "AS PrirenorLogDate " +
                      "FROM REASSIGNLOG " +
                      "INNER JOIN WFUSER ON REASSIGNLOG.idAdmonUser = WFUSER.idUSER " +
                      "INNER JOIN TASK ON REASSIGNLOG.IDTASK = TASK.IDTASK " +
                      "INNER JOIN WFUSER USERFROM ON REASSIGNLOG.IDOLDUSER = USERFROM.IDUSER " +
                      "INNER JOIN WFUSER USERTO ON REASSIGNLOG.IDNEWUSER = USERTO.IDUSER " +
                      "WHERE IDCASE = @idCase " +
                      "UNION SELECT {3} " +
                      "WFUSER.FULLNAME, 2 AS " +
                      "Operation, TASK.tskDisplayName " +
                      "AS Task," +
                      "('{1}:' {0} WFUSERLOC.FULLNAME {0} '{2}:' {0} WFUSER.FULLNAME) " +
                      " AS AditionalInformation, ALENTRYDATE AS " +
                      "PrirenorLogDate " +
                      "FROM ASSIGNATIONLOG " +
                      "INNER JOIN WFUSER WFUSERLOC ON ASSIGNATIONLOG.IDUSER=WFUSERLOC.IDUSER " +
                      " INNER JOIN CURRENTASSIGNEE on CURRENTASSIGNEE.idWorkItem = ASSIGNATIONLOG.idWorkItem " +
                      "INNER JOIN WFUSER ON CURRENTASSIGNEE.IDUSER=WFUSER.IDUSER " +
                      "INNER JOIN TASK ON ASSIGNATIONLOG.IDTASK = TASK.IDTASK " +
                      "WHERE ASSIGNATIONLOG.IDCASE=@idCase and ASSIGNATIONLOG.IDASSIGNATIONLOGTYPE=" +
                      Convert.ToInt32(Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType.Tracking).ToString() +
                      " and  WFUSERLOC.IDUSER <>WFUSER.IDUSER " +
                      " {4} " +
                      "ORDER BY PrirenorLogDate ",
                      CDAUtil.DatabaseProperties.ConcatSymbol, "{FROM}", "{TO}",
                      PrireNor.Defs.UtilServer.CreateDataProvider().ProviderTypeName == "Oracle" ? " " : "TOP 5",
                      PrireNor.Defs.UtilServer.CreateDataProvider().ProviderTypeName == "Oracle" ? " and ROWNUM <=5 " : " ");

                dataProvider.AddParameter("@idCase", EDataType.Int, 4, idCase);

                // Only the first table of the result is converted; with no matching rows the
                // returned list is empty.
                DataSet dsResult = dataProvider.RunQuery(sbQuery.ToString(), "Log");

                return GetAdminLogInfoList(dsResult.Tables[0].Rows);
            }
        }

        private static List<AdminLogInfo> GetAdminLogInfoList(DataRowCollection dataTable)
        {
            List<AdminLogInfo> lst = new List<AdminLogInfo>();
            foreach (DataRow dr in dataTable)
            {
                lst.Add(GetAdminLogInfo(dr));
            }

            return lst;
        }

        private static AdminLogInfo GetAdminLogInfo(DataRow dr)
        {
            // Unlike the other columns, PrirenorLogDate has no DBNull check, so each row must
            // carry a date for the conversion to succeed.
            return new AdminLogInfo
                {
                    Operation = dr["Operation"] is System.DBNull ? 0 : Convert.ToInt32(dr["Operation"]),
                    FullName = dr["FullName"] is System.DBNull ? "" : Convert.ToString(dr["FullName"]),
                    Task = dr["Task"] is System.DBNull ? "" : Convert.ToString(dr["Task"]),
                    AditionalInformation = dr["AditionalInformation"] is System.DBNull ? "" : Convert.ToString(dr["AditionalInformation"]),
                    PrirenorLogDate = Convert.ToDateTime(dr["PrirenorLogDate"])
                };
        }
    }
}
