/*
 * Reads and updates the tables that track pending data-trigger and process-trigger jobs and their
 * run state. Each public database method opens its own provider from the stored configuration,
 * binds parameters and runs one statement, and wraps provider failures in a new ProviderException.
 * The two pending-job readers first delete stale run rows. They then select jobs still at status 0
 * whose run row is missing, waiting or retried within the retry limit, and convert each row,
 * creating a run row for jobs that had none. Callers then move jobs through run states, mark them
 * executed and purge finished or over-retried run rows, while log writes and deletes go to a
 * shared job log service.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Jobs;
using PrireNor.Log.Loggers.Jobs;
using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
using DataTriggerJobRunningClass = PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger.DataTriggerJobRunning;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger
{
    /// <summary>
    /// Registered as the default implementation with singleton lifetime, so one instance serves
    /// every caller; the only field is the configuration, and each call keeps its own provider.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class DataTriggerDataManager : IDataTriggerDataManager
    {
        /// <summary>
        /// Configuration handed to the database factory every time a provider is created.
        /// </summary>
        private readonly CConfiguration _configuration;
        /// <summary>
        /// Run states stored in BADATATRIGGERJOBRUNNING.runningState: 0 is waiting, 2 is finished
        /// and 3 is retried. The cleanup query uses 1 as a literal for rows still running.
        /// </summary>
        private const int WaitingStatus = 0;
        private const int EndRunningStatus = 2;
        private const int RetriedStatus = 3;
        /// <summary>
        /// Retry ceiling. The pending queries accept retryingCount up to and including 10, and
        /// DeleteDataTriggerJobRunning removes rows above 10, so a row at 11 is not selected again.
        /// </summary>
        private const int ExecutionMaxRetries = 10;
        /// <summary>
        /// Seconds a run row may stay in state 1 before the cleanup removes it; 3600 seconds is one
        /// hour.
        /// </summary>
        private const int RunningTimeOut = 3600;
        /// <summary>
        /// Pending jobs must be unexecuted (status 0), have a run row that is absent, waiting or
        /// retried, be within the retry limit and match the requested trigger type. SQL Server caps
        /// the batch at 10000 rows.
        /// </summary>
        private const string TriggerSelectSQLServer = "SELECT TOP 10000 bj.idJob, bj.guidEntity, bj.entitySurrogateKey, bj.guidDataTrigger, bj.eventType, bj.triggerType, bj.data, br.runningState, br.startRunTime, br.retryingCount FROM BADATATRIGGERJOB bj LEFT JOIN BADATATRIGGERJOBRUNNING br ON bj.idJob = br.IdJob WHERE bj.status = 0 AND (br.runningState IS NULL OR br.runningState IN (@runningStateWaiting, @runningStateRetried)) AND (br.retryingCount IS NULL OR br.retryingCount <= @executionMaxRetries) AND bj.triggerType = @triggerType";
        /// <summary>
        /// Same filter for other providers, with rownum &lt; 1000 capping the batch at 999 rows.
        /// </summary>
        private const string TriggerSelectOracle = "SELECT bj.idJob, bj.guidEntity, bj.entitySurrogateKey, bj.guidDataTrigger, bj.eventType, bj.triggerType, bj.data, br.runningState, br.startRunTime, br.retryingCount FROM BADATATRIGGERJOB bj LEFT JOIN BADATATRIGGERJOBRUNNING br ON bj.idJob = br.IdJob WHERE bj.status = 0 AND (br.runningState IS NULL OR br.runningState IN (@runningStateWaiting, @runningStateRetried)) AND (br.retryingCount IS NULL OR br.retryingCount <= @executionMaxRetries) AND bj.triggerType = @triggerType AND rownum < 1000";
        /// <summary>
        /// Elapsed seconds since a run started, written per dialect. The Oracle form turns a day
        /// difference into seconds: half an hour is 0.0208 days, and 0.0208 * 86400 gives about
        /// 1800.
        /// </summary>
        private const string DateDiffSQLServer = "(datediff(second, BADATATRIGGERJOBRUNNING.startRunTime, getdate()))";
        private const string DateDiffOracle = "(60*60*24*(SYSDATE - BADATATRIGGERJOBRUNNING.startRunTime))";

        public DataTriggerDataManager([Assisted] CConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Returns pending jobs of trigger type 1. The result is an empty list rather than null
        /// when nothing qualifies.
        /// </summary>
        public List<DataTriggerJobRunningClass> GetDataTriggersJobsPendingToRun()
        {
            List<DataTriggerJobRunningClass> dataTriggerJobsRunning = new List<DataTriggerJobRunningClass>();
            using (IDataProvider dataProvider = NewDataProvider())
            {
                try
                {
                    // Runs first, on its own connection. Deleting a timed-out run row makes the
                    // left join below yield a NULL runningState, so a job stuck for more than an
                    // hour is selected again and gets a fresh run row.
                    CleanDataTriggerRunningForNotExecutedTriggers(1);
                    dataProvider.AddParameter("@runningStateWaiting", EDataType.Int, 0, WaitingStatus);
                    dataProvider.AddParameter("@runningStateRetried", EDataType.Int, 0, RetriedStatus);
                    dataProvider.AddParameter("@executionMaxRetries", EDataType.Int, 0, ExecutionMaxRetries);
                    // Trigger type 1 selects data triggers; GetProcessTriggersJobsPendingToRun
                    // passes 2 instead.
                    dataProvider.AddParameter("@triggerType", EDataType.Int, 0, 1);

                    // The provider type picks the SQL dialect. Both queries name their result
                    // table DATARESULT, which is the table the conversion reads.
                    DataSet queryResult = dataProvider.ProviderType == EProviderType.SqlServer ? dataProvider.RunQuery(TriggerSelectSQLServer, "DATARESULT") : dataProvider.RunQuery(TriggerSelectOracle, "DATARESULT");

                    // With no rows, the empty list created above is returned unchanged.
                    if (queryResult.Tables["DATARESULT"].Rows.Count > 0)
                    {
                        dataTriggerJobsRunning = ConvertDataSetToDataTriggerJobRunningList(queryResult);
                    }
                }
                catch (ProviderException e)
                {
                    // Disposes the provider and throws a new exception that carries only the
                    // message; the original exception is not attached as an inner exception.
                    throw ProviderException(e.Message, dataProvider);
                }
            }

            return dataTriggerJobsRunning;
        }

        /// <summary>
        /// Same steps as GetDataTriggersJobsPendingToRun, but both the cleanup and the selection
        /// use trigger type 2.
        /// </summary>
        public List<DataTriggerJobRunningClass> GetProcessTriggersJobsPendingToRun()
        {
            List<DataTriggerJobRunningClass> dataTriggerJobsRunning = new List<DataTriggerJobRunningClass>();
            using (IDataProvider dataProvider = NewDataProvider())
            {
                try
                {
                    CleanDataTriggerRunningForNotExecutedTriggers(2);
                    dataProvider.AddParameter("@runningStateWaiting", EDataType.Int, 0, WaitingStatus);
                    dataProvider.AddParameter("@runningStateRetried", EDataType.Int, 0, RetriedStatus);
                    dataProvider.AddParameter("@executionMaxRetries", EDataType.Int, 0, ExecutionMaxRetries);
                    dataProvider.AddParameter("@triggerType", EDataType.Int, 0, 2);
                    DataSet queryResult = dataProvider.ProviderType == EProviderType.SqlServer ? dataProvider.RunQuery(TriggerSelectSQLServer, "DATARESULT") : dataProvider.RunQuery(TriggerSelectOracle, "DATARESULT");

                    if (queryResult.Tables["DATARESULT"].Rows.Count > 0)
                    {
                        dataTriggerJobsRunning = ConvertDataSetToDataTriggerJobRunningList(queryResult);
                    }
                }
                catch (ProviderException e)
                {
                    throw ProviderException(e.Message, dataProvider);
                }
            }

            return dataTriggerJobsRunning;
        }

        /// <summary>
        /// Updates one job's run row: its state, its retry count, and either endRunTime or
        /// startRunTime set to the local current time, depending on processEnds. If the job has no
        /// run row, the UPDATE matches nothing.
        /// </summary>
        public void UpdateDataTriggerRunningStatus(int idJob, int statusRunning, bool processEnds, int retryCounter)
        {
            using (IDataProvider dataProvider = NewDataProvider())
            {
                try
                {
                    dataProvider.AddParameter("@processRunTime", EDataType.DateTime, 0, DateTime.Now);
                    dataProvider.AddParameter("@status", EDataType.Int, 0, statusRunning);
                    dataProvider.AddParameter("@idJob", EDataType.BigInt, 0, idJob);
                    dataProvider.AddParameter("@retryingCount", EDataType.BigInt, 0, retryCounter);

                    // Only these two literals are ever spliced into the SQL, so the column name
                    // never comes from the caller.
                    string runningTimeField = processEnds ? "endRunTime" : "startRunTime";

                    string updateDataTriggerRunning = "UPDATE BADATATRIGGERJOBRUNNING SET runningState = @status, " + runningTimeField + "= @processRunTime, retryingCount = @retryingCount  WHERE idJob = @idJob";
                    dataProvider.RunQuery(updateDataTriggerRunning);
                }
                catch (ProviderException e)
                {
                    throw ProviderException(e.Message, dataProvider);
                }
            }
        }

        /// <summary>
        /// Batch form of UpdateDataTriggerRunningStatus that changes state and time for many jobs
        /// in one statement and leaves their retry counts as they are.
        /// </summary>
        public void UpdateDataTriggersRunningStatus(List<DataTriggerJobRunningClass> dataTriggerJobsRunning, int status, bool processEnds)
        {
            using (IDataProvider dataProvider = NewDataProvider())
            {
                try
                {
                    dataProvider.AddParameter("@processRunTime", EDataType.DateTime, 0, DateTime.Now);
                    dataProvider.AddParameter("@status", EDataType.Int, 0, status);

                    // Ids are integers, so their text forms a literal list; for example, jobs 5, 7
                    // and 9 become IN (5,7,9).
                    List<string> dataTriggerJobsRunningIdJobs = dataTriggerJobsRunning.Select(x => x.IdJob.ToString()).ToList();

                    string runningTimeField = processEnds ? "endRunTime" : "startRunTime";
                    var idJobs = string.Join(",", dataTriggerJobsRunningIdJobs);
                    string updateDataTriggerRunning = string.Format("UPDATE BADATATRIGGERJOBRUNNING SET runningState = @status, " + runningTimeField + "= @processRunTime WHERE idJob IN ({0})", idJobs);
                    dataProvider.RunQuery(updateDataTriggerRunning);
                }
                catch (ProviderException e)
                {
                    throw ProviderException(e.Message, dataProvider);
                }
            }
        }

        /// <summary>
        /// Sets the job's status column. The pending queries select only status 0, so once the
        /// status changes the job is no longer picked up.
        /// </summary>
        public void UpdateDataTriggerStatusToExecuted(int idJob, bool statusExecuted)
        {
            using (IDataProvider dataProvider = NewDataProvider())
            {
                try
                {
                    dataProvider.AddParameter("@statusExecuted", EDataType.Boolean, 0, statusExecuted);
                    dataProvider.AddParameter("@idJob", EDataType.BigInt, 0, idJob);

                    const string updateDataTriggerQuery = "UPDATE BADATATRIGGERJOB SET status = @statusExecuted WHERE idJob = @idJob";
                    dataProvider.RunQuery(updateDataTriggerQuery);
                }
                catch (ProviderException e)
                {
                    throw ProviderException(e.Message, dataProvider);
                }
            }
        }

        /// <summary>
        /// Delegates to the lazily resolved global JobLogService; no provider is opened here.
        /// </summary>
        public void InsertDataTriggerActionLog(DataTriggerActionLog dataTriggerActionLog)
        {
            ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.InsertDataTriggerActionLog(dataTriggerActionLog);
        }

        /// <summary>
        /// Purges run rows that finished (state 2) or went over the retry ceiling, such as
        /// retryingCount 11. Rows at exactly 10 stay eligible.
        /// </summary>
        public void DeleteDataTriggerJobRunning()
        {
            using (IDataProvider dataProvider = NewDataProvider())
            {
                try
                {
                    dataProvider.AddParameter("@runningState", EDataType.Int, 0, EndRunningStatus);
                    dataProvider.AddParameter("@retryingCount", EDataType.Int, 0, ExecutionMaxRetries);
                    dataProvider.RunQuery("DELETE FROM BADATATRIGGERJOBRUNNING WHERE (runningState = @runningState OR retryingCount > @retryingCount)");
                }
                catch (ProviderException e)
                {
                    throw ProviderException(e.Message, dataProvider);
                }
            }
        }

        /// <summary>
        /// Also delegated to the shared JobLogService.
        /// </summary>
        public void DeleteDataTriggerExecutionLog()
        {
            ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.DeleteDataTriggerExecutionLog();
        }

        /// <summary>
        /// Each call creates a new provider, so every statement runs on its own connection, and
        /// callers dispose it through using.
        /// </summary>
        private IDataProvider NewDataProvider()
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration);
        }

        /// <summary>
        /// Disposes the provider before the exception leaves the using block. It returns the
        /// exception instead of throwing it, so call sites can write throw ProviderException(...).
        /// </summary>
        private ProviderException ProviderException(string exceptionMessage, IDataProvider dataProvider)
        {
            dataProvider?.Dispose();
            return new ProviderException(exceptionMessage);
        }

        private List<DataTriggerJobRunningClass> ConvertDataSetToDataTriggerJobRunningList(System.Data.DataSet queryResult)
        {
            // When this setting equals "1", only worker node 1 creates run rows for newly seen
            // jobs.
            var disableAsynchCaseClosing = Prirenor.Settings.CSettingsFactory.Settings["DisableAsynchCaseClosing"] == "1";
            var idWorkerNode = -1;
            //Validate idWorkerNode
            if (idWorkerNode < 0)
            {
                // The node id comes from the SchedulerClusterID app setting, otherwise from the
                // third command-line element (element 0 is the program path), otherwise it
                // defaults to 1. For example, arguments [app, x, 3] with no setting give node 3.
                var parameters = Environment.GetCommandLineArgs();
                if (!int.TryParse(ConfigurationManager.AppSettings["SchedulerClusterID"], out idWorkerNode))
                {
                    if (parameters.Length <= 2 || !int.TryParse(parameters[2], out idWorkerNode))
                    {
                        idWorkerNode = 1;
                    }
                }
            }

            List<DataTriggerJobRunningClass> dataResult = new List<DataTriggerJobRunningClass>();
            foreach (DataRow dataRow in queryResult.Tables["DATARESULT"].Rows)
            {
                // A row with a start time already has a run row from an earlier pass, so it is
                // returned as it is.
                if (dataRow["idJob"] != DBNull.Value && dataRow["startRunTime"] != DBNull.Value)
                {
                    AddDataTriggerToResponseList(dataRow, dataResult);
                }
                else
                {
                    // A job without a run row gets a waiting one, unless asynchronous case closing
                    // is disabled and this node is not 1. The job is returned either way, with its
                    // start time defaulting to now.
                    if (idWorkerNode == 1 || !disableAsynchCaseClosing)
                    {
                        InsertDataTriggerRunning(int.Parse(dataRow["idJob"].ToString()));
                    }
                    AddDataTriggerToResponseList(dataRow, dataResult);
                }
            }
            return dataResult;
        }

        /// <summary>
        /// Maps one result row. Nullable run columns default to RunningState 0, StartRunTime now
        /// and RetryingCount 0, so a job without a run row looks freshly waiting. Parsed columns
        /// throw FormatException when their text is not a valid number or GUID.
        /// </summary>
        private void AddDataTriggerToResponseList(DataRow dataRow, List<DataTriggerJobRunningClass> dataResult)
        {
            DataTriggerJobRunningClass dataTriggerJobRunning = new DataTriggerJobRunningClass
            {
                IdJob = int.Parse(dataRow["idJob"].ToString()),         //IdJob
                EntityGuid = Guid.Parse(dataRow["guidEntity"].ToString()),     //IdEntity
                EntitySurrogateKey = int.Parse(dataRow["entitySurrogateKey"].ToString()),
                DataTriggerGUID = dataRow["guidDataTrigger"] == DBNull.Value ? (Guid?)null : Guid.Parse(dataRow["guidDataTrigger"].ToString()),              //IdDataTrigger
                EventType = int.Parse(dataRow["eventType"].ToString()),    //EventType
                TriggerType = int.Parse(dataRow["triggerType"].ToString()),   //TriggerType
                RunningState = dataRow["runningState"] != DBNull.Value ? int.Parse(dataRow["runningState"].ToString()) : 0,        //RunningState,
                StartRunTime = dataRow["startRunTime"] != DBNull.Value ? (DateTime?)DateTime.Parse(dataRow["startRunTime"].ToString()) : DateTime.Now,  //StartRunTime
                RetryingCount = dataRow["retryingCount"] != DBNull.Value ? (int?)int.Parse(dataRow["retryingCount"].ToString()) : 0,
                Data = dataRow["data"] != DBNull.Value ? dataRow["data"].ToString() : null
            };

            dataResult.Add(dataTriggerJobRunning);
        }

        /// <summary>
        /// Creates a waiting run row with start time now and retry count 0. It is skipped when the
        /// job already has a row, so a job seen again does not get a second one.
        /// </summary>
        private void InsertDataTriggerRunning(int idJob)
        {
            using (IDataProvider dataProvider = NewDataProvider())
            {
                try
                {
                    dataProvider.AddParameter("@runningSate", EDataType.Int, 0, WaitingStatus);
                    dataProvider.AddParameter("@idJob", EDataType.BigInt, 0, idJob);
                    dataProvider.AddParameter("@startRunTime", EDataType.DateTime, 0, DateTime.Now);
                    dataProvider.AddParameter("@retryingCount", EDataType.BigInt, 0, 0);

                    StringBuilder query = new StringBuilder();
                    // IF NOT EXISTS is T-SQL syntax, so other providers get an INSERT ... SELECT from DUAL.
                    query.Append(dataProvider.ProviderType == EProviderType.SqlServer
                        ? "IF NOT EXISTS(SELECT * FROM BADATATRIGGERJOBRUNNING WHERE idJob = @idJob) INSERT INTO BADATATRIGGERJOBRUNNING (idJob, runningState, startRunTime, retryingCount) VALUES (@idJob, @runningSate, @startRunTime, @retryingCount)"
                        : "INSERT INTO BADATATRIGGERJOBRUNNING (idJob, runningState, startRunTime, retryingCount) SELECT v.idJob, v.runningState, v.startRunTime, v.retryingCount FROM (SELECT @idJob idJob, @runningSate runningState, @startRunTime startRunTime, @retryingCount retryingCount FROM DUAL) v WHERE NOT EXISTS(SELECT * FROM BADATATRIGGERJOBRUNNING r WHERE r.idJob = v.idJob)");

                    dataProvider.RunQuery(query.ToString());
                }
                catch (ProviderException e)
                {
                    throw ProviderException(e.Message, dataProvider);
                }
            }
        }

        /// <summary>
        /// Deletes run rows before each selection. One branch of the condition removes rows in
        /// state 1 whose job still has status 0, whose retry count is at most 10 and whose start is
        /// more than 3600 seconds ago; for example, a run started 3700 seconds ago is removed.
        /// </summary>
        private void CleanDataTriggerRunningForNotExecutedTriggers(int triggerType)
        {
            using (IDataProvider dataProvider = NewDataProvider())
            {
                try
                {
                    StringBuilder deleteQueryBuilder = new StringBuilder("DELETE FROM BADATATRIGGERJOBRUNNING WHERE idJob IN ( ");
                    deleteQueryBuilder.Append("SELECT BADATATRIGGERJOBRUNNING.idJob FROM BADATATRIGGERJOBRUNNING LEFT JOIN BADATATRIGGERJOB on BADATATRIGGERJOBRUNNING.idJob = BADATATRIGGERJOB.idJob ");
                    deleteQueryBuilder.Append("WHERE BADATATRIGGERJOB.triggerType = @triggerType AND BADATATRIGGERJOB.idJob IS NULL OR(BADATATRIGGERJOBRUNNING.runningState = @runningState AND BADATATRIGGERJOB.status = @triggerStatus ");
                    // The elapsed-seconds expression is spliced in as text, chosen by provider,
                    // because the two dialects compute date differences differently.
                    deleteQueryBuilder.AppendFormat("AND BADATATRIGGERJOBRUNNING.retryingCount <= @retryingCount  AND {0} > @runningTimeOut)) ", dataProvider.ProviderType == EProviderType.SqlServer ? DateDiffSQLServer : DateDiffOracle);

                    dataProvider.AddParameter("@triggerType", EDataType.Int, 0, triggerType);
                    dataProvider.AddParameter("@runningState", EDataType.Int, 0, 1);
                    dataProvider.AddParameter("@triggerStatus", EDataType.Int, 0, 0);
                    dataProvider.AddParameter("@retryingCount", EDataType.BigInt, 0, ExecutionMaxRetries);
                    dataProvider.AddParameter("@runningTimeOut", EDataType.BigInt, 0, RunningTimeOut);

                    dataProvider.RunQuery(deleteQueryBuilder.ToString());
                }
                catch (ProviderException e)
                {
                    throw ProviderException(e.Message, dataProvider);
                }
            }
        }

        /// <summary>
        /// Copies each item field by field, renaming IdEntity to EntityGuid and IdDataTrigger to
        /// DataTriggerGUID. An empty input gives an empty list, and order is kept.
        /// </summary>
        private List<DataTriggerJobRunningClass> DataTriggerJobRunningInfoToDataTriggerJobRunning(List<DataTriggerJobRunningInfo> list)
        {
            var result = new List<DataTriggerJobRunningClass>();
            foreach (var dataTriggerJobRunning in list)
            {
                result.Add(new DataTriggerJobRunningClass
                {
                    IdJob = dataTriggerJobRunning.IdJob,
                    EntityGuid = dataTriggerJobRunning.IdEntity,
                    EntitySurrogateKey = dataTriggerJobRunning.EntitySurrogateKey,
                    EventType = dataTriggerJobRunning.EventType,
                    TriggerType = dataTriggerJobRunning.TriggerType,
                    DataTriggerGUID = dataTriggerJobRunning.IdDataTrigger,
                    StartRunTime = dataTriggerJobRunning.StartRunTime,
                    RunningState = dataTriggerJobRunning.RunningState,
                    RetryingCount = dataTriggerJobRunning.RetryingCount,
                    Data = dataTriggerJobRunning.Data
                });
            }

            return result;
        }

        /// <summary>
        /// Reverse of DataTriggerJobRunningInfoToDataTriggerJobRunning, producing one info item per
        /// input item in the same order.
        /// </summary>
        private List<DataTriggerJobRunningInfo> DataTriggerJobRunningToDataTriggerJobRunningInfo(List<DataTriggerJobRunningClass> list)
        {
            var result = new List<DataTriggerJobRunningInfo>();
            foreach (var dataTriggerJobRunning in list)
            {
                result.Add(new DataTriggerJobRunningInfo
                {
                    IdJob = dataTriggerJobRunning.IdJob,
                    IdEntity = dataTriggerJobRunning.EntityGuid,
                    EntitySurrogateKey = dataTriggerJobRunning.EntitySurrogateKey,
                    EventType = dataTriggerJobRunning.EventType,
                    TriggerType = dataTriggerJobRunning.TriggerType,
                    IdDataTrigger = dataTriggerJobRunning.DataTriggerGUID,
                    StartRunTime = dataTriggerJobRunning.StartRunTime,
                    RunningState = dataTriggerJobRunning.RunningState,
                    RetryingCount = dataTriggerJobRunning.RetryingCount,
                    Data = dataTriggerJobRunning.Data
                });
            }

            return result;
        }
    }
}
