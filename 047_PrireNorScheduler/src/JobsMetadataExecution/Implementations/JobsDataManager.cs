using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using PrireNor.Log.Loggers.Jobs;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.CustomJob;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.JobLog;
using Prirenor.Metadata.Scheduler.Custom;
using Prirenor.Settings;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations
{
    using Job = Prirenor.Metadata.Scheduler.Custom.Job;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    /// <summary>
    /// Class responsible of managing the interaction with the data
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class JobsDataManager : IJobsDataManager
    {
        private readonly CConfiguration _configuration;
        private readonly IJobMapper _jobMapper;
        #region SQL Scripts

        /// <summary>
        /// Used to the time in seconds
        /// </summary>
        private const int RunningTimeOutSec = 36000; //10 horas
        /// <summary>
        /// Oracle querie for locking a table while doing job administration
        /// </summary>
        private const string OracleQueryTableLock = "SELECT IDSCHEDRUNNINGSTATE FROM SCHEDRUNNINGSTATE WHERE IDSCHEDRUNNINGSTATE = 1 FOR UPDATE";
        /// <summary>
        /// Sql querie for locking a table while doing job administration
        /// </summary>
        private const string SqlQueryTableLock = "SELECT sum(idSchedRunningState) from SCHEDRUNNINGSTATE with (TABLOCKX)";
        /// <summary>
        /// SQLServer Querie for selecting job
        /// </summary>
        private const string SqlQuerySelectTop = @"SELECT TOP (@nNumJobsToRetrive) bd.guidJob AS guid, bd.jobNextRunTime AS nextRunTime FROM CUSTOMJOBRUNNING bd WHERE bd.jobNextRunTime <= {0} AND runningState = 0 ORDER BY jobNextRunTime";
        /// <summary>
        /// Oracle Querie for selecting job
        /// </summary>
        private const string OracleQuerySelectTop = @"SELECT * FROM (SELECT bd.guidJob AS guid, bd.jobNextRunTime AS nextRunTime FROM CUSTOMJOBRUNNING bd WHERE bd.jobNextRunTime <= {0} AND bd.runningState = 0 ORDER BY bd.jobNextRunTime) WHERE rownum <= @nNumJobsToRetrive";
        /// <summary>
        /// SQLServer Querie for deleting jobs who already run or are too old
        /// </summary>
        private const string SqlQueryDelete = @"DELETE jr FROM CUSTOMJOBRUNNING jr WHERE jr.runningState = 2 OR (jr.runningState = 1  and  (datediff(second, jr.jobStartRunTime, GETDATE()) > @iRunningTimeoutSecs))";
        /// <summary>
        /// Oracle Querie for deleting jobs who already run or are too old
        /// </summary>
        private string OracleQueryDelete
        {
            get
            {
                // SYSDATE minus a date gives days, so 60*60*24 turns it into seconds; for example,
                // 0.5 days becomes 43200 seconds, which exceeds the timeout.
                var qry = $"DELETE CUSTOMJOBRUNNING jr WHERE jr.runningState = 2  or (jr.runningState = 1  and  (60*60*24*(SYSDATE - jr.jobStartRunTime)  > @iRunningTimeoutSecs) )";
                return qry;
            }
        }
        /// <summary>
        /// QueryScript for sql current date function
        /// </summary>
        private const string SqlCurrentDateFunction = "GETDATE()";
        /// <summary>
        /// QueryScript for Oracle current date function
        /// </summary>
        private const string OracleCurrentDateFunction = "SYSDATE";
        /// <summary>
        /// Remove jobs from the CUSTOMJOBRUNNING list given a list
        /// </summary>
        private const string SqlQueryDeleteWithJobList = "DELETE FROM CUSTOMJOBRUNNING WHERE guidJob IN({0})";
        #endregion

        public JobsDataManager([Assisted] CConfiguration configuration, IJobMapper jobMapper)
        {
            _configuration = configuration;
            _jobMapper = jobMapper;
        }

        /// <summary>
        /// Gets the list of jobs CustomJobRunning from metadata where outdated, they are new jobs and they don't exist in the datastore
        /// </summary>
        /// <returns>List of jobs on datastore ordered by date descending where status is waiting for running and
        /// that are outdated in comparision with the metadata</returns>
        public List<CustomJobRunning> GetCustomJobsDataForRunning()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                // Holds the current-date function name for the provider, not a full query.
                string sqlQuery = string.Empty;
                if (dataProvider.ProviderType == EProviderType.SqlServer)
                {
                    sqlQuery = SqlCurrentDateFunction;
                }
                else if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    sqlQuery = OracleCurrentDateFunction;
                }

                string query7 = string.Format("SELECT jbd.guidJob AS guid, jbd.jobNextRunTime AS nextRunTime " +
                                            "FROM CUSTOMJOBDATA jbd " +
                                            "LEFT JOIN CUSTOMJOBRUNNING jr ON jbd.guidJob = jr.guidJob " +
                                            "WHERE (jbd.jobNextRunTime <= {0} OR jbd.jobNextRunTime IS NULL) " +
                                            "AND jr.guidJob IS NULL", sqlQuery);

                var dataSet = dataProvider.RunQuery(query7, "GUIDRESULT");

                // The table name must match the one passed to RunQuery and the one read by the
                // converters.
                int rows = dataSet.Tables["GUIDRESULT"].Rows.Count;
                List<CustomJobRunning> customJobsData = new List<CustomJobRunning>();
                if (rows > 0)
                {
                    customJobsData.AddRange(ConvertDataSetToJobList(dataSet));
                }
                return customJobsData;
            }
        }

        /// <summary>
        /// Returns the list of jobs CustomJobRunning
        /// </summary>
        /// <returns></returns>
        public List<CustomJobRunning> GetCustomJobsData()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                StringBuilder sqlBuilder = new StringBuilder();

                sqlBuilder.Append("SELECT jbd.guidJob AS guid, jbd.jobNextRunTime AS nextRunTime ");
                sqlBuilder.Append("FROM CUSTOMJOBDATA jbd");

                var dataSet = dataProvider.RunQuery(sqlBuilder.ToString(), "GUIDRESULT");
                int rows = dataSet.Tables["GUIDRESULT"].Rows.Count;

                List<CustomJobRunning> customJobsData = new List<CustomJobRunning>();
                if (rows > 0)
                {
                    customJobsData.AddRange(ConvertDataSetToJobList(dataSet));
                }
                return customJobsData;
            }
        }

        /// <summary>
        /// Returns the custom job CUSTOMJOBDATA by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CustomJobRunning GetCustomJobsDataById(Guid id)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, id);

                StringBuilder sqlBuilder = new StringBuilder();
                sqlBuilder.Append("SELECT jbd.guidJob AS guid, jbd.jobNextRunTime AS nextRunTime ");
                sqlBuilder.Append("FROM CUSTOMJOBDATA jbd ");
                sqlBuilder.Append("WHERE jbd.guidJob = @guidJob");

                var dataSet = dataProvider.RunQuery(sqlBuilder.ToString(), "GUIDRESULT");
                int rows = dataSet.Tables["GUIDRESULT"].Rows.Count;

                CustomJobRunning data = null;
                if (rows > 0)
                {
                    // When several rows match, the last row with a non-null guid is returned.
                    data = ConvertDataSetToJob(dataSet);
                }
                return data;
            }
        }

        /// <summary>
        /// Gets CustomJobRunnings from datastore where state is waiting for runing
        /// </summary>
        /// <param name="numJobsToRetrieve">N.º Jobs to return</param>
        /// <returns>List of CustomJobRunning</returns>
        public List<CustomJobRunning> GetCustomJobsRunning(int numJobsToRetrieve)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                string query = string.Empty;
                if (dataProvider.ProviderType == EProviderType.SqlServer)
                {
                    query = string.Format(SqlQuerySelectTop, SqlCurrentDateFunction);
                }
                else if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    query = string.Format(OracleQuerySelectTop, OracleCurrentDateFunction);
                }
                dataProvider.AddParameter("@nNumJobsToRetrive", EDataType.Int, 0, numJobsToRetrieve);

                var dataSet = dataProvider.RunQuery(query, "GUIDRESULT");
                int rows = dataSet.Tables["GUIDRESULT"].Rows.Count;

                List<CustomJobRunning> customJobsData = new List<CustomJobRunning>();
                if (rows > 0)
                {
                    customJobsData.AddRange(ConvertDataSetToJobList(dataSet));
                }
                return customJobsData;
            }
        }

        /// <summary>
        /// Inserts into datastore the list of jobs to be processed
        /// </summary>
        /// <param name="jobsWithExecutionExpectation">Collection of jobs to be executed</param>
        public void InsertCustomJobsRunning(List<CustomJobRunning> jobsWithExecutionExpectation)
        {
            bool disabledCaseClosingAsynch = CSettingsFactory.Settings["DisableAsynchCaseClosing"] == "1";
            // Only scheduler 1 queues jobs when asynchronous case closing is disabled
            // ("DisableAsynchCaseClosing" = "1"); otherwise every scheduler instance may queue
            // them.
            if (GetSchedulerId() == 1 || !disabledCaseClosingAsynch)
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
                {
                    foreach (CustomJobRunning jobToInsert in jobsWithExecutionExpectation)
                    {
                        if (this.ValidateExistCustomJobRunning(jobToInsert.Id) <= 0)
                        {
                            dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, jobToInsert.Id);
                            // A DateTime.MinValue year means "no next run time" (see the row
                            // converters); SQL Server datetime cannot hold year 1, so
                            // SqlDateTime.MinValue (1753-01-01) is stored in its place.
                            dataProvider.AddParameter("@nextRunTime", EDataType.DateTime, 0,
                                jobToInsert.NextRunTime.Year != DateTime.MinValue.Year ? jobToInsert.NextRunTime : SqlDateTime.MinValue.Value);
                            StringBuilder sqlBuilder = new StringBuilder();
                            sqlBuilder.Append("INSERT INTO CUSTOMJOBRUNNING (guidJob, jobNextRunTime, runningState) VALUES (@guidJob, @nextRunTime, 0)");


                            dataProvider.RunQuery(sqlBuilder.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get scheduler id from current execution
        /// </summary>
        /// <returns></returns>
        private int GetSchedulerId()
        {
            System.Int32 schedId;

            string[] args = System.Environment.GetCommandLineArgs();
            // The SchedulerClusterID app setting wins; the third command-line argument is the
            // fallback, and 1 is the default when neither parses. For example, args {"sched.exe",
            // "x", "3"} with no setting gives 3.
            if (!Int32.TryParse(System.Configuration.ConfigurationManager.AppSettings["SchedulerClusterID"], out schedId))
            {
                // args[0] is the executable path, so the id must be at index 2 and needs at least
                // three arguments.
                if (args.Length <= 2 || Int32.TryParse(args[2], out schedId) == false)
                    schedId = 1;
            }

            return schedId;
        }

        /// <summary>
        /// Validates if the process with the specified guid is already in CUSTOMJOBRUNNING table
        /// </summary>
        /// <param name="guidJob">GUID of the process to search for</param>
        /// <returns>Count of items found</returns>
        private int ValidateExistCustomJobRunning(Guid guidJob)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                try
                {
                    dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, guidJob);
                    StringBuilder sqlBuilder = new StringBuilder();
                    if (dataProvider.ProviderType == EProviderType.SqlServer)
                    {
                        sqlBuilder.Append("SELECT idJobRunning FROM CUSTOMJOBRUNNING WITH (NOLOCK) WHERE guidJob = @guidJob");
                    }
                    else
                    {
                        sqlBuilder.Append("SELECT idJobRunning FROM CUSTOMJOBRUNNING WHERE guidJob = @guidJob");
                    }

                    var dataSet = dataProvider.RunQuery(sqlBuilder.ToString(), "DATARESULT");
                    return dataSet.Tables["DATARESULT"].Rows.Count;

                }
                catch (ProviderException ex)
                {
                    // Disposes the provider before rethrowing; the enclosing using then disposes
                    // it a second time.
                    throw ProviderException(ex.Message, dataProvider);
                }
            }
        }

        /// <summary>
        /// Releases the dataprovider and returns ProviderException
        /// </summary>
        /// <param name="exceptionMessage">Exception message body</param>
        /// <param name="dataProvider">Dataprovider to be disposed</param>
        /// <returns></returns>
        private ProviderException ProviderException(string exceptionMessage, IDataProvider dataProvider)
        {
            if (dataProvider != null)
            {
                dataProvider.Dispose();
            }
            return new ProviderException(exceptionMessage);

        }

        /// <summary>
        /// Gets from database the jobs log results
        /// </summary>
        /// <returns></returns>
        public List<CustomJobLogInfo> GetCustomJobsLog()
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.GetCustomJobsLog();
        }

        /// <summary>
        /// Updates the job dataset after the execution
        /// </summary>
        /// <param name="jobsWithExecutionExpectation">The list of jobsa</param>
        public void UpdateCustomJobsStatus(List<CustomJobRunning> jobsWithExecutionExpectation)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                // All jobs in the batch get the same start time. The timeout cleanup measures
                // elapsed time from this value, so it must be taken from the same clock as
                // GETDATE()/SYSDATE.
                dataProvider.AddParameter("@jobStartRunTime", EDataType.DateTime, 0, DateTime.Now);

                var formattedIdCollection = jobsWithExecutionExpectation
                    .Select(x => $"'{x.Id}'")
                    .ToList();

                // The ids are Guid values rendered between quotes, so the list holds only hex
                // digits and dashes. An empty input list yields "IN ()", which is invalid SQL and
                // makes the query fail.
                string formattedQuery = $"UPDATE CUSTOMJOBRUNNING SET runningState = 1, jobStartRunTime = @jobStartRunTime WHERE guidJob IN ({string.Join(",", formattedIdCollection)})";
                dataProvider.RunQuery(formattedQuery);
            }
        }

        /// <summary>
        /// Deletes from the database all jobs with status of finished. It also deletes those who have expired 
        /// </summary>
        public void DeleteCustomJobsExecutedOrWithTimeOut()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                string query = string.Empty;
                if (dataProvider.ProviderType == EProviderType.SqlServer)
                {
                    query = SqlQueryDelete;
                }
                else if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    query = OracleQueryDelete;
                }

                // The same parameter name serves both dialects because both delete queries
                // reference @iRunningTimeoutSecs.
                dataProvider.AddParameter("@iRunningTimeoutSecs", EDataType.Int, 0, RunningTimeOutSec);
                StringBuilder sqlBuilder = new StringBuilder();
                sqlBuilder.Append(query);

                dataProvider.RunQuery(sqlBuilder.ToString());
            }
        }

        /// <summary>
        /// Updates the information about the next execution of a job
        /// </summary>
        /// <param name="id">Job Guid</param>
        /// <param name="nextRunTime">Date of the next processing</param>
        /// <returns>Count of updated rows</returns>
        public int UpdateJobNextRunTime(Guid id, DateTime nextRunTime)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, id);
                dataProvider.AddParameter("@jobNextRunTime", EDataType.DateTime, 0, nextRunTime);

                return dataProvider.ExecuteQuery("UPDATE CUSTOMJOBDATA SET jobnextRunTime = @jobNextRunTime WHERE guidJob = @guidJob");
            }
        }

        /// <summary>
        /// Inserts a new job data definition
        /// </summary>
        /// <param name="id">Job Guid</param>
        /// <param name="nextRunTime">Date of the next processing</param>
        /// <returns></returns>
        public int InsertCustomJobData(Guid id, DateTime nextRunTime)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, id);
                // The insert is skipped if the job already exists, and the existing count is
                // returned in that case. This check and the insert are not atomic.
                int count = Convert.ToInt32(dataProvider.RunQueryScalar("SELECT COUNT(*) FROM CUSTOMJOBDATA WHERE guidJob = @guidJob"));

                if (count == 0)
                {
                    // The @guidJob parameter is added again here, and again before the second
                    // delete in DeleteCustomJobData, so each statement runs with its own @guidJob.
                    dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, id);
                    dataProvider.AddParameter("@jobNextRunTime", EDataType.DateTime, 0, nextRunTime);

                    count = dataProvider.ExecuteQuery("INSERT INTO CUSTOMJOBDATA (guidJob, jobNextRunTime) VALUES (@guidJob, @jobNextRunTime)");
                }
                return count;
            }
        }

        /// <summary>
        /// Deletes a job definition in tghe CUSTOMJOBRUNNING table
        /// </summary>
        /// <param name="id">Job Guid</param>
        public void DeleteCustomJobRunning(Guid id)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, id);
                dataProvider.RunQuery("DELETE FROM CUSTOMJOBRUNNING WHERE guidJob = @guidJob");
            }
        }

        /// <summary>
        /// Deletes a job definition in tghe CUSTOMJOBDATA table
        /// </summary>
        /// <param name="id">Job Guid</param>
        public void DeleteCustomJobData(Guid id)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, id);
                dataProvider.RunQuery("DELETE FROM CUSTOMJOBDATA WHERE guidJob = @guidJob");
                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, id);
                dataProvider.RunQuery("DELETE FROM CUSTOMJOBRUNNING WHERE guidJob = @guidJob");
                // Removes the job's log entries after both job tables have been cleared.
                ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.DeleteCustomJobLog(id);
            }
        }

        /// <summary>
        /// Locks the process table for control idempotence during execution.
        /// </summary>
        /// <returns></returns>
        public int GetProcessTabLock(IDataProvider dataProvider)
        {
            string query = string.Empty;
            if (dataProvider.ProviderType == EProviderType.SqlServer)
            {
                query = SqlQueryTableLock;
            }
            else if (dataProvider.ProviderType == EProviderType.Oracle)
            {
                query = OracleQueryTableLock;
            }
            // With a provider that is neither SQL Server nor Oracle the query stays empty.
            return Convert.ToInt32(dataProvider.RunQueryScalar(query));
        }

        /// <summary>
        /// Converts a datastore DataSet to a List of <see cref="CustomJobRunning"/>
        /// </summary>
        /// <param name="queryResult">DataSet</param>
        /// <returns>List of <see cref="CustomJobRunning"/></returns>
        private List<CustomJobRunning> ConvertDataSetToJobList(DataSet queryResult)
        {
            List<CustomJobRunning> jobsData = new List<CustomJobRunning>();

            foreach (DataRow row in queryResult.Tables["GUIDRESULT"].Rows)
            {
                if (row["guid"] != DBNull.Value)
                {
                    var job = new CustomJobRunning
                    {
                        Id = Guid.Parse(row["guid"].ToString()),
                        NextRunTime = row["nextRunTime"] != DBNull.Value ? Convert.ToDateTime(row["nextRunTime"]) : DateTime.MinValue
                    };
                    jobsData.Add(job);
                }
            }
            return jobsData;
        }

        /// <summary>
        /// Converts a datastore DataSet to a  <see cref="CustomJobRunning"/>
        /// </summary>
        /// <param name="queryResult">DataSet</param>
        /// <returns><see cref="CustomJobRunning"/></returns>
        private CustomJobRunning ConvertDataSetToJob(DataSet queryResult)
        {
            CustomJobRunning jobData = null;

            foreach (DataRow row in queryResult.Tables["GUIDRESULT"].Rows)
            {
                if (row["guid"] != DBNull.Value)
                {
                    jobData = new CustomJobRunning
                    {
                        Id = Guid.Parse(row["guid"].ToString()),
                        NextRunTime = row["nextRunTime"] != DBNull.Value ? Convert.ToDateTime(row["nextRunTime"]) : DateTime.MinValue
                    };
                }
            }
            return jobData;
        }

        /// <summary>
        /// Removes a job registry from datastore by given id list
        /// </summary>
        /// <param name="disabledJobs"></param>
        public void DeleteCustomJobRunningWithIdJobList(string disabledJobs)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                List<string> parameterNames = new List<string>();
                // Accepts a comma-separated list whose entries may be quoted, such as
                // "'a-guid','b-guid'". Entries that do not parse are skipped, and a null or empty
                // input deletes nothing.
                foreach (string item in (disabledJobs ?? string.Empty).Split(','))
                {
                    Guid jobId;
                    if (Guid.TryParse(item.Trim().Trim('\''), out jobId))
                    {
                        // The parameters are named @guidJob0, @guidJob1, and so on, so each id is
                        // bound and is never spliced into the SQL text.
                        string parameterName = "@guidJob" + parameterNames.Count;
                        dataProvider.AddParameter(parameterName, EDataType.Guid, 0, jobId);
                        parameterNames.Add(parameterName);
                    }
                }

                if (parameterNames.Count > 0)
                {
                    dataProvider.RunQuery(string.Format(SqlQueryDeleteWithJobList, string.Join(",", parameterNames)));
                }
            }
        }

        /// <summary>
        /// Tries to insert custom jobs into database just if they are not already there
        /// </summary>
        /// <param name="customJobsMetadata">Enumerable with custom jobs metadata</param>
        /// <param name="customJobsData">Enumerable with custom jobs in database</param>
        /// <returns>Returns true if there are jobs to be excecuted now</returns>

        public bool InsertIfNotExistsCustomJobData(List<Job> customJobsMetadata,
                                                    List<CustomJobRunning> customJobsData)
        {
            // This is a left anti-join: it keeps metadata jobs that have no matching data row, so
            // only jobs new to the datastore are returned. Value throws an exception if a metadata
            // job has a null Id.
            var jobsToDoNow = customJobsMetadata.GroupJoin(customJobsData,
                                                            metadata => metadata.Id,
                                                            data => data.Id,
                                                            (metadata, subsetWithDataMatch) => new { metadata, subsetWithDataMatch })
                                                                .SelectMany(a => a.subsetWithDataMatch.DefaultIfEmpty(), (a, leftJoinData) => new { a, leftJoinData })
                                                                .Where(a => a.leftJoinData is null)
                                                                .Select(a => new CustomJobRunning
                                                                {
                                                                Id = a.a.metadata.Id.Value,
                                                                Job = a.a.metadata,
                                                                })
                                                                .ToList();

                _jobMapper
                    .MapBusinessToExecutionObject(jobsToDoNow)
                    .ToList()
                    .ForEach(job => 
                    {
                        // The next run time is computed from now and then persisted, so each new
                        // job receives its first schedule in the datastore.
                        job.SetNextRunTime(DateTime.Now);
                        job.UpdateNextRunTime();
                    });

            return jobsToDoNow.Count > 0;
        }
    }
}
