#region Using Directives

using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection;
using Prirenor.Interfaces.Jobs;
using PrireNor.Log;
using PrireNor.Log.Loggers.Jobs;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.Custom;
using PrireNor.Scheduler.JobsMetadataExecution;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Commons;
using PrireNor.Defs;
using Job = Prirenor.Metadata.Scheduler.Custom.Job;

using System.IO;
using System.Configuration;
using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;
using IJob = Prirenor.UtilCommon.Scheduler.Interfaces.IJob;
using ServiceLocator = Prirenor.Injection.ServiceLocator;



#endregion

#region Ignore ReSharper warnings
// ReSharper disable InvertIf
// ReSharper disable JoinDeclarationAndInitializer
// ReSharper disable RedundantStringFormatCall
#endregion

namespace PrireNor.Scheduler.Job.DA
{
    #region CJobAdapterDA

    /// <summary>
    /// Abstract base class for JOB Data Access layer classes
    /// </summary>
    public abstract class CJobAdapterDA
    {
        /// <summary>
        /// Jobs Table name (for both job types)
        /// </summary>
        public const string JobTable = "JOBS";

        /// <summary>
        /// Jobs Schedule Table name (for both job types)
        /// </summary>
        public const string JobSchTable = "JOBSCH";

        /// <summary>
        /// Jobs Steps Table name (for both job types)
        /// </summary>
        public const string JobStepTable = "JOBSTEPS";

        /// <summary>
        /// Job-JobSchedule relationship name (for both job types)
        /// </summary>
        public const string JobSchRel = "FK_JOB_JOBSCH";

        /// <summary>
        /// job-jobStep relationship name (for both job types)
        /// </summary>
        public const string JobStepRel = "FK_JOB_JOBSTEP";

        /// <summary>
        /// Job table name
        /// </summary>
        protected string m_sDBJobTableName;

        /// <summary>
        /// Job Data table name
        /// </summary>
        protected string m_sDBJobDataTableName;

        /// <summary>
        /// Job Steps table name
        /// </summary>
        protected string m_sDBJobStepTableName;

        /// <summary>
        /// Job Schedule table name
        /// </summary>
        protected string m_sDBJobScheduleTableName;

        /// <summary>
        /// Job Log table name
        /// </summary>
        protected string m_sDBJobLogTableName;

        /// <summary>
        /// Name of SP that gets jobs for execution
        /// </summary>
        protected string m_sDBGetJobSPName;

        /// <summary>
        /// Name of Temp table used by getJobs for execution
        /// </summary>
        protected string m_sDBSPJobTempTableName;

        /// <summary>
        /// Cluster config number for the Scheduler
        /// </summary>
        private static readonly int _schedulerClusterSize;

        /// <summary>
        /// Cluster id that the current Scheduler instance should use
        /// </summary>
        private static readonly int _schedulerClusterId;

        /// <summary>
        /// Type of the job content
        /// </summary>
        protected JobContentType m_eContentType = JobContentType.Undefined;

        /// <summary>
        /// Number of jobs to retrieve
        /// </summary>
        protected int m_NumJobsToRetrieve = 10;

        /// <summary>
        /// Whether the job is an internal job
        /// </summary>
        protected bool m_bIsInternalJob = true;

        /// <summary>
        /// Whether the SP job temp table must be dropped
        /// </summary>
        protected bool _dropSPJobTempTable = true;

        /// <summary>
        /// Initializes the members.
        /// </summary>
        protected abstract void InitializeMembersInternal();

        /// <summary>
        /// Updates the prirenor job logging
        /// </summary>
        /// <param name="jobId">The job id.</param>
        /// <param name="dNextRunTime">The date next run time.</param>
        /// <param name="backgroundJobId">The Background Job ID</param>
        public abstract void UpdatePrirenorJobLog(object jobId, DateTime? dNextRunTime, string backgroundJobId);

        /// <summary>
        /// Gets the type of the job content, mean, relational or metadata
        /// </summary>
        public JobContentType ContentType { get { return m_eContentType; } }

        /// <summary>
        /// Gets or sets the num jobs to retrieve.
        /// </summary>
        /// <value>The num jobs to retrieve.</value>
        public int NumJobsToRetrieve
        {
            get { return m_NumJobsToRetrieve; }
            // Only GetJobsForRunningImproved reads this value; GetJobsForRunning takes its count
            // as an argument instead.
            set { m_NumJobsToRetrieve = value; }
        }

        #region Public

        /// <summary>
        /// Initializes the <see cref="CJobAdapterDA"/> class.
        /// </summary>
        static CJobAdapterDA()
        {
            // The cluster settings are read once per process. They are only honoured when the host
            // executable is named Prirenor.Scheduler.Services; any other host runs as a single
            // node with size 1 and id 1.
            string commandLine = Environment.GetCommandLineArgs().FirstOrDefault() ?? string.Empty;
            // GetFileNameWithoutExtension drops both the folder and the extension, so a path such
            // as bin\Prirenor.Scheduler.Services.exe becomes Prirenor.Scheduler.Services.
            string processName = Path.GetFileNameWithoutExtension(commandLine);
            // The comparison ignores case, so an executable named with different capitals still
            // counts as the service host.
            bool isOnPremiseService = string.Compare(processName, "Prirenor.Scheduler.Services", StringComparison.InvariantCultureIgnoreCase) == 0;
            // Element 0 of this array is the executable itself, so args[2] below is the second
            // argument given after it.
            string[] args = Environment.GetCommandLineArgs();
            if (isOnPremiseService)
            {
                // When SchedulerClusterSize is missing or not an integer, TryParse fails and the
                // size becomes 1. A configured 0 or negative value is kept as read here; only
                // FixInternalJobs passes it through ValidateSchClusterSize.
                if (!int.TryParse(ConfigurationManager.AppSettings["SchedulerClusterSize"], out _schedulerClusterSize))
                {
                    _schedulerClusterSize = 1;
                }
                //The 3rd command line arg is the cluster id
                if (!int.TryParse(ConfigurationManager.AppSettings["SchedulerClusterID"], out _schedulerClusterId)
                    && !(args.Length > 2 && int.TryParse(args[2], out _schedulerClusterId)))
                {
                    // This line is reached only when both the SchedulerClusterID setting and
                    // args[2] fail to parse. For example, with no setting, the arguments x 3 give
                    // id 3 through args[2]. A single argument x leaves args.Length at 2, so the id
                    // falls back to 1.
                    _schedulerClusterId = 1;
                }
            }
            else
            {
                //Cluster not used in DBScheduler
                _schedulerClusterSize = 1;
                _schedulerClusterId = 1;
            }
        }

        /// <summary>
        /// Clase constructor
        /// </summary>
        public CJobAdapterDA(bool bIsInternalJob)
        {
            // This is set before InitializeMembersInternal runs, so the override can already read
            // whether the adapter serves internal jobs.
            m_bIsInternalJob = bIsInternalJob;
            // Calling the abstract method from the base constructor runs the subclass override
            // before the subclass constructor body. The override therefore cannot rely on anything
            // that body assigns.
            InitializeMembersInternal();
        }

        /// <summary>
        /// Gets defined jobs for the scheduler
        /// </summary>
        /// <returns>DataSet</returns>
        internal DataSet GetJobsForRunning(DateTime dFromDate, int numJobsToRetrieve = 10)
        {
            // The jobs are fetched in rounds. The stored procedure picks up to numJobsToRetrieve
            // due job ids, and a SELECT loads those jobs. Two more SELECTs then load their
            // schedules and steps, and all three tables are joined in one DataSet by JobSchRel and
            // JobStepRel. Null, not an empty DataSet, means there is nothing to run.
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.GetJobsForRunning, dataProvider =>
            {
                dataProvider.AddParameter("dJobNextRunTime", EDataType.DateTime, 0, dFromDate);
                dataProvider.AddParameter("nNumJobsToRetrive", EDataType.Int, 0, numJobsToRetrieve);
                // The procedure always receives 3600 seconds, one hour, as its running timeout;
                // the caller cannot change it.
                dataProvider.AddParameter("iRunningTimeoutSecs", EDataType.Int, 0, 3600);

                // The procedure's first table is named JobList. Only column 0 of each of its rows
                // is read below, as a job id.
                var dsReturn = dataProvider.RunProc(m_sDBGetJobSPName, "JobList", "out_data");

                // With no due jobs, callers get null rather than an empty DataSet and must test
                // for it.
                if (dsReturn == null || dsReturn.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                // The capacity is a guess of ten characters per id; the builder grows as needed.
                var row = new StringBuilder(dsReturn.Tables[0].Rows.Count * 10);

                // Each id is followed by a comma, so ids 12, 15 and 20 give the text 12,15,20,
                // with a trailing comma.
                dsReturn.Tables[0].Rows.Cast<DataRow>().ForEach(r => row.Append(r[0] + ","));

                // Taking all but the last character drops the trailing comma. A single row whose
                // first column is empty or DBNull produces just a comma, the remainder is empty,
                // and null is returned.
                if (string.IsNullOrEmpty(row.ToString(0, row.Length - 1)))
                {
                    return null;
                }

                // Build a sql of the form (@idJob0,@idJob1,@idJob2,...,@idJobN)
                var sequence = new StringBuilder();

                // The same variable is reused by all three id loops below.
                int jobID;

                // Each id becomes its own parameter, @idJob0 to @idJobN-1, and the IN list names
                // them in row order. Three rows, for example, give (@idJob0, @idJob1, @idJob2).
                for (int j = 0; j < dsReturn.Tables[0].Rows.Count; j++)
                {
                    // The id goes through ToString and then Convert.ToInt32, so any numeric column
                    // type is accepted. A value beyond the int range throws OverflowException.
                    jobID = Convert.ToInt32(dsReturn.Tables[0].Rows[j][0].ToString());
                    dataProvider.AddParameter("@idJob" + j, EDataType.Int, 0, jobID);
                    sequence.Append("@idJob" + j);
                    if (j != dsReturn.Tables[0].Rows.Count - 1)
                    {
                        sequence.Append(", ");
                    }
                }

                // {0} is the FROM clause, and {1} to {3} are the creator, case and work item
                // columns. These are filled per content type so both kinds of job return the same
                // column names.
                string sSQL = "SELECT jb.idJob, jobName, jobDescription, jobType, jobCreationDate, " +
                                      " jobEnabled, {1}, jobNextRunTime, {2}, {3} " +
                                      " FROM {0} " +
                                      " WHERE jb.idJob IN (" + sequence + ") " +
                                      " ORDER BY jobNextRunTime, jb.idJob ";

                // Data jobs are inner-joined to the work item and case views. A job whose work
                // item or case is not in those views is left out, even though the procedure
                // returned its id.
                if (m_eContentType == JobContentType.Data)
                {
                    // {3} is the provider's no-lock hint, placed after each table alias.
                    string sFrom = string.Format("{0} jb {3} INNER JOIN {1} wi {3} ON jb.idWorkItem = wi.idWorkItem " +
                        "INNER JOIN {2} wfcase {3} ON jb.idCase = wfcase.idCase ",
                                    m_sDBJobTableName, "VWBA_WFE_WORKITEM", "VWBA_WFE_WFCASE", CDAUtil.DatabaseProperties.SelectWithNoLock);

                    sSQL = string.Format(sSQL, sFrom, "jb.idCreatorUser", "jb.idCase", "jb.idWorkItem");
                }
                else if (m_eContentType == JobContentType.Metadata)
                {
                    // The outer join keeps Metadata jobs that have no row in the job data table;
                    // their data columns come back null.
                    string sFrom = string.Format("{0} jb {2} LEFT OUTER JOIN {1} jbd {2} ON jb.idJob = jbd.idJob ",
                                    m_sDBJobTableName, m_sDBJobDataTableName, CDAUtil.DatabaseProperties.SelectWithNoLock);

                    // Literal nulls, aliased to the Data column names, keep the result shape
                    // identical for both content types.
                    sSQL = string.Format(sSQL, sFrom, "null idCreatorUser", "null idCase", "null idWorkItem");
                }
                else
                {
                    Trace.Assert(false);
                }

                // The result table is named JOBS (JobTable) so the relation code below can find it
                // by name.
                var ds = dataProvider.RunQuery(sSQL, JobTable);

                // This can be empty even when the procedure returned ids, because the joins above
                // can filter every job out.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                // The id list is rebuilt from the rows loaded above rather than from the
                // procedure's rows. Schedules and steps are therefore fetched only for jobs that
                // survived the joins.
                sequence = new StringBuilder();

                for (var j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    jobID = Convert.ToInt32(ds.Tables[0].Rows[j][0].ToString());
                    dataProvider.AddParameter("@idJob" + j, EDataType.Int, 0, jobID);
                    sequence.Append("@idJob" + j);
                    if (j != ds.Tables[0].Rows.Count - 1)
                    {
                        sequence.Append(", ");
                    }
                }

                // Schedules come back grouped by job and, within each job, in order of start date.
                sSQL = "SELECT idJobSchedule, idJob, " +
                            " schName, schRecurring, " +
                             " schOccurs, schStartDate, schEndDate, " +
                             " idSchType, SchTypeValue, " +
                             " schWeeklyMask, schMonthlyFrequency, idMonthlyWeekday, " +
                             " idJobSchFrequency, schFrequencyTime " +
                             " FROM {0} jsch {1} " +
                             " WHERE jsch.idJob IN (" + sequence + ")" +
                             " ORDER BY jsch.idJob, jsch.schStartDate";
                sSQL = string.Format(sSQL, m_sDBJobScheduleTableName, CDAUtil.DatabaseProperties.SelectWithNoLock);
                // Only the JOBSCH table is kept from the DataSet this query returns.
                var dtJobSchedule = dataProvider.RunQuery(sSQL, JobSchTable).Tables[JobSchTable];

                sequence = new StringBuilder();

                // The list is built a third time, from the same job rows, for the steps query.
                for (var j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    jobID = Convert.ToInt32(ds.Tables[0].Rows[j][0].ToString());
                    dataProvider.AddParameter("@idJob" + j, EDataType.Int, 0, jobID);
                    sequence.Append("@idJob" + j);
                    if (j != ds.Tables[0].Rows.Count - 1)
                    {
                        sequence.Append(", ");
                    }
                }

                // Steps come back grouped by job and, within each job, in jsOrder sequence.
                sSQL = "SELECT idJobStep, idJob, " +
                       " jsName, jsDescription,  " +
                       " jsCode, idRunAsUser, jsOrder, " +
                       " OnStepSuccess, OnStepFailure " +
                              " FROM {0} jstp {1} " +
                              " WHERE jstp.idJob IN (" + sequence + ") " +
                              " ORDER BY jstp.idJob, jstp.jsOrder";

                sSQL = string.Format(sSQL, m_sDBJobStepTableName, CDAUtil.DatabaseProperties.SelectWithNoLock);
                var dtJobStep = dataProvider.RunQuery(sSQL, JobStepTable).Tables[JobStepTable];

                // Copies are added because a DataTable can belong to only one DataSet, and the
                // originals still belong to the DataSets their queries returned.
                ds.Tables.Add(dtJobSchedule.Copy());
                ds.Tables.Add(dtJobStep.Copy());

                //Create data relations
                ds.Relations.Add(JobSchRel, ds.Tables[JobTable].Columns["idJob"], ds.Tables[JobSchTable].Columns["idJob"]);
                // Adding a relation also creates a foreign-key constraint, which throws if a child
                // row's idJob has no parent. Both child queries were filtered on exactly the
                // parent ids, so every child row has a parent.
                ds.Relations.Add(JobStepRel, ds.Tables[JobTable].Columns["idJob"], ds.Tables[JobStepTable].Columns["idJob"]);

                // The originals are disposed once they are copied; ds holds only the copies.
                dtJobSchedule.Dispose();
                dtJobStep.Dispose();

                // The result holds JOBS, JOBSCH and JOBSTEPS; callers move from a job row to its
                // schedules and steps through JobSchRel and JobStepRel.
                return ds;
            });
        }

        /// <summary>
        /// A single procedure call returns the jobs, their schedules and their steps. The cluster
        /// size and id are passed so the procedure can split jobs between scheduler nodes. Metadata
        /// adapters get null without touching the database.
        /// </summary>
        public DataSet GetJobsForRunningImproved(DateTime dFromDate)
        {
            if (m_eContentType == JobContentType.Metadata)
            {
                //This function only works for DB jobs, not custom jobs
                return null;
            }

            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.GetJobsForRunning, dataProvider =>
            {
                dataProvider.AddParameter("dJobNextRunTime", EDataType.DateTime, 0, dFromDate);
                // This variant takes its batch size from the NumJobsToRetrieve property, not from
                // an argument.
                dataProvider.AddParameter("nNumJobsToRetrive", EDataType.Int, 0, m_NumJobsToRetrieve);
                dataProvider.AddParameter("@iMaxSchedulers", EDataType.Int, 0, _schedulerClusterSize);
                dataProvider.AddParameter("@iSchedulerNumber", EDataType.Int, 0, _schedulerClusterId);

                // The procedure must return three tables in a fixed order: jobs, schedules, then
                // steps. They are used by index below.
                var dsReturn = dataProvider.RunProc(m_sDBGetJobSPName, JobTable, "out_data");

                if (dsReturn == null || dsReturn.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                var jobsTable = dsReturn.Tables[0];
                var jobSchedulesTable = dsReturn.Tables[1];
                var jobStepsTable = dsReturn.Tables[2];

                // The relations join on an idJob column in each table. Creating them fails if a
                // schedule or step row names a job that is not in the first table.
                dsReturn.Relations.Add(JobSchRel, jobsTable.Columns["idJob"], jobSchedulesTable.Columns["idJob"]);
                dsReturn.Relations.Add(JobStepRel, jobsTable.Columns["idJob"], jobStepsTable.Columns["idJob"]);

                return dsReturn;
            });
        }

        /// <summary>
        /// This works like GetJobsForRunningImproved but adds no parameters, so the procedure runs
        /// without a date, batch size or cluster slice. There is also no Metadata check before the
        /// call.
        /// </summary>
        internal DataSet GetAllJobsForRunning()
        {
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.GetJobsForRunning, dataProvider =>
            {
                var dsReturn = dataProvider.RunProc(m_sDBGetJobSPName, JobTable, "out_data");

                if (dsReturn == null || dsReturn.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                var jobsTable = dsReturn.Tables[0];
                var jobSchedulesTable = dsReturn.Tables[1];
                var jobStepsTable = dsReturn.Tables[2];

                dsReturn.Relations.Add(JobSchRel, jobsTable.Columns["idJob"], jobSchedulesTable.Columns["idJob"]);
                dsReturn.Relations.Add(JobStepRel, jobsTable.Columns["idJob"], jobStepsTable.Columns["idJob"]);

                return dsReturn;
            });
        }

        /// <summary>
        /// Gets job by Id
        /// </summary>
        /// <param name="Id">Id</param>
        public DataTable GetJob(int Id)
        {
            // The SELECT returns one job row by id. The result table is named JOB and is empty
            // when no job has that id.
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.GetJob, dataProvider =>
            {
                // {0} adds extra columns after jobNextRunTime, {1} is the FROM clause, and {2} is
                // the creator column.
                string sSQL = "SELECT jb.idJob, jobName, jobDescription, jobType, jobCreationDate, idCase, idWorkItem, " +
                                " jobEnabled, {2}, jobNextRunTime{0} " +
                                " FROM {1} " +
                                " WHERE jb.idJob = ? ";
                if (m_eContentType == JobContentType.Data)
                {
                    string sFrom = m_sDBJobTableName + " jb ";
                    // For Data jobs the query reads the job table alone, with no join and no lock
                    // hint.
                    sSQL = string.Format(sSQL, "", sFrom, "idCreatorUser");
                }
                else if (m_eContentType == JobContentType.Metadata)
                {
                    string sFrom = string.Format("{0} jb LEFT OUTER JOIN {1} jbd ON jb.idJob = jbd.idJob ",
                                    m_sDBJobTableName, m_sDBJobDataTableName);
                    // The leading comma in ", dplyJob " makes it an extra column after
                    // jobNextRunTime; creator is a literal null for Metadata jobs.
                    sSQL = string.Format(sSQL, ", dplyJob ", sFrom, "null idCreatorUser");
                }
                else
                {
                    Trace.Assert(false);
                }

                dataProvider.AddParameter("@idJob", EDataType.Int, 0, Id);

                return dataProvider.RunQuery(sSQL, "JOB").Tables["JOB"];
            });
        }

        /// <summary>
        /// Gets job id by name
        /// </summary>
        /// <param name="sJobName">Job name</param>
        public int GetJobIdByName(string sJobName)
        {
            object oJobId = null;
            int iJobId = 0;
            // The lambda assigns the captured variables. The result is 0 when the scalar is null
            // or DBNull, that is, when no idJob was found by that name.
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.GetJobIdByName, dataProvider =>
            {
                string sSQL = "SELECT idJob " +
                                       " FROM {0} " +
                                       " WHERE jobName = ? ";

                sSQL = string.Format(sSQL, m_sDBJobTableName);
                dataProvider.AddParameter("@JobName", EDataType.Text, 26, sJobName);
                oJobId = dataProvider.RunQueryScalar(sSQL);
                if (oJobId != null && oJobId != DBNull.Value)
                    iJobId = Convert.ToInt32(oJobId);
                    
                return iJobId;
            });
        }

        /// <summary>
        /// Gets job stepsId by job Id
        /// </summary>
        /// <param name="Id">Job Id</param>
        public DataTable GetJobStepsIDs(int Id)
        {
            // Only the step ids are returned, in jsOrder sequence; the table is named JOBSTEPS.
            return SchedulerDataExtensions.ExecuteQueryAndProcessException<DataTable>(BaseApplicationException.ENumberError.GetJobStepIDs, delegate (IDataProvider dataProvider)
            {
                string sSQL = "SELECT idJobStep " +
                                   " FROM {0} " +
                                   " WHERE idJob = ? " +
                                   " ORDER BY jsOrder ";
                sSQL = string.Format(sSQL, m_sDBJobStepTableName);

                dataProvider.AddParameter("@idJob", EDataType.Int, 0, Id);

                return dataProvider.RunQuery(sSQL, JobStepTable).Tables[JobStepTable];
            });
        }

        /// <summary>
        /// Gets jobschedule id by job Id
        /// </summary>
        /// <param name="Id">job Id</param>
        public DataTable GetJobScheduleIDs(int Id)
        {
            // Only the schedule ids are returned, in start-date order. The table is named
            // JOBSCHEDULES, not JobSchTable.
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.GetJobScheduleIDs, dataProvider =>
            {
                string sSQL = "SELECT idJobSchedule " +
                            " FROM {0} " +
                            " WHERE idJob = ? " +
                            " ORDER BY schStartDate ";
                sSQL = string.Format(sSQL, m_sDBJobScheduleTableName);

                dataProvider.AddParameter("@idJob", EDataType.Int, 0, Id);

                return dataProvider.RunQuery(sSQL, "JOBSCHEDULES").Tables["JOBSCHEDULES"];
            });
        }

        /// <summary>
        /// Adds a job to PrireNor
        /// </summary>
        /// <param name="jobParameters">job data</param>
        /// <returns>New Job ID</returns>
        public int AddJob(JobParameters jobParameters)
        {
            // The insert runs through ExecuteQuery rather than the variant that takes an error
            // number. For Metadata jobs a second insert follows, into the job data table.
            return SchedulerDataExtensions.ExecuteQuery(delegate (IDataProvider dataProvider)
            {
                #region Insert job
                //Format Standard Insert Sql Script
                string sSQL = "INSERT INTO {0} ( jobName, jobDescription, jobType, jobCreationDate,    jobEnabled " +
                              "{1} {2} {3} {4} {5} ) " +
                              "VALUES  ( ?, ?, ?, ?, ? {6} {7} {8} {9} {10})";

                switch (m_eContentType)
                {
                    case JobContentType.Data:
                        // For example, a Data job with a next run time but no background id gets
                        // the five base columns plus idCreatorUser, idCase, idWorkItem and
                        // jobNextRunTime, with nine markers in all.
                        sSQL = string.Format(sSQL, m_sDBJobTableName,
                                                ", idCreatorUser", ", idCase", ", idWorkItem",
                                                jobParameters.NextRunTime.IsNone ? string.Empty : ", jobNextRunTime",
                                                jobParameters.BackgroundJobId == null ? string.Empty : ", backgroundJobId",
                                                ", ?", ", ?", ", ?",
                                                jobParameters.NextRunTime.IsNone ? string.Empty : ", ?",
                                                jobParameters.BackgroundJobId == null ? string.Empty : ", ?");
                        break;
                    case JobContentType.Metadata:
                        // For Metadata jobs, only jobNextRunTime can be added to the five base
                        // columns; no creator, case, work item or background id column is written.
                        sSQL = string.Format(sSQL, m_sDBJobTableName,
                                                string.Empty, string.Empty, string.Empty,
                                                jobParameters.NextRunTime.IsNone ? string.Empty : ", jobNextRunTime",
                                                string.Empty,
                                                string.Empty, string.Empty, string.Empty,
                                                jobParameters.NextRunTime.IsNone ? string.Empty : ", ?",
                                                string.Empty);
                        break;
                    case JobContentType.Undefined:
                        Trace.Assert(false);
                        break;
                    default:
                        // Any value outside the three named content types throws.
                        throw new ArgumentOutOfRangeException();
                }

                // These five calls follow the base column order: name, description, type, creation
                // date, then enabled.
                dataProvider.AddParameter("@JobName", EDataType.Text, 50, jobParameters.Name);
                dataProvider.AddParameter("@JobDescription", EDataType.Text, 100, jobParameters.Description);
                dataProvider.AddParameter("@JobType", EDataType.TinyInt, 0, jobParameters.JobType);

                dataProvider.AddParameter("@JobCreationDate", EDataType.DateTime, 0, jobParameters.CreationDate);
                // The enabled flag is stored as TinyInt, 1 for true and 0 for false.
                dataProvider.AddParameter("@JobEnabled", EDataType.TinyInt, 0, jobParameters.JobEnabled ? 1 : 0);

                if (m_eContentType == JobContentType.Data)
                {
                    // The boolean argument is true when the option is None or holds -1, so -1
                    // counts the same as absent. IfNone(-1) then supplies -1 as the value.
                    dataProvider.AddParameter("@idCreatorUser", EDataType.Int, 0,
                        jobParameters.IdCreatorUser.IsNone || jobParameters.IdCreatorUser == -1, jobParameters.IdCreatorUser.IfNone(-1));
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0,
                        jobParameters.CaseId.IsNone || jobParameters.CaseId == -1, jobParameters.CaseId.IfNone(-1));
                    dataProvider.AddParameter("@idWorkItem", EDataType.BigInt, 0,
                        jobParameters.IdWorkitem.IsNone || jobParameters.IdWorkitem == -1L, jobParameters.IdWorkitem.IfNone(-1L));
                }
                if (jobParameters.NextRunTime.IsSome)
                {
                    // The DateTime.Now fallback is never used, because IsSome was checked just
                    // above.
                    dataProvider.AddParameter("@jobNextRunTime", EDataType.DateTime, 0, jobParameters.NextRunTime.IfNone(DateTime.Now));
                }
                if (jobParameters.BackgroundJobId != null)
                {
                    dataProvider.AddParameter("@backgroundJobId", EDataType.Text, 100, jobParameters.BackgroundJobId);
                }

                // The identity column is idJob only when the table name is exactly JOB, compared
                // with case; any other name uses idCustomJob.
                var idFieldName = m_sDBJobTableName == "JOB" ? "idJob" : "idCustomJob";
                var jobTableId = new AppTableIdentity(m_sDBJobTableName, idFieldName);
                var idJob = dataProvider.RunInsertIdentity(sSQL, jobTableId);

                // A result of zero or less is treated as unknown and throws. The job row may still
                // have been inserted by then.
                if (idJob <= 0) // no identity
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.AddJobData,
                            CResources.GetResourceString("CJobDA_NoIdentity", "CJobDA - Row Inserted, but identity value is unknown."));
                }
                #endregion

                #region Insert job data
                // A Metadata job needs a matching row in the job data table, keyed by the id just
                // returned.
                if (m_eContentType == JobContentType.Metadata)
                {

                    sSQL = "INSERT INTO {0} ( idJob ) VALUES ( ? )";
                    sSQL = string.Format(sSQL, m_sDBJobDataTableName);
                    dataProvider.AddParameter("@idJob", EDataType.Int, 0, idJob);
                    // The result is the affected-row count; 0 means the data row was not written,
                    // and that throws.
                    int nResult = dataProvider.ExecuteQuery(sSQL);
                    if (nResult <= 0)
                    {
                        throw new CSchedulerException(BaseApplicationException.ENumberError.AddJobDataNoData,
                        CResources.GetResourceString("CJobDA_NoDataInserted", "CJobDA - Job Row Inserted, but data did not."));
                    }
                }
                #endregion

                // The caller receives the identity of the job row, not the data row.
                return idJob;
            });
        }

        /// <summary>
        /// Updates Job and JobSchedule tables based on values in new Job object
        /// </summary>
        /// <param name="cJobAdapter">CJobAdapter Object</param>
        /// <returns>Bool</returns>
        public bool UpdateJobData(CJobAdapter cJobAdapter)
        {
            // Data jobs rewrite the job row and then the schedule start dates. Metadata jobs are
            // mapped, saved through the metadata manager and their data row is upserted. The
            // result is always true; failures surface as exceptions.
            if (m_eContentType == JobContentType.Data)
            {
                UpdateJobDataType(cJobAdapter);
            }
            else if (m_eContentType == JobContentType.Metadata)
            {
                UpdateJobMetadataType(cJobAdapter);
            }
            else
            {
                Trace.Assert(false);
            }
            return true;
        }

        /// <summary>
        /// Updates the Job and JobSchedule tables based on the values in the Job object
        /// </summary>
        /// <param name="cJobAdapter">CJobAdapter Object</param>
        /// <returns>Bool</returns>
        public bool UpdateJobData_OnlyScheduleData_SchedulerRunning(CJobAdapter cJobAdapter)
        {

            // For Data jobs, only the recurring schedule start dates and the working-table row are
            // touched, and the job row is left as it is. Metadata jobs take the same full path as
            // UpdateJobData.
            if (m_eContentType == JobContentType.Data)
            {
                Update_ScheduleData_ScheduleRunning(cJobAdapter);
            }
            else if (m_eContentType == JobContentType.Metadata)
            {
                UpdateJobMetadataType(cJobAdapter);
            }
            else
            {
                Trace.Assert(false);
            }
            return true;
        }

        /// <summary>
        /// Updates the job step with the code of the bot job.
        /// </summary>
        /// <param name="idJob">The id job.</param>
        /// <param name="jsCode">The js code.</param>
        /// <returns></returns>
        public bool UpdateBotJobData(int idJob, string jsCode)
        {
            // The new code is written to every step row of the job, in the table literally named
            // JOBSTEP whatever m_sDBJobStepTableName holds. The code is sized at 4000.
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.MarkJobAsDeleted, dataPr =>
            {
                var updateQuery = string.Format("UPDATE {0} SET jsCode = ? WHERE idJob = ? ", "JOBSTEP");
                dataPr.AddParameter("@jsCode", EDataType.Text, 4000, jsCode);
                dataPr.AddParameter("@idJob", EDataType.Int, 0, idJob);
                dataPr.RunQuery(updateQuery);
                return true;
            });
        }

        /// <summary>
        /// Deletes job
        /// </summary>
        /// <param name="idJob">Job id</param>
        /// <returns>Bool</returns>
        public bool DeleteJob(int idJob)
        {
            // Rows are removed in this order: the job log, the Metadata data row, the
            // working-table row, and finally the job row. The job row goes last, after every row
            // that refers to it by idJob.
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.DeleteJob, dataProvider =>
            {
                //Delete log
                var service = ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service;
                // The log service is told which log table to clear, since internal and other
                // adapters can use different ones.
                service.DeleteJobLog(idJob, this.m_sDBJobLogTableName);

                var deleteSql = "";

                if (m_eContentType == JobContentType.Metadata)
                {
                    //Delete job data
                    deleteSql = "DELETE FROM {0} WITH (ROWLOCK, READPAST) WHERE idJob = ? ";
                    deleteSql = string.Format(deleteSql, m_sDBJobDataTableName);

                    dataProvider.AddParameter("@idJob", EDataType.Int, 0, idJob);
                    dataProvider.RunQuery(deleteSql);
                }

                // Oracle gets no hint. Other providers get ROWLOCK, READPAST, so a row locked by
                // another session is skipped rather than waited for, and it is not deleted.
                var lockHint = (dataProvider.ProviderType == EProviderType.Oracle ? string.Empty : "WITH(ROWLOCK, READPAST)");

                //Delete job from temp table
                deleteSql = "DELETE FROM " + this.m_sDBSPJobTempTableName + " " + lockHint + "  WHERE idJob = ? ";
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, idJob);
                dataProvider.RunQuery(deleteSql);

                //Delete Job
                deleteSql = "DELETE FROM " + this.m_sDBJobTableName + " " + lockHint + "  WHERE idJob = ? ";
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, idJob);
                dataProvider.RunQuery(deleteSql);

                return true;
            });
        }

        /// <summary>
        /// Marks a job as deleted
        /// </summary>
        /// <param name="idJob">Job id</param>
        /// <returns>Bool</returns>
        public bool MarkJobAsDeleted(int idJob)
        {
            // Metadata jobs are physically deleted through DeleteJob, which opens its own provider
            // scope. Data jobs are only flagged as deleted.
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.MarkJobAsDeleted, dataProvider =>
            {
                if (m_eContentType == JobContentType.Metadata)
                {
                    return DeleteJob(idJob);
                }

                // Log entries are removed through CLogManager before the job row is flagged.
                CLogManager.getInstance().removeJobLog(idJob, m_bIsInternalJob);

                // The row is kept, but it is disabled, its next run time is cleared and it is
                // flagged DELETED.
                var strQuery = string.Format("UPDATE {0} SET JOBENABLED=0, JOBNEXTRUNTIME=null, DELETED = 1 WHERE idJob = ? ",
                                    m_sDBJobTableName);
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, idJob);
                dataProvider.RunQuery(strQuery);

                return true;
            });
        }

        /// <summary>
        /// Updates the next run time of the job
        /// </summary>
        /// <param name="cJobAdapter">CJobAdapter Object</param>
        /// <param name="dNextRunTime">NextRunTime</param>
        /// <returns>Bool</returns>
        public bool UpdateNextRunTime(CJobAdapter cJobAdapter, DateTime dNextRunTime)
        {
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.UpdateJobNextRunTime, dataProvider =>
            {
                var strSQL = "UPDATE {0} SET jobNextRunTime = ?  WHERE idJob = ? ";

                if (m_eContentType == JobContentType.Data)
                {
                    //Build Update Sql
                    strSQL = string.Format(strSQL, m_sDBJobTableName);
                    // For Data jobs, the new time is written to the job row and the job's row is
                    // then removed from the working table.
                    UpdateRelationalNextRunTime(cJobAdapter, dNextRunTime, strSQL, dataProvider);
                }
                else if (m_eContentType == JobContentType.Metadata)
                {
                    // The update returns the affected rows. Zero means no data row exists yet, so
                    // one is inserted, which makes this an upsert. The running marker is cleared
                    // in either case.
                    var insertedRows = ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service
                        .UpdateJobNextRunTime(cJobAdapter.GuidJob, dNextRunTime);
                    if (insertedRows == 0)
                    {
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service
                            .InsertCustomJobData(cJobAdapter.GuidJob, dNextRunTime);
                    }

                    ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service
                        .DeleteCustomJobRunning(cJobAdapter.GuidJob);
                }
                else
                {
                    Trace.Assert(false);
                }
                return true;
            });
        }

        /// <summary>
        /// Validates if the job exists
        /// </summary>
        /// <param name="sJobName">Job name</param>
        /// <returns>Always false</returns>
        public bool ExistsJob(string sJobName)
        {
            // No query is made; the result is false for every name.
            return false;
        }

        /// <summary>
        /// Gets job execution log by job
        /// </summary>
        /// <param name="jobAdapter">Job adapter</param>
        public DataTable GetExecutionLog(CJobAdapter jobAdapter)
        {
            // The explicit cast selects the internal IJob overload. Without it, overload
            // resolution would pick this method again and recurse.
            return this.GetExecutionLog((IJob)jobAdapter);
        }

        internal DataTable GetExecutionLog(IJob jobAdapter)
        {
            // This method creates its own provider rather than using the shared wrapper, so only
            // ProviderException is translated below.
            DataTable dtConsecutive = null;
            string sSQL;
            try
            {
                var dataProvider = UtilServer.CreateDataProvider();

                string jobIdField = string.Empty;

                // Data jobs are matched by the integer IdJob column, and Metadata jobs by the
                // guidJob column with a Guid parameter.
                if (jobAdapter.ContentType == JobContentType.Data)
                {
                    jobIdField = "IdJob";
                    dataProvider.AddParameter("@jobId", EDataType.Int, 0, jobAdapter.Id);
                }
                else if (jobAdapter.ContentType == JobContentType.Metadata)
                {
                    jobIdField = "guidJob";
                    dataProvider.AddParameter("@jobId", EDataType.Guid, 0, jobAdapter.GuidJob);
                }

                // This query uses a named @jobId marker instead of '?'. Entries come back oldest
                // first by execution date.
                sSQL = "SELECT * FROM {0} WHERE {1} = @jobId ORDER BY jobExecutionDate";
                sSQL = string.Format(sSQL, m_sDBJobLogTableName, jobIdField);

                //Run query and retieve result dataset
                dtConsecutive = dataProvider.RunQuery(sSQL, "JOBLOG").Tables["JOBLOG"];
            }
            catch (ProviderException e)
            {
                // The provider error is wrapped with the execution-log error number and kept as
                // the inner exception; any other exception type passes through unchanged.
                throw new CSchedulerException(
                    BaseApplicationException.ENumberError.GetJobExecutionLogs, e.Message, e);
            }

            return dtConsecutive;
        }

        /// <summary>
        /// Validates if the job type is enabled type or not
        /// </summary>
        /// <param name="jobType">Job type</param>
        /// <returns>Bool</returns>
        public bool isJobTypeEnabled(JobType jobType)
        {
            // The JOBTYPE table is read directly, whatever the subclass. The result is false when
            // no row matches or the column is NULL.
            object oRetVal = null;
            bool bRetVal = false;

            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.GetJobTypeInfo, dataProvider =>
            {
                string sSQL = "SELECT jobTypeEnabled " +
                               " FROM JOBTYPE " +
                               " WHERE idJobType = ? ";

                // The enum is sent as its integer value, typed as TinyInt.
                dataProvider.AddParameter("@idJobType", EDataType.TinyInt, 0, (int)jobType);

                oRetVal = dataProvider.RunQueryScalar(sSQL);
                if (oRetVal != DBNull.Value && oRetVal != null)
                {
                    // Convert.ToBoolean makes any non-zero number true.
                    bRetVal = Convert.ToBoolean(oRetVal);
                }

                return bRetVal;
            });
        }

        /// <summary>
        /// Gets the job steps.
        /// </summary>
        /// <param name="iJobId">The i job id.</param>
        /// <returns>Dataset.</returns>
        public DataTable getJobSteps(int iJobId)
        {
            // All step columns are returned, in jsOrder sequence.
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.GetJobSteps, dataProvider =>
            {
                string sSQL = "SELECT * " +
                                   " FROM {0} " +
                                   " WHERE idJob = ? " +
                                   " ORDER BY jsOrder ";
                sSQL = string.Format(sSQL, m_sDBJobStepTableName);

                dataProvider.AddParameter("@idJob", EDataType.Int, 0, iJobId);

                return dataProvider.RunQuery(sSQL, JobStepTable).Tables[JobStepTable];
            });
        }

        /// <summary>
        /// Gets the job schedules.
        /// </summary>
        /// <param name="iJobId">The i job id.</param>
        /// <returns>Dataset.</returns>
        public DataTable getJobSchedules(int iJobId)
        {
            // All schedule columns are returned, in start-date order.
            return SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.GetJobSchedules, dataProvider =>
            {
                string sSQL = "SELECT * " +
                            " FROM {0} " +
                            " WHERE idJob = ? " +
                            " ORDER BY schStartDate ";
                sSQL = string.Format(sSQL, m_sDBJobScheduleTableName);

                dataProvider.AddParameter("@idJob", EDataType.Int, 0, iJobId);

                return dataProvider.RunQuery(sSQL, "JOBSCHEDULES").Tables["JOBSCHEDULES"];
            });
        }

        /// <summary>
        /// Mark a jobs as deleted
        /// </summary>
        /// <param name="idCase">The case id</param>
        public void MarkJobsAsDeleted(int idCase)
        {
            SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.MarkJobsAsDeleted, dataProvider =>
            {
                // Every job of the case is soft-deleted with the same flags as MarkJobAsDeleted,
                // but without removing any log entries.
                var strQuery = $@"UPDATE {m_sDBJobTableName} SET JOBENABLED=0, JOBNEXTRUNTIME=null, DELETED = 1 WHERE idCase = ? ";
                dataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                dataProvider.RunQuery(strQuery);
            });
        }

        /// <summary>
        /// Mark a jobs as deleted
        /// </summary>
        /// <param name="idCase">The case id</param>
        /// <param name="idParentWorkitem">The context (parent) workitem id</param>
        public void MarkJobsAsDeleted(int idCase, long idParentWorkitem)
        {
            SchedulerDataExtensions.ExecuteQueryAndProcessException(BaseApplicationException.ENumberError.MarkJobsAsDeleted, dataProvider =>
            {
                // The outer UPDATE uses m_sDBJobTableName, while the subqueries read the tables
                // named JOB and WORKITEM. A job is picked when it belongs to the case and its work
                // item's parent is the given work item.
                var strQuery = $@"UPDATE {m_sDBJobTableName} SET JOBENABLED=0, JOBNEXTRUNTIME=null, DELETED = 1 WHERE idJob IN (SELECT idJob FROM JOB WHERE idCase = @idCase AND idWorkitem IN (SELECT idWorkitem FROM WORKITEM WHERE idParentWorkitem = @idParentWorkitem))";
                dataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                dataProvider.AddParameter("@idParentWorkitem", EDataType.BigInt, 0, idParentWorkitem);
                dataProvider.RunQuery(strQuery);
            });
        }

        /// <summary>
        /// Updates the Jobs as non processing
        /// </summary>
        public static void FixInternalJobs()
        {
            // The provider comes from the transactionless configuration and is disposed when the
            // block ends. Enabled Data jobs left marked as processing are reset to not processing,
            // but only those in this node's slice.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration.GetSpecialDBConfForTransactionlessQueries()))
            {
                // Both values are clamped, so an unset or non-positive size or id becomes 1.
                dataProvider.AddParameter("@iMaxSchedulers", EDataType.Int, 0, ValidateSchClusterSize(_schedulerClusterSize));
                dataProvider.AddParameter("@iSchedulerNumber", EDataType.Int, 0, ValidateSchClusterId(_schedulerClusterSize, _schedulerClusterId));
                // A node handles the jobs whose idJob % size equals its id minus 1. With size 3
                // and id 2 that means ids 4, 7, 10 and so on; with size 1 every job matches. The
                // inner joins and READPAST leave out jobs whose case or work item is missing, or
                // whose rows are locked.
                dataProvider.ExecuteQuery("UPDATE J SET jobProcessing = 0 " +
                                      "FROM JOB J " +
                                      "INNER JOIN VWBA_WFE_WFCASE C WITH (ROWLOCK,READPAST) ON J.idCase = C.IDCASE " +
                                      "INNER JOIN VWBA_WFE_WORKITEM W WITH (ROWLOCK,READPAST) ON J.idWorkitem = W.idWorkitem " +
                                      "WHERE jobEnabled = 1 AND jobProcessing = 1 AND " +
                                      "idJob % @iMaxSchedulers = @iSchedulerNumber - 1");
            }
        }

        public DateTime GetJobModifiedDate(Guid jobId)
        {
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, jobId);
                // Convert.ToDateTime returns DateTime.MinValue for a null scalar and throws for
                // DBNull.
                return Convert.ToDateTime(dataProvider.RunQueryScalar("SELECT modifiedDate FROM BABIZAGICATALOG WHERE guidObject = @guidJob"));
            }
        }

        /// <summary>
        /// Validate Scheduler cluster size
        /// </summary>
        /// <returns>
        /// Validated cluster size
        /// </returns>
        static private int ValidateSchClusterSize(int configClusterSize)
        {
            // A size of 0 or less becomes 1, while 4 stays 4.
            return configClusterSize <= 1 ? 1 : configClusterSize;
        }

        /// <summary>
        /// Validate Scheduler cluster Id against the cluster size.
        /// </summary>
        /// <returns>
        /// Validated Scheduler cluster Id.
        /// </returns>
        static private int ValidateSchClusterId(int configClusterSize, int configClusterId)
        {
            if (configClusterSize <= 1)
            {
                // With a single node there is only one slice, so whatever id is configured is
                // replaced by 1.
                return 1;
            }
            // Only the lower bound is checked: 0 becomes 1, while an id larger than the size is
            // kept as it is.
            return configClusterId <= 1 ? 1 : configClusterId;
        }

        /// <summary>
        /// Updates the relational next run time.
        /// </summary>
        /// <param name="cJobAdapter">The c job adapter.</param>
        /// <param name="dNextRunTime">The d next run time.</param>
        /// <param name="sSQL">The s SQL.</param>
        /// <param name="dataProvider">The data provider.</param>
        private void UpdateRelationalNextRunTime(CJobAdapter cJobAdapter, DateTime dNextRunTime, string sSQL, IDataProvider dataProvider)
        {
            //Add parameters
            dataProvider.AddParameter("@jobNextRunTime", EDataType.DateTime, 4, dNextRunTime == DateTime.MinValue, dNextRunTime);
            // DateTime.MinValue is passed with a true flag on the next-run parameter above, the
            // same convention as UpdateJobDataType and Update_ScheduleData_ScheduleRunning.
            dataProvider.AddParameter("@idJob", EDataType.Int, 0, cJobAdapter.Id);

            // The job row is updated first, and the working-table row is removed only after that.
            dataProvider.RunQuery(sSQL);

            //Remove from executing table
            sSQL = "DELETE " + m_sDBSPJobTempTableName + " WHERE idJob = ? ";
            dataProvider.AddParameter("@idJob", EDataType.Int, 0, cJobAdapter.Id);
            dataProvider.RunQuery(sSQL);
        }

        /// <summary>
        /// Updates the job metadata type.
        /// </summary>
        /// <param name="cJobAdapter">The CJobAdapter.</param>
        private void UpdateJobMetadataType(CJobAdapter cJobAdapter)
        {
            // The adapter is mapped to the business job object, which is saved through the
            // metadata manager.
            var job = ServiceLocator.GlobalLazyComponentForLegacyCode<IJobMapper>.Service.MapExecutionToBusinessObject(cJobAdapter);

            // Every schedule's start date becomes the next run time before the save.
            job.Schedules = this.SetNewScheduleStartDate(cJobAdapter.NextRunTime, job.Schedules);

            ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.Save(job);

            // The data row is upserted and the running marker then cleared, the same pair of steps
            // UpdateNextRunTime uses for Metadata jobs.
            this.UpdateAndInsertCustomJobData(cJobAdapter);

            ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service.DeleteCustomJobRunning(cJobAdapter.GuidJob);
        }

        /// <summary>
        /// Updates and inserts the custom job data.
        /// </summary>
        /// <param name="cJobAdapter">The job adapter.</param>
        /// <exception cref="CSchedulerException">
        /// CJobDA_NoDataInserted - CJobDA - Job Row Inserted, but data did not.
        /// </exception>
        private void UpdateAndInsertCustomJobData(CJobAdapter cJobAdapter)
        {
            //Insert job data in a jobrunning row
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service
                                .UpdateJobNextRunTime(cJobAdapter.GuidJob, cJobAdapter.NextRunTime) <= 0
                && ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service
                .InsertCustomJobData(cJobAdapter.GuidJob, cJobAdapter.NextRunTime) <= 0)
            {
                // This throws only when the update touched no rows and the insert also reported
                // none. The && short-circuits, so the insert is tried only after an update that
                // changed nothing.
                throw new CSchedulerException(BaseApplicationException.ENumberError.AddJobDataNoData,
                    CResources.GetResourceString("CJobDA_NoDataInserted", "CJobDA - Job Row Inserted, but data did not."));
            }
        }

        /// <summary>
        /// Sets the new schedule start date.
        /// </summary>
        /// <param name="nextRunTime">The next  run Time.</param>
        /// <param name="schedules">The schedules.</param>
        /// <returns></returns>
        private System.Collections.Generic.List<JobSchedule> SetNewScheduleStartDate(DateTime nextRunTime, System.Collections.Generic.List<JobSchedule> schedules)
        {
            // The list is changed in place and the same list is returned. An empty list is
            // returned unchanged, and a null list throws.
            foreach (var schedule in schedules)
            {
                schedule.StartDate = nextRunTime;
            }
            return schedules;
        }

        /// <summary>
        /// Updates the job data type.
        /// </summary>
        /// <param name="cJobAdapter">The CJobAdapter.</param>
        private void UpdateJobDataType(CJobAdapter cJobAdapter)
        {
            // This uses its own provider rather than the shared wrapper, so provider errors reach
            // the caller untranslated.
            using (var dataProvider = UtilServer.CreateDataProvider())
            {
                // The SET list is built piece by piece. Name and description are written only when
                // they are non-empty, so an empty name keeps the stored one. With a name but no
                // description, for example, the list starts jobName = ?, jobCreationDate = ?.
                string sSQL = "UPDATE {0} SET";

                if (!string.IsNullOrEmpty(cJobAdapter.Name))
                {
                    sSQL += " jobName = ?, ";
                    dataProvider.AddParameter("@JobName", EDataType.Text, 50, cJobAdapter.Name);
                }

                if (!string.IsNullOrEmpty(cJobAdapter.Description))
                {
                    sSQL += " jobDescription = ?, ";
                    dataProvider.AddParameter("@JobDescription", EDataType.Text, 100, cJobAdapter.Description);
                }

                // The creation date is always written. Because later assignments always follow it,
                // each trailing comma has something after it.
                sSQL += " jobCreationDate = ?, ";
                dataProvider.AddParameter("@JobCreationDate", EDataType.DateTime, 0, cJobAdapter.CreationDate);

                sSQL += " jobType = ?, jobEnabled = ?, idCreatorUser = ?, jobNextRunTime = ? WHERE idJob = ?";
                // The parameters follow the marker order: type, enabled, creator, next run time,
                // then id.
                dataProvider.AddParameter("@jobType", EDataType.TinyInt, 0, cJobAdapter.Type);
                dataProvider.AddParameter("@jobEnabled", EDataType.TinyInt, 0, cJobAdapter.Enabled ? 1 : 0);
                //Add creator user only when it is available on the object
                dataProvider.AddParameter("@idCreatorUser", EDataType.Int, 0, (cJobAdapter.idCreatorUser <= 0), cJobAdapter.idCreatorUser);
                // The creator above is flagged when it is 0 or less, and the next run time here is
                // flagged when it is DateTime.MinValue.
                dataProvider.AddParameter("@jobNextRunTime", EDataType.DateTime, 0, cJobAdapter.NextRunTime == DateTime.MinValue, cJobAdapter.NextRunTime);
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, cJobAdapter.Id);

                // The table name is filled in only now, after all the clauses are joined, because
                // {0} is the only placeholder.
                var strQuery = string.Format(sSQL, m_sDBJobTableName);
                dataProvider.RunQuery(strQuery);
            }

            // The schedule update runs after the job row is written, using its own data provider.
            this.Update_ScheduleData_ScheduleRunning(cJobAdapter);
        }

        /// <summary>
        /// Updates the job schedule start date with the next execution of the job and removes it from the executing table
        /// </summary>
        /// <param name="cJobAdapter">The CJobAdapter.</param>
        private void Update_ScheduleData_ScheduleRunning(CJobAdapter cJobAdapter)
        {
            using (var dataProvider = UtilServer.CreateDataProvider())
            {
                // Only recurring schedules that already have a start date are moved; the row-lock
                // hint comes from the provider's properties.
                string sSQL = "UPDATE " + this.m_sDBJobScheduleTableName + " " + dataProvider.DatabaseProperties.UpdateWithRowLock + " SET schStartDate = ? " +
                              "WHERE idJob = ? AND SchRecurring = 1 AND schStartDate IS NOT NULL";

                // DateTime.MinValue is passed with a true flag, as in the other next-run updates.
                dataProvider.AddParameter("@schStartDate", EDataType.DateTime, 0, cJobAdapter.NextRunTime == DateTime.MinValue, cJobAdapter.NextRunTime);
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, cJobAdapter.Id);

                dataProvider.RunQuery(sSQL);

                //Remove from executing table
                sSQL = "DELETE " + this.m_sDBSPJobTempTableName + " WHERE idJob = ? ";
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, cJobAdapter.Id);
                // The job's row is removed from the procedure's working table only after the
                // schedules are updated.
                dataProvider.RunQuery(sSQL);
            }
        }
        #endregion
    }
}

#endregion
