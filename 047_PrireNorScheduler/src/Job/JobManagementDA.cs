/*
 * Reads and updates scheduler job rows in JOBTYPE, JOB, JOBLOG and CUSTOMJOBDATA, joining workflow
 * tables for the jobs whose name contains 'Bot RPA'. Each method opens its own data provider from
 * CDataServiceFactory in a using block, binds any parameters on that provider and then runs one
 * statement, so no connection or parameter state carries from one call to the next. The listing
 * queries are built twice, as an Oracle form capped with rownum and a SQL Server form capped with
 * TOP, picked by the provider type. GetJobs and GetRpaJobs hand User jobs to the shared
 * CustomJobAdapterDA instead of querying JOB, and GetCustomJob also goes through that adapter.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler.Job
{
	internal class JobManagementDA
	{
		/// <summary>
		/// Returns every row and column of JOBTYPE as a table.
		/// </summary>
		public DataTable GetJobTypes()
		{
			DataTable data;

			using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				// Any failure of the query, whatever its cause, is rethrown as an
				// ApplicationException about missing job tables, with the original exception kept
				// as InnerException.
				try 
				{
					data = dataProvider.RunQuery(" SELECT * FROM JOBTYPE", "JOBTYPE").Tables["JOBTYPE"];
				}
				catch (System.Exception ex)
				{
					throw new ApplicationException("Job enhancements not installed in database, please upgrade", ex);
				}
			}
			
			// The catch always throws, so this line is reached only after data was assigned inside
			// the try.
			return data;
		}

		/// <summary>
		/// Sets jobTypeEnabled on the JOBTYPE row whose idJobType equals the enum's integer value;
		/// a value with no matching row updates nothing.
		/// </summary>
		public void EnableDisableJobType(JobType jobType, bool enable)
		{
			using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
                dataProvider.AddParameter("@jobType", EDataType.Int, 0, (int)jobType);
                dataProvider.AddParameter("@enable", EDataType.Boolean, 0, enable);

                dataProvider.RunQuery("UPDATE JOBTYPE SET jobTypeEnabled = @enable WHERE idJobType = @jobType");
			}
		}

        /// <summary>
        /// Lists up to 1000 jobs of one type, each with the date from its latest JOBLOG row.
        /// bExecuted picks one of two disjoint sets: true keeps jobs whose jobNextRunTime is null
        /// or in year 9999 and orders them by latest execution, while false keeps jobs with a next
        /// run time in any other year and orders them by creation date.
        /// </summary>
        public DataTable GetJobs(JobType jobType, bool bExecuted)
        {
            string strQuery = string.Empty;
            // DateTime.MaxValue.Year is 9999. With bExecuted true the year clause becomes
            // (jobNextRunTime IS NULL OR YEAR(jobNextRunTime) = '9999'), and with false it becomes
            // (jobNextRunTime IS NOT NULL AND YEAR(jobNextRunTime) <> '9999').
            int year = DateTime.MaxValue.Year;
            DataTable jobs = null;
            // Every type except User is read from the JOB table, and User jobs are read through
            // the custom job adapter.
            JobContentType jobContentType = jobType != JobType.User ? JobContentType.Data : JobContentType.Metadata;

            if (jobContentType == JobContentType.Data)
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {
                    if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        // The ordered query is wrapped so that rownum <= 1000 is applied after
                        // Order by, and TO_CHAR yields the year as the text '9999'. The JOBLOG
                        // test keeps the log row whose date equals the job's latest, or a null
                        // date for a job with no log. Each job therefore appears once, unless two
                        // of its log rows share that latest date. In this branch jobType is never
                        // User, so {3} always adds the DELETED<>1 filter.
                        strQuery = string.Format(" SELECT * FROM ( SELECT  jbs.*, jbl.jobExecutionDate " +
                            " FROM {2} jbs " +
                            " LEFT OUTER JOIN {4} jbl " +
                            " ON  jbs.idJob = jbl.idJob" +
                            " WHERE jobType = {0} " +
                            " AND (jobNextRunTime {1} {6} '{7}') " +
                            " AND (jbl.jobExecutionDate >= (SELECT MAX(JL.jobExecutionDate) FROM {4} JL WHERE JL.idJob = jbs.idJob)" +
                            " OR jbl.jobExecutionDate IS NULL) {3}" +
                            " Order by {5} ) " +
                            " WHERE rownum <= 1000 ",
                            (int)jobType,
                            bExecuted ? " IS NULL " : " IS NOT NULL ",
                            "JOB",
                            (jobType == JobType.User ? string.Empty : "  AND jbs.DELETED<>1"),
                            "JOBLOG",
                            bExecuted ? "jbl.jobExecutionDate DESC" : "jbs.jobCreationDate DESC",
                            bExecuted ? "OR TO_CHAR(jobNextRunTime, 'YYYY') =" : "AND TO_CHAR(jobNextRunTime, 'YYYY') <>",
                            year);
                    }
                    else
                    {
                        // The SQL Server form caps with TOP 1000, which applies after Order by,
                        // like the Oracle rownum form on the ordered subquery.
                        strQuery = string.Format(" SELECT top 1000 jbs.*, jbl.jobExecutionDate " +
                            " FROM {2} jbs " +
                            " LEFT OUTER JOIN {4} jbl " +
                            " ON	jbs.idJob = jbl.idJob" +
                            " WHERE jobType = {0} " +
                            " AND (jobNextRunTime {1} {6} '{7}') " +
                            " AND (jbl.jobExecutionDate >= (SELECT MAX(JL.jobExecutionDate) FROM {4} JL WHERE JL.idJob = jbs.idJob)" +
                            " OR jbl.jobExecutionDate IS NULL) {3}" +
                            " Order by {5}",
                            (int)jobType,
                            bExecuted ? " IS NULL " : " IS NOT NULL ",
                            "JOB",
                            (jobType == JobType.User ? string.Empty : "  AND jbs.DELETED<>1"),
                            "JOBLOG",
                            bExecuted ? "jbl.jobExecutionDate DESC" : "jbs.jobCreationDate DESC",
                            bExecuted ? "OR YEAR(jobNextRunTime) =" : "AND YEAR(jobNextRunTime) <>",
                            year);
                    }

                    // Both forms return every JOB column plus jobExecutionDate, which is null for
                    // a job with no JOBLOG row.
                    jobs = dataProvider.RunQuery(strQuery, "JOB").Tables["JOB"];

                }
            }
            else if (jobContentType == JobContentType.Metadata)
            {
                // The adapter is given only bExecuted, so it decides the selection, ordering and
                // row cap for User jobs.
                jobs = _customJobDA.GetJobs(bExecuted);
            }

            // The sort is set on DefaultView only, so the rows keep the SQL order. Readers of
            // DefaultView see pending jobs by next run time rather than by the creation date the
            // SQL used. A null or empty result is returned as it is.
            if (jobs != null && jobs.Rows.Count > 0)
            {
                jobs.DefaultView.Sort = bExecuted ? "jobExecutionDate DESC" : "jobNextRunTime DESC";
            }
            return jobs;

        }


        /// <summary>
        /// Same selection as GetJobs, narrowed to jobs whose name contains 'Bot RPA' and whose
        /// jobEnabled matches enabled. Each row adds the case's radNumber, the task display name of
        /// the work item and the workflow class display name through chained outer joins.
        /// </summary>
        public DataTable GetRpaJobs(JobType jobType, bool bExecuted, bool enabled)
        {
            string strQuery = string.Empty;
            int year = DateTime.MaxValue.Year;
            DataTable jobs = null;
            JobContentType jobContentType = jobType != JobType.User ? JobContentType.Data : JobContentType.Metadata;

            if (jobContentType == JobContentType.Data)
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {
                    if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        // {8} becomes the literal 1 or 0. {3} also requires wi.idWorkItemState <>
                        // 4, and because that test sits in WHERE, a job with no matching work item
                        // has a null state and drops out even though WORKITEM is outer-joined.
                        strQuery = string.Format(" SELECT * FROM ( SELECT  jbs.*, jbl.jobExecutionDate,wc.radNumber,ta.tskDisplayName,wfc.wfClsDisplayName " +
                            " FROM {2} jbs " +
                            " LEFT OUTER JOIN {4} jbl " +
                            " ON  jbs.idJob = jbl.idJob\t" +
                            " LEFT OUTER JOIN WFCASE wc ON jbs.idCase = wc.idCase " +
                            " LEFT OUTER JOIN WORKITEM wi ON jbs.idWorkItem = wi.idWorkItem " +
                            " LEFT OUTER JOIN TASK ta ON wi.idTask = ta.idTask " +
                            " LEFT OUTER JOIN WORKFLOW wf ON wc.idWorkflow = wf.idWorkflow " +
                            " LEFT OUTER JOIN WFCLASS wfc ON wf.idWFClass = wfc.idWFClass" +
                            " WHERE jobType = {0} " +
                            " AND jobEnabled = {8} " +
                            " AND jobName LIKE '%Bot RPA%' " +
                            " AND (jobNextRunTime {1} {6} '{7}') " +
                            " AND (jbl.jobExecutionDate >= (SELECT MAX(JL.jobExecutionDate) FROM {4} JL WHERE JL.idJob = jbs.idJob)" +
                            " OR jbl.jobExecutionDate IS NULL) {3}" +
                            " Order by {5} ) " +
                            " WHERE rownum <= 1000 ",
                            (int)jobType,
                            bExecuted ? " IS NULL " : " IS NOT NULL ",
                            "JOB",
                            (jobType == JobType.User ? string.Empty : "  AND jbs.DELETED<>1 AND wi.idWorkItemState <> 4 "),
                            "JOBLOG",
                            bExecuted ? "jbl.jobExecutionDate DESC" : "jbs.jobCreationDate DESC",
                            bExecuted ? "OR TO_CHAR(jobNextRunTime, 'YYYY') =" : "AND TO_CHAR(jobNextRunTime, 'YYYY') <>",
                            year,
                            enabled ? "1" : "0");
                    }
                    else
                    {
                        // SQL Server form of the same query, capped with TOP 1000 after Order by
                        // and testing the year with YEAR().
                        strQuery = string.Format(" SELECT top 1000 jbs.*, jbl.jobExecutionDate,wc.radNumber,ta.tskDisplayName,wfc.wfClsDisplayName " +
                            " FROM {2} jbs " +
                            " LEFT OUTER JOIN {4} jbl " +
                            " ON	jbs.idJob = jbl.idJob\t" +
                            " LEFT OUTER JOIN WFCASE wc ON jbs.idCase = wc.idCase " +
                            " LEFT OUTER JOIN WORKITEM wi ON jbs.idWorkItem = wi.idWorkItem " +
                            " LEFT OUTER JOIN TASK ta ON wi.idTask = ta.idTask " +
                            " LEFT OUTER JOIN WORKFLOW wf ON wc.idWorkflow = wf.idWorkflow " +
                            " LEFT OUTER JOIN WFCLASS wfc ON wf.idWFClass = wfc.idWFClass" +
                            "       WHERE jobType = {0} " +
                            "         AND jobEnabled = {8} " +
                            "         AND jobName LIKE '%Bot RPA%' " +
                            "         AND (jobNextRunTime {1} {6} '{7}') " +
                            "        AND (jbl.jobExecutionDate >= (SELECT MAX(JL.jobExecutionDate) FROM {4} JL WHERE JL.idJob = jbs.idJob)" +
                            "         OR jbl.jobExecutionDate IS NULL) {3}" +
                            " Order by {5}",
                            (int)jobType,
                            bExecuted ? " IS NULL " : " IS NOT NULL ",
                            "JOB",
                            (jobType == JobType.User ? string.Empty : "  AND jbs.DELETED<>1 AND wi.idWorkItemState <> 4 "),
                            "JOBLOG",
                            bExecuted ? "jbl.jobExecutionDate DESC" : "jbs.jobCreationDate DESC",
                            bExecuted ? "OR YEAR(jobNextRunTime) =" : "AND YEAR(jobNextRunTime) <>",
                            year,
                            enabled ? "1" : "0");
                    }

                    // A job whose case, task or workflow class is not found still appears, with
                    // null in the matching display columns.
                    jobs = dataProvider.RunQuery(strQuery, "JOB").Tables["JOB"];

                }
            }
            else if (jobContentType == JobContentType.Metadata)
            {
                // User jobs come from the same adapter call as in GetJobs, so the enabled flag and
                // the 'Bot RPA' name filter play no part in choosing them.
                jobs = _customJobDA.GetJobs(bExecuted);
            }

            if (jobs != null && jobs.Rows.Count > 0)
            {
                // As in GetJobs, only DefaultView is sorted, and pending rows are viewed by
                // jobNextRunTime.
                jobs.DefaultView.Sort = bExecuted ? "jobExecutionDate DESC" : "jobNextRunTime DESC";
            }
            return jobs;

        }


        /// <summary>
        /// Counts the disabled, undeleted 'Bot RPA' jobs of type User for each task and workflow
        /// class. It counts only jobs with no next run time or one in year 9999, using the same
        /// latest-log test as GetJobs. Each row holds tskDisplayName, wfClsDisplayName, idWfClass,
        /// idTask and count. A job whose task or class is not found falls into a group whose key
        /// columns are null.
        /// </summary>
        public DataTable GetRpaJobsByTask()
        {
            string strQuery = string.Empty;
            int year = DateTime.MaxValue.Year;
            DataTable jobs = null;
            // Fixed to User here, so these rows are read from JOB directly rather than through the
            // adapter.
            JobType jobType = JobType.User;

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    // Oracle caps the grouped rows at 1000, while the SQL Server form below has no
                    // cap.
                    strQuery = string.Format(" SELECT * FROM ( SELECT  ta.tskDisplayName,wfc.wfClsDisplayName, wfc.idWfClass, ta.idTask, COUNT(*) as count " +
                        " FROM JOB jbs " +
                        " LEFT OUTER JOIN JOBLOG jbl " +
                        " ON  jbs.idJob = jbl.idJob\t" +
                        " LEFT OUTER JOIN WFCASE wc ON jbs.idCase = wc.idCase " +
                        " LEFT OUTER JOIN WORKITEM wi ON jbs.idWorkItem = wi.idWorkItem " +
                        " LEFT OUTER JOIN TASK ta ON wi.idTask = ta.idTask " +
                        " LEFT OUTER JOIN WORKFLOW wf ON wc.idWorkflow = wf.idWorkflow " +
                        " LEFT OUTER JOIN WFCLASS wfc ON wf.idWFClass = wfc.idWFClass" +
                        " WHERE jobType = {0} " +
                        " AND jobEnabled = 0 " +
                        " AND jobName LIKE '%Bot RPA%' " +
                        " AND (jobNextRunTime IS NULL OR TO_CHAR(jobNextRunTime, 'YYYY') = '{1}') " +
                        " AND (jbl.jobExecutionDate >= (SELECT MAX(JL.jobExecutionDate) FROM JOBLOG JL WHERE JL.idJob = jbs.idJob)" +
                        " OR jbl.jobExecutionDate IS NULL) AND jbs.DELETED<>1 AND wi.idWorkItemState <> 4 " +
                        "GROUP BY ta.tskDisplayName,wfc.wfClsDisplayName, wfc.idWfClass, ta.idTask ) " +
                        " WHERE rownum <= 1000 ",
                        (int)jobType,
                        year);
                }
                else
                {
                    // YEAR() returns an integer, so SQL Server converts the quoted '9999' before
                    // comparing it.
                    strQuery = string.Format(" SELECT ta.tskDisplayName,wfc.wfClsDisplayName, wfc.idWfClass, ta.idTask, COUNT(*) as count " +
                        "  FROM JOB jbs " +
                        " LEFT OUTER JOIN JOBLOG jbl " +
                        " ON	jbs.idJob = jbl.idJob\t" +
                        " LEFT OUTER JOIN WFCASE wc ON jbs.idCase = wc.idCase " +
                        " LEFT OUTER JOIN WORKITEM wi ON jbs.idWorkItem = wi.idWorkItem " +
                        " LEFT OUTER JOIN TASK ta ON wi.idTask = ta.idTask " +
                        " LEFT OUTER JOIN WORKFLOW wf ON wc.idWorkflow = wf.idWorkflow " +
                        " LEFT OUTER JOIN WFCLASS wfc ON wf.idWFClass = wfc.idWFClass" +
                        "       WHERE jobType = {0} " +
                        "         AND jobEnabled = 0 " +
                        "         AND jobName LIKE '%Bot RPA%' " +
                        "         AND (jobNextRunTime IS NULL OR YEAR(jobNextRunTime) = '{1}') " +
                        "        AND (jbl.jobExecutionDate >= (SELECT MAX(JL.jobExecutionDate) FROM JOBLOG JL WHERE JL.idJob = jbs.idJob)" +
                        "         OR jbl.jobExecutionDate IS NULL) AND jbs.DELETED <> 1 AND wi.idWorkItemState <> 4 " +
                        " GROUP BY ta.tskDisplayName,wfc.wfClsDisplayName, wfc.idWfClass, ta.idTask",

                        (int)jobType,
                        year);
                }

                // The table holds one row per group, and it is empty when no job matches.
                jobs = dataProvider.RunQuery(strQuery, "JOB").Tables["JOB"];
            }

            return jobs;
        }


        /// <summary>
        /// Sets jobEnabled for one job and, only when nextRunTime has a value, jobNextRunTime as
        /// well. A null nextRunTime leaves the stored time unchanged rather than clearing it.
        /// </summary>
        internal void UpdateJobData(int idJob, bool enabled, DateTime? nextRunTime)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                dataProvider.AddParameter("@idJob", EDataType.Int, 0, idJob);
                dataProvider.AddParameter("@enabled", EDataType.Boolean, 0, enabled);

                // The parameter is bound under the same HasValue test that selects the wider
                // UPDATE, so @nextRunTime is bound whenever the statement uses it.
                if (nextRunTime.HasValue) {
                    dataProvider.AddParameter("@nextRunTime", EDataType.DateTime, 0, nextRunTime);
                }
                string query = "UPDATE Job SET jobEnabled = @enabled WHERE idJob = @idJob";
                if (nextRunTime.HasValue) {
                    query = "UPDATE Job SET jobEnabled = @enabled, jobNextRunTime = @nextRunTime WHERE idJob = @idJob";
                }
                dataProvider.ExecuteQuery(query);
            }
        }

        /// <summary>
        /// Enables every disabled jobType 3 'Bot RPA' job in the given workflow class and gives
        /// each of them the same next run time. With idTask above zero, only that task's jobs are
        /// changed; with zero or less, every task in the class is included. The statement uses the
        /// UPDATE ... FROM join form and goes unchanged to whichever provider is configured.
        /// </summary>
        internal bool EnableAsyncRpaJobsByTask(int idWFClass, int idTask, DateTime nextRunTime) {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // @idTask is bound only when the task filter below is appended, so both follow the
                // same idTask > 0 test.
                if (idTask > 0)
                {
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                }
                dataProvider.AddParameter("@idWfClass", EDataType.Int, 0, idWFClass);
                // @enabled is bound with the Boolean type from the integer 1.
                dataProvider.AddParameter("@enabled", EDataType.Boolean, 0, 1);
                dataProvider.AddParameter("@nextRunTime", EDataType.DateTime, 0, nextRunTime);

                string query = @"UPDATE JOB SET jobEnabled = @enabled, jobNextRunTime = @nextRunTime 
                                    FROM JOB j
                                    LEFT OUTER JOIN WORKITEM w ON w.idWorkItem = j.idWorkItem
                                    LEFT OUTER JOIN WFCASE wc ON j.idCase = wc.idCase
                                    LEFT OUTER JOIN TASK t ON w.idTask = t.idTask
                                    LEFT OUTER JOIN WORKFLOW wf ON wf.idWorkflow = wc.idWorkflow
                                    WHERE jobType = 3
                                    AND jobName LIKE '%Bot RPA%'
                                    AND idWFClass = @idWfClass
                                    AND jobEnabled = 0";

                // Only jobs still at jobEnabled = 0 match. A repeat call with a later time
                // therefore leaves the jobs enabled by the first call at their first time.
                if (idTask > 0) {
                    query += " AND t.idTask = @idTask";
                }

                dataProvider.ExecuteQuery(query);
                
            }

            // ExecuteQuery's result is not read, so true is returned even when no row matched.
            return true;

        }


        /// <summary>
        /// Returns the idJob of each job that EnableAsyncRpaJobsByTask would update for the same
        /// idWFClass and idTask, because its WHERE clause and optional task filter are the same.
        /// nextRunTime does not change which rows match.
        /// </summary>
        internal DataTable GetAsyncRpaJobsByTask(int idWFClass, int idTask, DateTime nextRunTime)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                if (idTask > 0)
                {
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                }
                dataProvider.AddParameter("@idWfClass", EDataType.Int, 0, idWFClass);
                dataProvider.AddParameter("@enabled", EDataType.Boolean, 0, 1);
                dataProvider.AddParameter("@nextRunTime", EDataType.DateTime, 0, nextRunTime);

                string query = @"SELECT j.idJob
                                    FROM JOB j
                                    LEFT OUTER JOIN WORKITEM w ON w.idWorkItem = j.idWorkItem
                                    LEFT OUTER JOIN WFCASE wc ON j.idCase = wc.idCase
                                    LEFT OUTER JOIN TASK t ON w.idTask = t.idTask
                                    LEFT OUTER JOIN WORKFLOW wf ON wf.idWorkflow = wc.idWorkflow
                                    WHERE jobType = 3
                                    AND jobName LIKE '%Bot RPA%'
                                    AND idWFClass = @idWfClass
                                    AND jobEnabled = 0";

                if (idTask > 0)
                {
                    query += " AND t.idTask = @idTask";
                }

                // The result has one column, idJob, and it is empty when nothing matches.
                return dataProvider.RunQuery(query, "JOB").Tables["JOB"];
            }
        }

        /// <summary>
        /// Loads one custom job by its Guid through the shared adapter.
        /// </summary>
        internal CJob GetCustomJob(Guid id)
        {
            return _customJobDA.GetCustomJob(id);
        }

        /// <summary>
        /// Removes every CUSTOMJOBDATA row for the given job Guid and leaves any JOB row untouched.
        /// </summary>
        internal void DeleteCustomJobData(Guid id)
        {
            const string cStrQuery = "DELETE FROM CUSTOMJOBDATA WHERE guidJob = @guidJob";

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, id);
                dataProvider.RunQuery(cStrQuery);
            }
        }

        /// <summary>
        /// One adapter per JobManagementDA instance, shared by GetJobs, GetRpaJobs and
        /// GetCustomJob.
        /// </summary>
        private readonly CustomJobAdapterDA _customJobDA = new CustomJobAdapterDA();
	}
}
