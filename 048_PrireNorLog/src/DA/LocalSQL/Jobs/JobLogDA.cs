/*
 * Writes and reads execution logs for schedules, replications, data triggers, alarm jobs and their
 * recipients, and job and custom job runs, all in local SQL tables. Each method that touches the
 * database builds its own data provider from the default configuration inside a using block, binds
 * parameters, runs its statements and disposes the provider on exit, so calls share no connection.
 * Read methods run one SELECT and pass the rows to a private list builder, which calls a per-row
 * mapper that fills NULL columns with defaults such as 0, null or the current time. A few writes
 * chain steps: DeleteReplication refuses to delete while entities still point at the replication,
 * and updateAlarmJobRecipientLog clears a recipient list and then rebuilds it through
 * addToAlarmJobRecipientLog. The class declares no instance fields, only constants.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Interfaces.JobLog;
using Prirenor.Interfaces.Jobs;
using Prirenor.Interfaces.Persistence;
using PrireNor.Log.Loggers.Jobs;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using PrireNor.Log.Loggers;

namespace PrireNor.Log.DA.LocalSQL.Jobs
{
    /// <summary>
    /// Provides data access methods that are used to log the execution of Jobs
    /// </summary>
    public class JobLogDA : JobLogService, ILoggerService
    {
        #region Constant fields

        /// <summary>
        /// Task status when waiting next execution
        /// </summary>
        private const int WaitingStatus = 0; //Not running now, but waiting next execution

        /// <summary>
        /// Task status when finished last execution
        /// </summary>
        private const int EndRunningStatus = 2;//Finished last execution

        /// <summary>
        /// Task status when retrying last execution
        /// </summary>
        private const int RetriedStatus = 3; //Retried last execution

        /// <summary>
        /// Quantity of retries for last execution
        /// </summary>
        private const int ExecutionMaxRetries = 10;

        #endregion Constant fields

        #region job schedule   

        /// <summary>
        /// Deletes log for executions done by a given scheduler
        /// </summary>
        /// <param name="guidStartTimer">identifier of tack</param>
        public void DeleteSchedule(Guid guidStartTimer)
        {
            // The provider lives only for this call and is disposed when the block ends, even if a
            // query throws partway through.
            using (IDataProvider dataProvider =
                CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Log rows for the schedule go first, then its stored data rows. Both statements
                // run on the same provider and match on the same schedule guid.
                string sSQL = @"DELETE FROM BASCHEDULELOG WHERE guidSchedule = ?";
                dataProvider.AddParameter("@guidSchedule", EDataType.Guid, 0, guidStartTimer);
                dataProvider.RunQuery(sSQL);

                sSQL = @"DELETE FROM BASCHEDULEDATA WHERE guidSchedule = ? ";
                dataProvider.AddParameter("@guidSchedule", EDataType.Guid, 0, guidStartTimer);
                dataProvider.RunQuery(sSQL);
            }
        }

        /// <summary>
        /// Generic insert log method for Schedule
        /// </summary>
        /// <param name="log">ScheduleLog object</param>
        public void AddToScheduleLog(ScheduleLog log)
        {
            // Stays null when the log carries no exception, so a successful run stores no message
            // at all.
            string maskedMsg = null;
            if (log.Ex != null)
            {
                // Message, source and stack trace are joined with CRLF so the whole diagnostic
                // fits into one text column.
                maskedMsg = $"{log.Ex.Message}\r\n{log.Ex.Source}\r\n{log.Ex.StackTrace}";
                // Truncation keeps the text within the 4000-character size given to the message
                // parameter. A 5200-character trace, for example, is stored as its first 4000
                // characters.
                if (maskedMsg.Length > 4000)
                    maskedMsg = maskedMsg.Substring(0, 4000);
            }

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder sbInsertStatement = new StringBuilder();
                sbInsertStatement.Append(@"INSERT INTO BASCHEDULELOG 
                    (guidSchedule, schedExecutionDate, schedExecutionResult, schedExecutionMessage)
					VALUES (@guidSchedule, @schedExecutionDate, @schedExecutionResult, @schedExecutionMessage)");
                // The GuidStartTimer of the log is what goes into the guidSchedule column, and it
                // is also the key that RemoveScheduleFromLog and DeleteSchedule delete by.
                dataProvider.AddParameter("@guidSchedule", EDataType.Guid, 0, log.GuidStartTimer);
                dataProvider.AddParameter("@schedExecutionDate", EDataType.DateTime, 0, log.ExecutionDate);
                dataProvider.AddParameter("@schedExecutionResult", EDataType.Boolean, 0, log.ExecutionResult);
                // A null message is sent as DBNull.Value so the column is written as SQL NULL. The
                // object cast gives both branches of the conditional the same type.
                dataProvider.AddParameter("@schedExecutionMessage", EDataType.NVarChar, 4000, (maskedMsg != null ? (object)maskedMsg : DBNull.Value));

                dataProvider.RunQuery(sbInsertStatement.ToString());
            }
        }

        /// <summary>
        /// Deletes a log record for a given schedule
        /// </summary>
        /// <param name="log">schedule identifier</param>
        public void RemoveScheduleFromLog(ScheduleLog log)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder sbInsertStatement = new StringBuilder();
                // Every log row with that schedule guid is removed, not a single entry. Only
                // GuidStartTimer is read from the passed log; its date, result and exception are
                // ignored.
                sbInsertStatement.Append(@"DELETE BASCHEDULELOG WHERE guidSchedule = @guidSchedule");
                dataProvider.AddParameter("@guidSchedule", EDataType.Guid, 0, log.GuidStartTimer);
                dataProvider.RunQuery(sbInsertStatement.ToString());
            }
        }
        #endregion job schedule

        #region job replication

        /// <summary>
        /// Deletes replication of a given identifier
        /// </summary>
        /// <param name="idReplication">the identifier of the replication to delete</param>
        public bool DeleteReplication(Guid idReplication)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Looks for any entity bound to this replication before anything is deleted.
                string sSQL = "SELECT idEnt FROM ENTITY WHERE guidReplication = @guidReplication";
                dataProvider.AddParameter("@guidReplication", EDataType.Guid, 0, idReplication);
                DataSet dsEntity = dataProvider.RunQuery(sSQL, "ENTS");

                // One or more bound entities makes the method throw before any DELETE runs, so the
                // replication, its logs and its data stay untouched.
                if (dsEntity.Tables[0].Rows.Count > 0)
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.icrr_InsertReplicationErrorDup, CResources.GetResourceString("CRepDA_CantDelete", "CReplicationDA - Cannot Delete Replication with related Entities."));
                }

                //Delete replication logs
                string sSQLReplicationLog = @"DELETE FROM BAREPLOG WHERE guidReplication = @guidReplication ";
                // Replication log rows are removed first.
                dataProvider.AddParameter("@guidReplication", EDataType.Guid, 0, idReplication);
                dataProvider.RunQuery(sSQLReplicationLog);

                //Delete replication data
                string sSQLReplicationData = @"DELETE FROM BAREPDATA  WHERE guidReplication = @guidReplication ";
                // Then the stored replication data rows are removed.
                dataProvider.AddParameter("@guidReplication", EDataType.Guid, 0, idReplication);

                dataProvider.RunQuery(sSQLReplicationData);

                // Only after both tables are cleared is the replication itself deleted through the
                // metadata manager, resolved from the service locator.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.Delete(idReplication, false);
                // True is returned on every path that completes. A refusal or a failure surfaces
                // as an exception, never as false.
                return true;
            }
        }

        /// <summary>
        /// Returns the execution log of the replication
        /// </summary>
        /// <param name="idReplication">identifier of the replication</param>
        /// <returns>a DataTable with the log table records</returns>
        public List<BARepLogInfo> getExecutionLog(Guid idReplication)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Rows come back oldest first, unlike GetBARepLogInfoQueryResult, which lists
                // newest first. SELECT * must return every column the shared mapper reads:
                // idRepLog, repExecutionDate, repExecutionMessage, repExecutionResult and
                // guidReplication.
                string sSQL = "SELECT * FROM BAREPLOG WHERE guidReplication = ?  ORDER BY repExecutionDate ";
                dataProvider.AddParameter("@idReplication", EDataType.Guid, 0, idReplication);
                DataTable dtReplicationLog = dataProvider.RunQuery(sSQL, "REPLOG").Tables[0];
                // Reuses the same row mapper as GetBARepLogInfoQueryResult, so both calls return
                // items of the same shape.
                return GetListBARepLogInfo(dtReplicationLog.Rows);
            }
        }

        /// <summary>
        /// Inserts a new record in the log table, to a given replication identifier
        /// </summary>
        /// <param name="idReplication">identifier of the replication</param>
        /// <param name="ex">Excetion to register</param>
        public void addToReplicationLog(Guid idReplication, Exception ex)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // The exception must not be null because its properties are read directly. The
                // text is message, source and stack trace separated by CRLF.
                string maskedMsg = string.Copy(ex.Message + "\r\n" + ex.Source + "\r\n" + ex.StackTrace);
                // Cut to 4000 characters to match the size of the message parameter, the same
                // limit AddToScheduleLog applies.
                if (maskedMsg.Length > 4000)
                    maskedMsg = maskedMsg.Substring(0, 4000);
                string sSQL = "INSERT INTO BAREPLOG  (guidReplication, repExecutionDate, repExecutionResult, repExecutionMessage) " +
                    " VALUES (@idReplication, @repExecutionDate, @repExecutionResult, @repExecutionMessage)";

                dataProvider.AddParameter("@idReplication", EDataType.Guid, 0, idReplication);
                // The timestamp is the local time of this call, not a time supplied by the caller.
                dataProvider.AddParameter("@repExecutionDate", EDataType.DateTime, 0, DateTime.Now);
                // This overload always records a failed run. The overload without an exception
                // records a success and writes no message.
                dataProvider.AddParameter("@repExecutionResult", EDataType.Boolean, 0, false);
                dataProvider.AddParameter("@repExecutionMessage", EDataType.NVarChar, 4000, maskedMsg);

                dataProvider.RunQuery(sSQL);
            }
        }

        /// <summary>
        /// Inserts a new record in the log table, to a given replication identifier.
        /// This is a "Correct" execution, so not requires any log message
        /// </summary>
        /// <param name="idReplication">identifier for the replication</param>
        public void addToReplicationLog(Guid idReplication)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // The message column is left out of the column list, so a successful run stores no
                // message text.
                string sSQL = "INSERT INTO BAREPLOG (guidReplication, repExecutionDate, repExecutionResult)" +
                    " VALUES (@idReplication, @repExecutionDate, @repExecutionResult)";

                dataProvider.AddParameter("@idReplication", EDataType.Guid, 0, idReplication);
                dataProvider.AddParameter("@repExecutionDate", EDataType.DateTime, 0, DateTime.Now);
                dataProvider.AddParameter("@repExecutionResult", EDataType.Boolean, 0, true);

                dataProvider.RunQuery(sSQL);
            }
        }

        /// <summary>
        /// Deletes log table records related with a given identifier
        /// </summary>
        /// <param name="idReplication">identifier to delete</param>
        public void removeReplicationFromLog(Guid idReplication)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Deletes every log row for the replication, the same rows that getExecutionLog
                // returns.
                string sSQL = "DELETE BAREPLOG WHERE guidReplication= ?";
                dataProvider.AddParameter("@idReplication", EDataType.Guid, 0, idReplication);
                dataProvider.RunQuery(sSQL.ToString());
            }
        }       

        #endregion job replication

        #region AlarmJob

        /// <summary>
        /// Obtains the inmediately greater key of a given identifier of a sequence generator 
        /// </summary>
        /// <param name="generatorName">identifier of the sequence generator</param>
        /// <returns>the new greater key for sequence</returns>
        public static long getKey(string generatorName)
        {
            // Static, and it keeps no state of its own. Each call asks the key generator from the
            // service locator for the next key of the named sequence.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IKeyGenerator>.Service.GetKey(generatorName);
        }
        #endregion

        #region DataTriggerActionLog

        /// <summary>
        /// Insert in the log table the DataTriggerActionLog record
        /// </summary>
        /// <param name="dataTriggerActionLog">DataTriggerActionLog object to insert in the log table</param>
        public void InsertDataTriggerActionLog(DataTriggerActionLog dataTriggerActionLog)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                string sSQL = "INSERT INTO BADATATRIGGEREXECUTIONLOG " +
                    " (idJobLog, guidEntity, entitySurrogateKey,  guidDataTrigger, guidAction, executionDate, executionResult, executionMessage, eventType) " +
                    " VALUES (@idJobLog, @guidEntity, @entitySurrogateKey, @guidDataTrigger, @guidAction,  @executionDate, @executionResult, @executionMessage, @eventType)";
                // The sequence is named after the target table. The long key is narrowed to int,
                // so a key beyond int.MaxValue makes Convert.ToInt32 throw OverflowException
                // before anything is inserted.
                int intKey = Convert.ToInt32(getKey("BADATATRIGGEREXECUTIONLOG"));
                dataProvider.AddParameter("@idJobLog", EDataType.Int, 0, intKey);
                dataProvider.AddParameter("@guidEntity", EDataType.Guid, 0, dataTriggerActionLog.IdEntity);
                dataProvider.AddParameter("@entitySurrogateKey", EDataType.BigInt, 8, dataTriggerActionLog.EntitySurrogateKey);
                dataProvider.AddParameter("@guidDataTrigger", EDataType.Guid, 0, dataTriggerActionLog.IdDataTrigger);
                dataProvider.AddParameter("@guidAction", EDataType.Guid, 0, dataTriggerActionLog.IdAction);
                // The message parameter is declared with a size of 500 characters.
                dataProvider.AddParameter("@executionMessage", EDataType.NVarChar, 500, dataTriggerActionLog.ExecutionMessage);
                // The execution date is the time of this call; the log object supplies every other
                // column.
                dataProvider.AddParameter("@executionDate", EDataType.DateTime, 0, DateTime.Now);
                dataProvider.AddParameter("@executionResult", EDataType.Boolean, 0, dataTriggerActionLog.ExecutionResult);
                dataProvider.AddParameter("@eventType", EDataType.Int, 0, dataTriggerActionLog.EventType);
                // The single INSERT runs in an explicit transaction that is committed right after
                // the statement.
                dataProvider.BeginTransaction();
                dataProvider.RunQuery(sSQL);
                dataProvider.Commit();
            }
        }

        /// <summary>
        /// Delete the log of records in the BADATATRIGGEREXECUTIONLOG table
        /// </summary>
        public void DeleteDataTriggerExecutionLog()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // No WHERE clause: every row in the table is removed, and the delete is committed
                // as one transaction.
                dataProvider.BeginTransaction();
                dataProvider.RunQuery("DELETE FROM BADATATRIGGEREXECUTIONLOG");
                dataProvider.Commit();
            }
        }

        #endregion

        #region AlarmJobRecipientLog
        /// <summary>
        /// Adds entries for the specified recipients to the ALARMJOBRECIPIENTLOG table.
        /// </summary>
        /// <param name="iAlarmJobLog">Record to be added into the ALARMJOBRECIPIENTLOG</param>
        /// <param name="iJobId">Alarm that will be processed</param>
        /// <param name="iAlarmId">Work item which the alarm is related to</param>
        /// <param name="sRecipientIds">Recipient list of the ALARM.</param>
        public void addToAlarmJobRecipientLog(int iAlarmJobLog, int iJobId, int iAlarmId, string sRecipientIds)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // The alarm job log id is bound once and reused as a constant column in the INSERT
                // ... SELECT below.
                dataProvider.AddParameter("@iAlarmJobLog", EDataType.Int, 0, iAlarmJobLog);

                List<string> recipientParameters = new List<string>();
                // A null list is treated as empty. Splitting an empty string yields one empty
                // entry, which fails to parse and adds no parameter.
                foreach (string recipientId in (sRecipientIds ?? string.Empty).Split(','))
                {
                    int idUser;
                    // Each entry is trimmed, and entries that are not integers are skipped without
                    // error.
                    if (int.TryParse(recipientId.Trim(), out idUser))
                    {
                        // Parameter names are numbered by how many ids were accepted so far, so
                        // they stay consecutive. For "5, abc, 7" the names are @idUser0 = 5 and
                        // @idUser1 = 7.
                        string parameterName = "@idUser" + recipientParameters.Count;
                        recipientParameters.Add(parameterName);
                        dataProvider.AddParameter(parameterName, EDataType.Int, 0, idUser);
                    }
                }

                // Only ids present in WFUSER get a row, one per matching user. A repeated id like
                // "5,5" still matches that user once. With no parsed ids the clause becomes IN
                // (NULL), which matches nothing, so no rows are inserted.
                string sSQL = "INSERT INTO ALARMJOBRECIPIENTLOG  (idAlarmJobLog, idUser) " +
                    "SELECT @iAlarmJobLog , WFUSER.idUser " +
                    "FROM WFUSER WHERE WFUSER.idUser IN (" + (recipientParameters.Count > 0 ? string.Join(", ", recipientParameters) : "NULL") + ") ";

                dataProvider.RunQuery(sSQL.ToString());
            }
        }

        /// <summary>
        /// Updates the ALARMJOBRECIPIENTLOG table.
        /// </summary>
        /// <param name="iAlarmId">Alarm Id that will be processed</param>
        /// <param name="iAlarmJobId">Alarm job Id the ALARM is related to</param>
        /// <param name="sRecipientIds">Recipient list of the ALARM.</param>
        public void updateAlarmJobRecipientLog(int iAlarmId, int iAlarmJobId, string sRecipientIds)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Looks up the alarm job log for this job and alarm. Because of the inner join,
                // only logs that already have at least one recipient row are found.
                string sSQL = "SELECT ALARMJOBLOG.idAlarmJobLog " +
                    " FROM ALARMJOBRECIPIENTLOG INNER JOIN ALARMJOBLOG ON ALARMJOBRECIPIENTLOG.idAlarmJobLog = ALARMJOBLOG.idAlarmJobLog " +
                    " WHERE (ALARMJOBLOG.idJob = @iAlarmJobId ) AND  (ALARMJOBLOG.idAlarm = @iAlarmId ) ";

                dataProvider.AddParameter("@iAlarmJobId", EDataType.Int, 0, iAlarmJobId);
                dataProvider.AddParameter("@iAlarmId", EDataType.Int, 0, iAlarmId);

                // The first column of the first result row is converted to an int and used as the
                // log id for the delete and the reinsert.
                int iAlarmJobLog = Convert.ToInt32(dataProvider.RunQueryScalar(sSQL.ToString()));

                // The existing recipient rows of that log are cleared before the new list is
                // written.
                sSQL = " DELETE FROM ALARMJOBRECIPIENTLOG WHERE idAlarmJobLog = @iAlarmJobLog ";
                dataProvider.AddParameter("@iAlarmJobLog", EDataType.Int, 0, iAlarmJobLog);

                dataProvider.RunQuery(sSQL.ToString());

                // Rebuilds the recipients from the new list. The call opens its own provider, so
                // the delete above and this insert run on different providers.
                addToAlarmJobRecipientLog(iAlarmJobLog, iAlarmJobId, iAlarmId, sRecipientIds);
            }
        }
        #endregion

        #region AlarmJobLog
        /// <summary>
        /// Insert a new record into the ALARMJOBLOG table
        /// </summary>
        /// <param name="iJobId">Job Id that will be processed</param>
        /// <param name="iAlarmId">Alarm Id the ALARM is related to</param>
        /// <param name="dtRegisterDate">Register date of the alarm</param>
        /// <param name="iProcDefId">Alarm Workflow Id the ALARM is related to</param>
        /// <param name="iTaskId">Alarm Task Id the ALARM is related to</param>
        /// <param name="iProcId">Alarm Case Id the ALARM is related to</param>
        /// <param name="idWorkitem">Alarm Work Item the ALARM is related to</param>
        /// <returns>id record</returns>
        public int addToAlarmJobLog(int iJobId, int iAlarmId, DateTime dtRegisterDate, int iProcDefId, int iTaskId, int iProcId, long idWorkitem)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {

                // Records one alarm firing together with its workflow, task, case and work item
                // context.
                string sSQL = " INSERT INTO ALARMJOBLOG " +
                    " (idJob, idAlarm, registerDate, idWorkflow, idTask, idCase, idWorkItem) " +
                    " VALUES ( @iJobId, @iAlarmId, @registerDate, @iProcDefId, @iTaskId, @iProcId, @idWorkitem )";

                dataProvider.AddParameter("@iJobId", EDataType.Int, 0, iJobId);
                dataProvider.AddParameter("@iAlarmId", EDataType.Int, 0, iAlarmId);
                dataProvider.AddParameter("@registerDate", EDataType.DateTime, 0, dtRegisterDate);
                dataProvider.AddParameter("@iProcDefId", EDataType.Int, 0, iProcDefId);
                // A zero task id is sent as the text "null" and any other id as its decimal
                // string. getAlarmJobEntry treats a zero task the same way by matching idTask IS
                // NULL.
                dataProvider.AddParameter("@iTaskId", EDataType.Int, 0, iTaskId == 0 ? "null" : iTaskId.ToString());
                dataProvider.AddParameter("@iProcId", EDataType.Int, 0, iProcId);
                // The work item follows the same rule: zero becomes the text "null" and anything
                // else its decimal string.
                dataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem == 0 ? "null" : idWorkitem.ToString());
                // Returns the identity value generated for ALARMJOBLOG.idAlarmJobLog by this
                // insert.
                return dataProvider.RunInsertIdentity(sSQL, new AppTableIdentity("ALARMJOBLOG", "idAlarmJobLog"));
            }
        }

        /// <summary>
        /// Query for a record in the ALARMJOBLOG
        /// </summary>
        /// <param name="iAlarmId">Alarm Id the ALARM is related to</param>
        /// <param name="iProcDefId">Alarm Workflow Id the ALARM is related to</param>
        /// <param name="iTaskId">Alarm Task Id the ALARM is related to</param>
        /// <param name="iProcId">Alarm Case Id the ALARM is related to</param>
        /// <param name="idWorkitem">Alarm Work Item the ALARM is related to</param>
        /// <returns>id record</returns>
        public int getAlarmJobEntry(int iAlarmId, int iProcDefId, int iTaskId, int iProcId, long idWorkitem)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Zero for the task or the work item switches that condition to IS NULL. For
                // example, iTaskId = 0 and idWorkitem = 42 give "idTask IS NULL" together with
                // "idWorkItem = @idWorkitem".
                string sSQL = " SELECT idJob " +
                              " FROM ALARMJOBLOG" +
                              " WHERE idAlarm = @iAlarmId " +
                              " AND idWorkflow = @iProcDefId " +
                              " AND idTask " + (iTaskId == 0 ? " IS NULL" : " = @iTaskId") +
                              " AND idCase = @iProcId " +
                              " AND idWorkItem " + (idWorkitem == 0 ? " IS NULL " : " = @idWorkitem");

                dataProvider.AddParameter("@iAlarmId", EDataType.Int, 0, iAlarmId);
                dataProvider.AddParameter("@iProcDefId", EDataType.Int, 0, iProcDefId);
                // Optional parameters are bound only when their placeholder is in the SQL, which
                // mirrors the conditional text above.
                if (iTaskId != 0)
                    dataProvider.AddParameter("@iTaskId", EDataType.Int, 0, iTaskId);
                dataProvider.AddParameter("@iProcId", EDataType.Int, 0, iProcId);
                if (idWorkitem != 0)
                    dataProvider.AddParameter("@idWorkItem", EDataType.BigInt, 0, idWorkitem);


                // Takes the idJob of the first matching row. No match, or a NULL idJob, gives 0.
                object value = dataProvider.RunQueryScalar(sSQL);
                return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Get Adhoc Alarm Joblog Entry
        /// </summary>
        /// <param name="iProcId">Alarm Case Id the ALARM is related to</param>
        /// <param name="idWorkitem">Alarm Work Item the ALARM is related to</param>
        /// <returns>Id</returns>
        public int getAdhocAlarmJobEntry(int iProcId, long idWorkitem)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Unlike getAlarmJobEntry, there is no zero-to-IS NULL switch here. A zero work
                // item is compared as the value 0.
                string sSQL = "SELECT idJob "
                    + "FROM ALARMJOBLOG "
                    + "WHERE idCase = @idCase "
                    + "AND idWorkItem = @idWorkItem";

                dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                dataProvider.AddParameter("@idWorkItem", EDataType.BigInt, 0, idWorkitem);

                object value = dataProvider.RunQueryScalar(sSQL);
                // No row or a NULL value gives 0, so callers cannot tell "not found" from a stored
                // job id of 0.
                return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Returns each distinct non-zero job id logged for the case and work item. The list is
        /// empty when none match.
        /// </summary>
        public List<int> getAdhocAlarmJobEntries(int iProcId, long idWorkitem)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                string sSQL = "SELECT DISTINCT idJob "
                    + "FROM ALARMJOBLOG "
                    + "WHERE idCase = @idCase "
                    + "AND idWorkItem = @idWorkItem "
                    + "AND idJob <> 0";

                dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                dataProvider.AddParameter("@idWorkItem", EDataType.BigInt, 0, idWorkitem);

                var idJobs = new List<int>();
                // The table is fetched by the same name passed to RunQuery, and each idJob is
                // converted to an int.
                foreach (DataRow row in dataProvider.RunQuery(sSQL, "ALARMJOBLOG").Tables["ALARMJOBLOG"].Rows)
                {
                    idJobs.Add(Convert.ToInt32(row["idJob"]));
                }
                return idJobs;
            }
        }
        #endregion

        #region Job Log

        /// <summary>
        /// Get list of JOBLOG
        /// </summary>
        /// <returns>List of JobLogInfo</returns>
        public List<JobLogInfo> GetJobLogInfoQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Newest executions come first.
                string query = "SELECT idJob, jobExecutionDate, jobExecutionResult, jobExecutionMessage FROM JOBLOG ORDER BY jobExecutionDate DESC";
                DataTable dt = dataProvider.RunQuery(query, "JOBLOG").Tables["JOBLOG"];
                return GetListJobLogInfo(dt.Rows);
            }
        }

        /// <summary>
        /// Keeps the order of the query result and maps each row through GetJobLogInfo.
        /// </summary>
        private List<JobLogInfo> GetListJobLogInfo(DataRowCollection rows)
        {
            List<JobLogInfo> listJobLogInfo = new List<JobLogInfo>();
            foreach (DataRow row in rows)
            {
                listJobLogInfo.Add(GetJobLogInfo(row));
            }

            return listJobLogInfo;
        }

        private JobLogInfo GetJobLogInfo(DataRow row)
        {
            // A NULL idJob becomes 0 and a NULL date becomes the current time. A NULL message
            // becomes an empty string through Convert.ToString. The result column has no NULL
            // check, so it must hold a value or the conversion throws.
            JobLogInfo jobLogInfo = new JobLogInfo
            {
                IdJob = row["idJob"] is DBNull ? 0 : Convert.ToInt32(row["idJob"]),
                JobExecutionDate = row["jobExecutionDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["jobExecutionDate"]),
                JobExecutionMessage = Convert.ToString(row["jobExecutionMessage"]),
                JobExecutionResult = Convert.ToBoolean(row["jobExecutionResult"])
            };
            return jobLogInfo;
        }

        #endregion

        /// <summary>
        /// Get List of CUSTOMJOBLOG
        /// </summary>
        /// <returns>List of CustomJobLogInfo</returns>
        public List<CustomJobLogInfo> GetCustomJobLogInfoQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Newest custom job executions come first.
                string query = "SELECT jobExecutionDate, jobExecutionMessage, jobExecutionResult, guidJob FROM CUSTOMJOBLOG ORDER BY jobExecutionDate DESC";
                DataTable dt = dataProvider.RunQuery(query, "CUSTOMJOBLOG").Tables["CUSTOMJOBLOG"];
                return GetListCustomJobLogInfo(dt.Rows);
            }
        }

        /// <summary>
        /// Keeps the query order and maps each row through GetCustomJobLogInfo.
        /// </summary>
        private List<CustomJobLogInfo> GetListCustomJobLogInfo(DataRowCollection rows)
        {
            List<CustomJobLogInfo> listCustomJobLogInfo = new List<CustomJobLogInfo>();
            foreach (DataRow row in rows)
            {
                listCustomJobLogInfo.Add(GetCustomJobLogInfo(row));
            }

            return listCustomJobLogInfo;
        }

        private CustomJobLogInfo GetCustomJobLogInfo(DataRow row)
        {
            // guidJob must hold a parseable guid. A NULL becomes an empty string, which new Guid
            // rejects with an exception. A NULL date is replaced by the current time.
            CustomJobLogInfo customJobLogInfo = new CustomJobLogInfo
            {
                GuidLog = new Guid(Convert.ToString(row["guidJob"])),
                JobExecutionDate = row["jobExecutionDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["jobExecutionDate"]),
                JobExecutionMessage = Convert.ToString(row["jobExecutionMessage"]),
                JobExecutionResult = Convert.ToBoolean(row["jobExecutionResult"])
            };
            return customJobLogInfo;
        }

        #region AlarmJobLog 

        /// <summary>
        /// Get List of AlarmJobLogInfo
        /// </summary>
        /// <returns>List of AlarmJobLogInfo</returns>
        public List<AlarmJobLogInfo> GetAlarmJobLogInfoQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Newest alarm registrations come first. All columns the mapper reads, idJobLog
                // included, are selected explicitly.
                string query = "SELECT idJob, idAlarm, registerDate, idWorkflow, idTask, idCase, idWorkItem, idJobLog FROM ALARMJOBLOG ORDER BY registerDate DESC";
                DataTable dt = dataProvider.RunQuery(query, "ALARMJOBLOG").Tables["ALARMJOBLOG"];
                return GetListAlarmJobLogInfo(dt.Rows);
            }
        }

        /// <summary>
        /// Keeps the query order and maps each row through GetAlarmJobLogInfo.
        /// </summary>
        private List<AlarmJobLogInfo> GetListAlarmJobLogInfo(DataRowCollection rows)
        {
            List<AlarmJobLogInfo> listAlarmJobLogInfo = new List<AlarmJobLogInfo>();
            foreach (DataRow row in rows)
            {
                listAlarmJobLogInfo.Add(GetAlarmJobLogInfo(row));
            }

            return listAlarmJobLogInfo;
        }

        private AlarmJobLogInfo GetAlarmJobLogInfo(DataRow row)
        {
            // Optional context columns map NULL to null. idAlarm and idJob map NULL to 0, and a
            // NULL register date becomes the current time.
            AlarmJobLogInfo alarmJobLogInfo = new AlarmJobLogInfo
            {
                IdAlarm = row["idAlarm"] is DBNull ? 0 : Convert.ToInt32(row["idAlarm"]),
                IdCase = row["idCase"] is DBNull ? (int?)null : Convert.ToInt32(row["idCase"]),
                IdJob = row["idJob"] is DBNull ? 0 : Convert.ToInt32(row["idJob"]),
                IdJobLog = row["idJobLog"] is DBNull ? (int?)null : Convert.ToInt32(row["idJobLog"]),
                IdTask = row["idTask"] is DBNull ? (int?)null : Convert.ToInt32(row["idTask"]),
                IdWorkflow = row["idWorkflow"] is DBNull ? (int?)null : Convert.ToInt32(row["idWorkflow"]),
                IdWorkItem = row["idWorkItem"] is DBNull ? (long?)null : Convert.ToInt64(row["idWorkItem"]),
                RegisterDate = row["registerDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["registerDate"])
            };
            return alarmJobLogInfo;
        }

        #endregion

        #region BAScheduleLogInfo

        /// <summary>
        /// Get List of BAScheduleLogInfo
        /// </summary>
        /// <returns>List of BAScheduleLogInfo</returns>
        public List<BAScheduleLogInfo> GetBAScheduleLogInfoQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Newest schedule executions come first.
                string query = "SELECT schedExecutionDate, schedExecutionResult, schedExecutionMessage, guidSchedule FROM BASCHEDULELOG ORDER BY schedExecutionDate DESC";
                DataTable dt = dataProvider.RunQuery(query, "BASCHEDULELOG").Tables["BASCHEDULELOG"];
                return GetListBAScheduleLogInfo(dt.Rows);
            }
        }

        /// <summary>
        /// Keeps the query order and maps each row through GetBAScheduleLogInfo.
        /// </summary>
        private List<BAScheduleLogInfo> GetListBAScheduleLogInfo(DataRowCollection rows)
        {
            List<BAScheduleLogInfo> listBAScheduleLogInfo = new List<BAScheduleLogInfo>();
            foreach (DataRow row in rows)
            {
                listBAScheduleLogInfo.Add(GetBAScheduleLogInfo(row));
            }

            return listBAScheduleLogInfo;
        }

        private BAScheduleLogInfo GetBAScheduleLogInfo(DataRow row)
        {
            // The braces that follow form a plain statement block that sets properties one by one,
            // not an object initializer.
            BAScheduleLogInfo baScheduleLogInfo = new BAScheduleLogInfo();
            {
                // A NULL schedule guid becomes null. The date and result columns have no NULL
                // check, so they must hold values or the conversion throws.
                baScheduleLogInfo.GuidSchedule = row["guidSchedule"] is DBNull ? (Guid?)null : new Guid(Convert.ToString(row["guidSchedule"]));
                baScheduleLogInfo.SchedExecutionDate = Convert.ToDateTime(row["schedExecutionDate"]);
                baScheduleLogInfo.SchedExecutionMessage = Convert.ToString(row["schedExecutionMessage"]);
                baScheduleLogInfo.SchedExecutionResult = Convert.ToBoolean(row["schedExecutionResult"]);
            };
            return baScheduleLogInfo;
        }

        #endregion

        #region BARepLogInfo

        /// <summary>
        /// Get List of BARepLogInfo
        /// </summary>
        /// <returns> List of BARepLogInfo</returns>
        public List<BARepLogInfo> GetBARepLogInfoQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Newest replication runs come first.
                string query = "SELECT idRepLog, repExecutionDate, repExecutionMessage, repExecutionResult, guidReplication FROM BAREPLOG ORDER BY repExecutionDate DESC";
                DataTable dt = dataProvider.RunQuery(query, "BAREPLOG").Tables["BAREPLOG"];
                return GetListBARepLogInfo(dt.Rows);
            }
        }

        /// <summary>
        /// Shared by this method and getExecutionLog. It keeps the order of whichever query
        /// supplied the rows.
        /// </summary>
        private List<BARepLogInfo> GetListBARepLogInfo(DataRowCollection rows)
        {
            List<BARepLogInfo> listBARepLogInfo = new List<BARepLogInfo>();
            foreach (DataRow row in rows)
            {
                listBARepLogInfo.Add(GetBARepLogInfo(row));
            }

            return listBARepLogInfo;
        }

        private BARepLogInfo GetBARepLogInfo(DataRow row)
        {
            BARepLogInfo baRepLogInfo = new BARepLogInfo();
            {
                // A NULL replication guid becomes null and a NULL idRepLog becomes 0. The date and
                // result columns must not be NULL.
                baRepLogInfo.GuidReplication = row["guidReplication"] is DBNull ? (Guid?)null : new Guid(Convert.ToString(row["guidReplication"]));
                baRepLogInfo.IdRepLog = row["idRepLog"] is DBNull ? 0 : Convert.ToInt32(row["idRepLog"]);
                baRepLogInfo.RepExecutionDate = Convert.ToDateTime(row["repExecutionDate"]);
                baRepLogInfo.RepExecutionMessage = Convert.ToString(row["repExecutionMessage"]);
                baRepLogInfo.RepExecutionResult = Convert.ToBoolean(row["repExecutionResult"]);
            };
            return baRepLogInfo;
        }

        #endregion

        #region BADataTriggerExecutionLogInfo

        /// <summary>
        /// Get List of BADataTriggerExecutionLogInfo
        /// </summary>
        /// <returns>List of BADataTriggerExecutionLogInfo</returns>
        public List<BADataTriggerExecutionLogInfo> GetBADataTriggerExecutionLogInfoQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // There is no ORDER BY, so rows come back in whatever order the database returns.
                // The DataSet table name is only the key used for the Tables lookup.
                string query = "SELECT guidEntity, entitySurrogateKey, guidDataTrigger, guidAction, executionDate, executionResult, executionMessage, eventType FROM BADATATRIGGEREXECUTIONLOG";
                DataTable dt = dataProvider.RunQuery(query, "BAREPLOG").Tables["BAREPLOG"];
                return GetListBADataTriggerExecutionLog(dt.Rows);
            }
        }

        /// <summary>
        /// Maps each row through GetBADataTriggerExecutionInfo and keeps the result order.
        /// </summary>
        private List<BADataTriggerExecutionLogInfo> GetListBADataTriggerExecutionLog(DataRowCollection rows)
        {
            List<BADataTriggerExecutionLogInfo> listBADataTriggerExecutionLogInfo = new List<BADataTriggerExecutionLogInfo>();
            foreach (DataRow row in rows)
            {
                listBADataTriggerExecutionLogInfo.Add(GetBADataTriggerExecutionInfo(row));
            }

            return listBADataTriggerExecutionLogInfo;
        }

        private BADataTriggerExecutionLogInfo GetBADataTriggerExecutionInfo(DataRow row)
        {
            // The three guid columns must hold parseable guids, and the date must not be NULL. The
            // surrogate key and event type fall back to 0.
            BADataTriggerExecutionLogInfo baDataTriggerExecutionLogInfo = new BADataTriggerExecutionLogInfo
            {
                EntitySurrogateKey = row["entitySurrogateKey"] is DBNull ? 0 : Convert.ToInt32(row["entitySurrogateKey"]),
                EventType = row["eventType"] is DBNull ? 0 : Convert.ToInt32(row["eventType"]),
                ExecutionDate = Convert.ToDateTime(row["executionDate"]),
                ExecutionMessage = Convert.ToString(row["executionMessage"]),
                GuidAction = new Guid(Convert.ToString(row["guidAction"])),
                GuidDataTrigger = new Guid(Convert.ToString(row["guidDataTrigger"])),
                GuidEntity = new Guid(Convert.ToString(row["guidEntity"]))
            };
            return baDataTriggerExecutionLogInfo;
        }

        #endregion

        #region BADataTriggerJobRunningInfo

        /// <summary>
        /// Get List of BADataTriggerJobRunningInfo
        /// </summary>
        /// <returns>List of BADataTriggerJobRunningInfo</returns>
        public List<BADataTriggerJobRunningInfo> GetBADataTriggerJobRunningQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Rows are ordered by the end of the run, latest first.
                string query = "SELECT runningState, startRunTime, endRunTime, retryingCount  FROM BADATATRIGGERJOBRUNNING ORDER BY endRunTime DESC";
                DataTable dt = dataProvider.RunQuery(query, "BAREPLOG").Tables["BAREPLOG"];
                return GetListBADataTriggerJobRunningLog(dt.Rows);
            }
        }

        /// <summary>
        /// Maps each row through GetBADataTriggerJobRunningInfo and keeps the query order.
        /// </summary>
        private List<BADataTriggerJobRunningInfo> GetListBADataTriggerJobRunningLog(DataRowCollection rows)
        {
            List<BADataTriggerJobRunningInfo> listBADataTriggerJobRunningInfo = new List<BADataTriggerJobRunningInfo>();
            foreach (DataRow row in rows)
            {
                listBADataTriggerJobRunningInfo.Add(GetBADataTriggerJobRunningInfo(row));
            }

            return listBADataTriggerJobRunningInfo;
        }

        private BADataTriggerJobRunningInfo GetBADataTriggerJobRunningInfo(DataRow row)
        {
            // Start and end times have no NULL check and must hold values. The retry count and the
            // running state fall back to 0.
            BADataTriggerJobRunningInfo baDataTriggerJobRunningInfo = new BADataTriggerJobRunningInfo
            {
                StartRunTime = Convert.ToDateTime(row["startRunTime"]),
                RetryingCount = row["retryingCount"] is DBNull ? 0 : Convert.ToInt32(row["retryingCount"]),
                RunningState = row["runningState"] is DBNull ? 0 : Convert.ToInt32(row["runningState"]),
                EndRunTime = Convert.ToDateTime(row["endRunTime"])
            };
            return baDataTriggerJobRunningInfo;
        }

        #endregion

        #region AlarmJobRecipientLogInfo

        /// <summary>
        /// Get List of AlarmJobRecipientLogInfo
        /// </summary>
        /// <returns>List of GetAlarmJobRecipientLogQueryResult</returns>
        public List<AlarmJobRecipientLogInfo> GetAlarmJobRecipientLogQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // There is no ORDER BY, and as above the DataSet table name only serves to find
                // the result table.
                string query = " SELECT idAlarmJobLog, idAlarmJobRecipientLog, idUser FROM ALARMJOBRECIPIENTLOG ";
                DataTable dt = dataProvider.RunQuery(query, "BAREPLOG").Tables["BAREPLOG"];
                return GetListAlarmJobRecipientLog(dt.Rows);
            }
        }

        /// <summary>
        /// Maps each recipient row through GetListAlarmJobRecipientInfo.
        /// </summary>
        private List<AlarmJobRecipientLogInfo> GetListAlarmJobRecipientLog(DataRowCollection rows)
        {
            List<AlarmJobRecipientLogInfo> listGetAlarmJobRecipientLogQueryResult = new List<AlarmJobRecipientLogInfo>();
            foreach (DataRow row in rows)
            {
                listGetAlarmJobRecipientLogQueryResult.Add(GetListAlarmJobRecipientInfo(row));
            }

            return listGetAlarmJobRecipientLogQueryResult;
        }

        private AlarmJobRecipientLogInfo GetListAlarmJobRecipientInfo(DataRow row)
        {
            // The idAlarmJobLog column is copied into IdAlarm. A NULL in either mapped column
            // becomes 0.
            AlarmJobRecipientLogInfo baDataTriggerExecutionLogInfo = new AlarmJobRecipientLogInfo
            {
                IdAlarm = row["idAlarmJobLog"] is DBNull ? 0 : Convert.ToInt32(row["idAlarmJobLog"]),
                IdUser = row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"])
            };
            return baDataTriggerExecutionLogInfo;
        }
        #endregion

        /// <summary>
        /// Get List of CustomJobLogInfo
        /// </summary>
        /// <returns>List of CustomJobLogInfo</returns>
        public List<CustomJobLogInfo> GetCustomJobsLog()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Returns one row per custom job, holding the date of its latest execution. The
                // column is aliased guid, which is the name the mapper reads.
                string query = "SELECT jbl.guidJob AS guid, MAX(jbl.jobExecutionDate) AS jobExecutionDate FROM CUSTOMJOBLOG jbl GROUP BY jbl.guidJob";
                DataTable dt = dataProvider.RunQuery(query, "BAREPLOG").Tables["BAREPLOG"];
                return GetListCustomJobLog(dt.Rows);
            }
        }

        /// <summary>
        /// Maps each grouped row through GetListCustomJobInfo.
        /// </summary>
        private List<CustomJobLogInfo> GetListCustomJobLog(DataRowCollection rows)
        {
            List<CustomJobLogInfo> listCustomJobLog = new List<CustomJobLogInfo>();
            foreach (DataRow row in rows)
            {
                listCustomJobLog.Add(GetListCustomJobInfo(row));
            }

            return listCustomJobLog;
        }

        /// <summary>
        /// Only the guid and the latest date are set. Message and result keep their defaults
        /// because the grouped query does not return them.
        /// </summary>
        private CustomJobLogInfo GetListCustomJobInfo(DataRow row)
        {
            // Guid.Parse throws if the guid column is empty or not a valid guid.
            CustomJobLogInfo baDataTriggerExecutionLogInfo = new CustomJobLogInfo
            {
                GuidLog = Guid.Parse(row["guid"].ToString()),
                JobExecutionDate = Convert.ToDateTime(row["jobExecutionDate"])
            };
            return baDataTriggerExecutionLogInfo;
        }

        /// <summary>
        /// Deletes the custom data from the CUSTOMJOBLOG table for the given Guid
        /// </summary>
        /// <param name="id">accquired for internal logic</param>
        public void DeleteCustomJobLog(Guid id)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Removes every execution row for the given job guid.
                string sSQL = "DELETE FROM CUSTOMJOBLOG WHERE guidJob = @guidJob";

                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, id);
                dataProvider.RunQuery(sSQL.ToString());
            }
        }

        /// <summary>
        /// Deletes a Job of a defined id in a defined Job log table
        /// </summary>
        /// <param name="id">accquired for internal logic</param>
        /// <param name="m_sDBJobLogTableName">accquired for internal logic</param>
        public void DeleteJobLog(int id, string m_sDBJobLogTableName)
        {
            // The table name is placed directly into the SQL text, so it must look like a plain
            // identifier. "JOBLOG" and "_log1" pass. Null, "1LOG", "dbo.JOBLOG" and "JOBLOG;x" are
            // rejected with ArgumentException before any connection is made.
            if (m_sDBJobLogTableName == null || !Regex.IsMatch(m_sDBJobLogTableName, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Invalid job log table name.", nameof(m_sDBJobLogTableName));

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                string sSQL = "DELETE FROM {0}  WHERE idJob = @idJob";
                // The name is inserted only after it passed the identifier check above. The job id
                // still travels as a bound parameter.
                sSQL = string.Format(sSQL, m_sDBJobLogTableName);

                dataProvider.AddParameter("@idJob", EDataType.Int, 0, id);
                dataProvider.RunQuery(sSQL.ToString());
            }
        }
    }
}
