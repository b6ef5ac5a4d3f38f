/*
 * Writes and reads case history rows through a data provider that each public method creates from
 * the default configuration and disposes before it returns. The write methods send named
 * parameters to a stored procedure or an INSERT. The two last-entry methods run a scalar query and
 * turn an empty result into a fixed default. The three listing methods load a DataTable and pass
 * its rows to private mappers that replace DBNull with 0, an empty string or a null Guid.
 * GetAdminLog picks one of two SQL dialects by provider type; apart from those two constant query
 * texts, calls share no state.
 */
using PrireNor.Defs;
using PrireNor.Log.ExceptionManagement.DA;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Interfaces.CaseLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace PrireNor.Log.DA.LocalSQL
{
    /// <summary>
    /// Keeps no per-call state, so concurrent calls do not interfere through this instance: every
    /// method builds its own provider and parameters.
    /// </summary>
    public class CaseLogDA : CaseLogService, ILoggerService
    {
        /// <summary>
        /// Three sources are merged into one shape: FullName, Operation, guidTask, Task,
        /// AditionalInformation, PrirenorLogDate. Every UNION branch must keep these columns in
        /// this order and with compatible types. UNION also drops rows that are identical across
        /// all six columns.
        /// </summary>
        private readonly string caseLogQuerySQLServer = @"SELECT TOP 50 *
                                                  FROM(SELECT WFUSER.FullName,
                                                            1001 AS Operation,
                                                            NULL AS guidTask, 
                                                            NULL AS Task, 
                                                            AbortReason AS AditionalInformation,
                                                            cslEntryDate AS PrirenorLogDate
                                                        FROM CASESTATELOG
                                                        LEFT JOIN WFCASEABORTREASON ON WFCASEABORTREASON.IDCASE = CASESTATELOG.IDCASE
                                                        INNER JOIN WFUSER ON CASESTATELOG.iduser = WFUSER.idUSER
                                                        WHERE CASESTATELOG.IDCASE = @idCase
                                                        AND IDSTATE = 4
                                                        UNION
                                                        SELECT WFUSER.FULLNAME,
                                                            1002 AS Operation, 
                                                            TASK.guidTask AS guidTask,
                                                            TASK.tskDisplayName AS Task, 
                                                            (USERFROM.FULLNAME + '@@@@' + USERTO.FULLNAME) AS AditionalInformation,
                                                            rLOldAssignDate AS PrirenorLogDate 
                                                        FROM REASSIGNLOG 
                                                        INNER JOIN WFUSER ON REASSIGNLOG.idAdmonUser = WFUSER.idUSER 
                                                        INNER JOIN TASK ON REASSIGNLOG.IDTASK = TASK.IDTASK 
                                                        INNER JOIN WFUSER USERFROM ON REASSIGNLOG.IDOLDUSER = USERFROM.IDUSER 
                                                        INNER JOIN WFUSER USERTO ON REASSIGNLOG.IDNEWUSER = USERTO.IDUSER 
                                                        WHERE IDCASE = @idCase
                                                        UNION
                                                        SELECT
                                                                CASE WHEN ASSIGNATIONLOG.idAssignationLogType = 6 THEN WFUSERLOC.FULLNAME 
                                                                WHEN ASSIGNATIONLOG.idAssignationLogType = 7 THEN WFUSERLOC.FULLNAME 
                                                                ELSE 'admon' END AS FullName, 
                                                                ASSIGNATIONLOG.idAssignationLogType AS Operation, 
                                                                TASK.guidTask AS guidTask,
                                                                TASK.tskDisplayName AS Task, 
                                                                WFUSERLOC.FULLNAME AS AditionalInformation,
                                                                ASSIGNATIONLOG.ALENTRYDATE AS PrirenorLogDate 
                                                        FROM ASSIGNATIONLOG 
                                                        INNER JOIN WFUSER WFUSERLOC ON ASSIGNATIONLOG.IDUSER = WFUSERLOC.IDUSER 
                                                        LEFT JOIN TASK ON ASSIGNATIONLOG.IDTASK = TASK.IDTASK 
                                                        WHERE ASSIGNATIONLOG.IDCASE = @idCase 
                                                        AND ASSIGNATIONLOG.idAssignationLogType IN (1,3,4,6,7)) QUERYLOG  ORDER BY PrirenorLogDate desc ";

        /// <summary>
        /// Oracle form of the same log query. It uses || instead of + and casts
        /// AditionalInformation to VARCHAR(100) so every UNION branch yields the same type. The
        /// inner ORDER BY sorts the whole union before the outer ROWNUM &lt;= 50 filter, so the 50
        /// kept rows are the newest ones, as TOP 50 with ORDER BY gives on SQL Server.
        /// </summary>
        private readonly string caseLogQueryOracle = @"SELECT*
                                               FROM(SELECT WFUSER.FullName,
                                                            1001 AS Operation,
                                                            NULL AS guidTask,
                                                            NULL AS Task, 
                                                            CAST(AbortReason AS VARCHAR(100)) AS AditionalInformation,
                                                            cslEntryDate AS PrirenorLogDate
                                                     FROM CASESTATELOG
                                                     LEFT JOIN WFCASEABORTREASON ON WFCASEABORTREASON.IDCASE = CASESTATELOG.IDCASE
                                                     INNER JOIN WFUSER ON CASESTATELOG.iduser = WFUSER.idUSER
                                                     WHERE CASESTATELOG.IDCASE = @idCase
                                                       AND IDSTATE = 4
                                                     UNION
                                                     SELECT WFUSER.FULLNAME,
                                                            1002 AS Operation, 
                                                            TASK.guidTask AS guidTask,
                                                            TASK.tskDisplayName AS Task, 
                                                            userfrom.fullname || '@@@@' || userto.fullname AS aditionalinformation,
                                                            rLOldAssignDate AS PrirenorLogDate 
                                                     FROM REASSIGNLOG 
                                                     INNER JOIN WFUSER ON REASSIGNLOG.idAdmonUser = WFUSER.idUSER 
                                                     INNER JOIN TASK ON REASSIGNLOG.IDTASK = TASK.IDTASK 
                                                     INNER JOIN WFUSER USERFROM ON REASSIGNLOG.IDOLDUSER = USERFROM.IDUSER 
                                                     INNER JOIN WFUSER USERTO ON REASSIGNLOG.IDNEWUSER = USERTO.IDUSER 
                                                     WHERE IDCASE = @idCase
                                                     UNION
                                                     SELECT 
                                                             CASE WHEN ASSIGNATIONLOG.idAssignationLogType = 6 THEN WFUSERLOC.FULLNAME 
                                                             WHEN ASSIGNATIONLOG.idAssignationLogType = 7 THEN WFUSERLOC.FULLNAME 
                                                             ELSE 'admon' END AS FullName, 
                                                             ASSIGNATIONLOG.idAssignationLogType AS Operation, 
                                                             TASK.guidTask AS guidTask,
                                                             TASK.tskDisplayName AS Task,
                                                             CAST(WFUSERLOC.FULLNAME AS VARCHAR(100)) AS AditionalInformation,
                                                             ASSIGNATIONLOG.ALENTRYDATE AS PrirenorLogDate 
                                                     FROM ASSIGNATIONLOG 
                                                     INNER JOIN WFUSER WFUSERLOC ON ASSIGNATIONLOG.IDUSER = WFUSERLOC.IDUSER 
                                                     LEFT JOIN TASK ON ASSIGNATIONLOG.IDTASK = TASK.IDTASK 
                                                     WHERE ASSIGNATIONLOG.IDCASE = @idCase 
                                                       AND ASSIGNATIONLOG.idAssignationLogType IN (1,3,4,6,7) order by PrirenorLogDate desc) QUERYLOG 
                                                     WHERE ROWNUM <=50
                                                     ORDER BY PrirenorLogDate desc ";
        /// <summary>
        /// Records one case state entry through the stored procedure; the state enum is sent as its
        /// int value, which is the idState that getLastProcessEntryState compares against.
        /// </summary>
        public void addToProcessStateLog(int iProcId, EProcessState procState, int iUserId, DateTime dtEntryDate, int iDuration)
        {
            // Declared before the try so the finally block can dispose it, and it stays null if
            // provider creation throws, which skips Dispose.
            IDataProvider oProv = null;
            try
            {
                oProv = CDataServiceFactory.getDatabaseFactory()
                    .createDataProvider(CConfiguration.DefaultConfiguration);
                // Int parameters are passed with size 0 here; only the text parameter in
                // addToCaseLog sets a length.
                oProv.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                oProv.AddParameter("@idState", EDataType.Int, 0, (int)procState);
                oProv.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                oProv.AddParameter("@duration", EDataType.Int, 0, iDuration);
                oProv.RunProc("spBA_WFE_add_to_casestatelog");

                // The finally block still runs after this return, so the provider is disposed on
                // success as well as on failure.
                return;
            }
            catch (ProviderException oEx)
            {
                // Only ProviderException is wrapped; the original is kept as the inner exception
                // and its message is reused. Any other exception type propagates unchanged.
                var dalException = new DataAccessException(BaseApplicationException.ENumberError.E_MSSQL, oEx.Message, oEx);
                throw dalException;
            }
            finally
            {
                if (oProv != null)
                {
                    oProv.Dispose();
                    oProv = null;
                }
            } //finally
        }
        /// <summary>
        /// Inserts one BAWFCASELOG row for the case and its radNumber; nothing checks whether a row
        /// for the same pair already exists, so repeated calls add duplicates.
        /// </summary>
        public void addToCaseLog(int idCase, string radNumber)
        {
            IDataProvider oProv = null;
            try
            {
                oProv = CDataServiceFactory.getDatabaseFactory()
                    .createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = new StringBuilder("INSERT INTO BAWFCASELOG (idCase, radNumber, wfCaseLogEntryDate) ");
                sSql.Append("VALUES(@idCase, @radNumber, @wfCaseLogEntryDate) ");

                oProv.AddParameter("@idCase", EDataType.Int, 0, idCase);
                // Declared as text with length 40, the same length the provider receives for
                // radNumber.
                oProv.AddParameter("@radNumber", EDataType.Text, 40, radNumber);
                // The entry time comes from the local clock of the process running this code, not
                // from the database server.
                oProv.AddParameter("@wfCaseLogEntryDate", EDataType.DateTime , 0, DateTime.Now);
                oProv.RunQuery(sSql.ToString());
                 
                return;
            }
            catch (ProviderException oEx)
            {
                var dalException = new DataAccessException(BaseApplicationException.ENumberError.E_MSSQL, oEx.Message, oEx);
                throw dalException;
            }
            finally
            {
                if (oProv != null)
                {
                    oProv.Dispose();
                    oProv = null;
                }
            } //finally
        }
        /// <summary>
        /// Returns the newest cslEntryDate recorded for the case, or DateTime.MinValue when the
        /// case has no entries, so callers can compare against MinValue to detect an empty history.
        /// </summary>
        public DateTime getLastProcessStateLogEntry(int iProcId)
        {
            object objLastEntryDate = null;
            DateTime dtLastDate = DateTime.MinValue;

            IDataProvider oProv = null;

            try
            {
                //Create connection
                oProv = CDataServiceFactory.getDatabaseFactory()
                    .createDataProvider(CConfiguration.DefaultConfiguration);

                //Create query for getting the last entry date for this process id
                StringBuilder strBuilder = new StringBuilder(" SELECT MAX(cslEntryDate) ");
                // MAX over zero matching rows still returns one row holding NULL, which is why the
                // result is checked for DBNull below.
                strBuilder.Append(" FROM CASESTATELOG ");
                strBuilder.Append(" WHERE idCase = @idCase");
                oProv.AddParameter("@idCase", EDataType.Int, 0, iProcId);

                //Excecute query
                objLastEntryDate = oProv.RunQueryScalar(strBuilder.ToString());

                //When there are not records return the current inicial date
                if (objLastEntryDate == null || objLastEntryDate == DBNull.Value)
                {
                    // MinValue is the sentinel for no entries; it cannot match a real cslEntryDate
                    // only if none is stored as that value.
                    dtLastDate = DateTime.MinValue;
                }
                else
                {
                    //When there are data return for datetime object
                    dtLastDate = Convert.ToDateTime(objLastEntryDate);
                }
                return dtLastDate;
            }
            catch (ProviderException oEx)
            {
                var dalException = new DataAccessException(BaseApplicationException.ENumberError.E_MSSQL, oEx.Message, oEx);
                throw dalException;
            }
            finally
            {
                if (oProv != null)
                {
                    oProv.Dispose();
                    oProv = null;
                }
            }
        }
        /// <summary>
        /// Finds the state of the latest entry that is not Suspended. The subquery takes the newest
        /// date among non-suspended rows, and the outer query keeps non-suspended rows at or after
        /// that date. With Running at 09:00 and Suspended at 10:00, the subquery gives 09:00 and
        /// the result is Running. If several non-suspended rows share that newest date, more than
        /// one row matches and the scalar returned depends on the provider.
        /// </summary>
        public EProcessState getLastProcessEntryState(int iProcId)
        {
            object objLastState = null;
            EProcessState procState;

            IDataProvider oProv = null;
            try
            {
                oProv = CDataServiceFactory.getDatabaseFactory()
                        .createDataProvider(CConfiguration.DefaultConfiguration);

                StringBuilder strBuilder = new StringBuilder(" SELECT idState ");
                strBuilder.Append(" FROM CASESTATELOG ");
                strBuilder.Append(" WHERE idCase = @idCase ");
                // The Suspended value is an enum constant written into the SQL as an integer, not
                // caller input. The same filter is repeated in the subquery so both levels ignore
                // suspended rows.
                strBuilder.AppendFormat(" AND idState <> {0} ", (int)EProcessState.Suspended);
                strBuilder.AppendFormat(" AND cslEntryDate >= (SELECT MAX(C.cslEntryDate) FROM CASESTATELOG C WHERE C.idCase = @idCase AND C.idState <> {0}) ", (int)EProcessState.Suspended);
                oProv.AddParameter("@idCase", EDataType.Int, 0, iProcId);

                objLastState = oProv.RunQueryScalar(strBuilder.ToString());

                //When there are not records return the current status
                if (objLastState == null || objLastState == DBNull.Value)
                {
                    // Reached when the case has no entries or only Suspended ones, so such cases
                    // report Running.
                    procState = EProcessState.Running;
                }
                else
                {
                    //When there are data return the stored state
                    procState = (EProcessState)objLastState;
                }

                return procState;
            }
            catch (ProviderException oEx)
            {
                var dalException = new DataAccessException(BaseApplicationException.ENumberError.E_MSSQL, oEx.Message, oEx);
                throw dalException;
            }
            finally
            {
                if (oProv != null)
                {
                    oProv.Dispose();
                    oProv = null;
                }
            }
        }

        /// <summary>
        /// Builds the admin history of one case, newest first and limited to 50 rows by either
        /// query text. Operation 1001 marks CASESTATELOG rows with state 4, 1002 marks REASSIGNLOG
        /// rows, and other values are the ASSIGNATIONLOG type (1, 3, 4, 6 or 7). For types 6 and 7,
        /// FullName is the logged user; otherwise it is the literal admon.
        /// </summary>
        public List<AdminLogInfo> GetAdminLog(int idCase)
        {
            using (IDataProvider dbProvider = CDataServiceFactory
                .getDatabaseFactory()
                .createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Any provider type other than Oracle gets the SQL Server text, which uses TOP and
                // + concatenation.
                string sSql = dbProvider.ProviderType == EProviderType.Oracle ? caseLogQueryOracle : caseLogQuerySQLServer;

                // Both query texts refer to @idCase in each UNION branch, and this single
                // parameter serves all of those references.
                dbProvider.AddParameter("@idCase", EDataType.Int, 4, idCase);

                // RunQuery returns a DataSet whose first table holds the result; for a case with
                // no history the table is empty and an empty list is returned.
                DataTable dtLog = dbProvider.RunQuery(sSql.ToString(), "Log").Tables[0];

                return GetAdminLogInfoList(dtLog.Rows);
            }
        }

        /// <summary>
        /// Loads every CASESTATELOG row with no filter or limit, so the whole table is read into
        /// memory before mapping.
        /// </summary>
        public List<CaseLogInfo> GetAllCaseLogResult()
        {
            using (IDataProvider dbProvider = CDataServiceFactory
                .getDatabaseFactory()
                .createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder sbQuery = new StringBuilder("SELECT idCase, idState, idUser, cslEntryDate, duration FROM CASESTATELOG ");
                DataTable dtLog = dbProvider.RunQuery(sbQuery.ToString(), "CASELOG").Tables[0];

                return GetCaseLogList(dtLog.Rows);
            }
        }

        /// <summary>
        /// Loads every BAWFCASELOG row with no filter or limit, mapped in table order, since the
        /// query has no ORDER BY.
        /// </summary>
        public List<BAWFCaseLogInfo> GetAllBAWFCaseLogResult()
        {
            using (IDataProvider dbProvider = CDataServiceFactory
                .getDatabaseFactory()
                .createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder sbQuery = new StringBuilder("SELECT idCase, radNumber, wfCaseLogEntryDate FROM BAWFCASELOG ");
                DataTable dtLog = dbProvider.RunQuery(sbQuery.ToString(), "BAWFCASELOG").Tables[0];

                return GetBAWFCaseLogList(dtLog.Rows);
            }
        }
        #region History
        /// <summary>
        /// Maps each row in collection order; an empty collection yields an empty list, never null.
        /// </summary>
        private List<CaseLogInfo> GetCaseLogList(DataRowCollection dataTable)
        {
            List<CaseLogInfo> caseLogResults = new List<CaseLogInfo>();

            foreach (DataRow dr in dataTable)
            {
                caseLogResults.Add(GetCaseLog(dr));
            }
            return caseLogResults;
        }

        /// <summary>
        /// Null ids, state or duration become 0, but cslEntryDate has no DBNull guard, so a null
        /// date makes Convert.ToDateTime throw InvalidCastException.
        /// </summary>
        private CaseLogInfo GetCaseLog(DataRow dr)
        {
            CaseLogInfo caseLog = new CaseLogInfo()
            {
                IdCase = dr["idCase"] is DBNull ? 0 : Convert.ToInt32(dr["idCase"]),
                IdState = dr["idState"] is DBNull ? 0 : Convert.ToInt32(dr["idState"]),
                IdUser = dr["idUser"] is DBNull ? 0 : Convert.ToInt32(dr["idUser"]),
                CslEntryDate = Convert.ToDateTime(dr["cslEntryDate"]),
                Duration = dr["duration"] is DBNull ? 0 : Convert.ToInt32(dr["duration"])
            };

            return caseLog;
        }

        /// <summary>
        /// Same row-by-row mapping as GetCaseLogList, keeping the table order and returning an
        /// empty list for no rows.
        /// </summary>
        private List<BAWFCaseLogInfo> GetBAWFCaseLogList(DataRowCollection dataTable)
        {
            List<BAWFCaseLogInfo> BAWFCaseLogResults = new List<BAWFCaseLogInfo>();

            foreach (DataRow dr in dataTable)
            {
                BAWFCaseLogResults.Add(GetBAWFCaseLog(dr));
            }
            return BAWFCaseLogResults;
        }
        /// <summary>
        /// A null radNumber becomes an empty string, while a null wfCaseLogEntryDate throws
        /// InvalidCastException, because Convert.ToDateTime is called on it without a DBNull check.
        /// </summary>
        private BAWFCaseLogInfo GetBAWFCaseLog(DataRow dr)
        {
            BAWFCaseLogInfo BAWFCaseLog = new BAWFCaseLogInfo()
            {
                IdCase = dr["idCase"] is DBNull ? 0 : Convert.ToInt32(dr["idCase"]),
                RadNumber = dr["radNumber"] is DBNull ? "" : Convert.ToString(dr["radNumber"]),
                WfCaseLogEntryDate = Convert.ToDateTime(dr["wfCaseLogEntryDate"]),
            };

            return BAWFCaseLog;
        }

        /// <summary>
        /// Keeps the newest-first order produced by the log query, since rows are added in the
        /// order they are read.
        /// </summary>
        private List<AdminLogInfo> GetAdminLogInfoList(DataRowCollection dataTable)
        {
            List<AdminLogInfo> adminOperations = new List<AdminLogInfo>();

            foreach (DataRow dr in dataTable)
            {
                adminOperations.Add(GetAdminLogInfo(dr));
            }

            return adminOperations;
        }

        private AdminLogInfo GetAdminLogInfo(DataRow dr)
        {
            AdminLogInfo log = new AdminLogInfo()
            {
                FullName = dr["FullName"] is DBNull ? "" : Convert.ToString(dr["FullName"]),
                Operation = dr["Operation"] is DBNull ? 0 : Convert.ToInt32(dr["Operation"]),
                GuidTask = dr["guidTask"] is DBNull ? (Guid?)null : Guid.Parse(Convert.ToString(dr["guidTask"])),
                Task = dr["Task"] is DBNull ? "" : Convert.ToString(dr["Task"]),
                AditionalInformation = dr["AditionalInformation"] is DBNull ? "" : Convert.ToString(dr["AditionalInformation"]),
                PrirenorLogDate = Convert.ToDateTime(dr["PrirenorLogDate"]),
            };

            return log;
        }
        #endregion
    }
}
