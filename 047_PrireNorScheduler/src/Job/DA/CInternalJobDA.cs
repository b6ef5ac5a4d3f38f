/*
 * Data access for jobs stored in the JOB table family with content type Data.
 * InitializeMembersInternal gives the base CJobAdapterDA its table names, job-fetch procedure and
 * running-jobs table. The added methods work on single JOB rows by integer id: they read the
 * background job id, record it with an optional next run time, disable a job, and check whether a
 * job is enabled and joined to a work item. Provider errors are rethrown as CSchedulerException,
 * except in IsValidJob, which has no try block and lets them through.
 */
using System;
using System.Text;

using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;

using PrireNor.Defs;
using PrireNor.Scheduler.Job;

using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Scheduler.Execution;

namespace PrireNor.Scheduler.Job.DA
{
    public class CInternalJobDA : CJobAdapterDA
    {
        #region Class Constructor

        /// <summary>
        /// Passes true to the base constructor; what that value controls is decided in
        /// CJobAdapterDA.
        /// </summary>
        public CInternalJobDA() : base(true)
        {
        }

        #endregion

        #region Custom methods

        /// <summary>
        /// Returns backgroundJobId from JOB as text, or null when the job row is missing or the
        /// column is null.
        /// </summary>
        public string GetBackgroundJob(int jobId)
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();

                string sql = "SELECT backgroundJobId FROM JOB WHERE idJob = @idJob";

                dataProvider.AddParameter("@idJob", EDataType.Int, 0, jobId);

                object workItemId = dataProvider.RunQueryScalar(sql);

                if (workItemId != DBNull.Value && workItemId != null)
                    return (Convert.ToString(workItemId));
                else
                    return (null);
            }
            catch (ProviderException ex)
            {
                throw (new CSchedulerException(CSchedulerException.ENumberError.CSchDaCannotGetJob, ex.Message, ex));
            }
        }

        #region Anti - Hang

        /// <summary>
        /// Method that verifies if the job have a relationship with
        /// a valid case
        /// </summary>
        internal bool IsValidJob(int idJob)
        {
            // The using block disposes the provider when the method returns or throws.
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                //Check if the job exists
                string sql = "SELECT jobEnabled FROM JOB WHERE idJob = @idJob";
                dp.AddParameter("@idJob", EDataType.Int, 0, idJob);

                object result = dp.RunQueryScalar(sql);

                // A missing job throws InternalJobException, which is not wrapped in
                // CSchedulerException.
                if (result == DBNull.Value || result == null)
                    throw new InternalJobException("Job does not exist yet.");

                int jobEnabled = Convert.ToInt32(result);

                //Check if is a valid job with relationship
                string sqlD = "SELECT jobEnabled FROM JOB jb  " +
                              "INNER JOIN VWBA_WFE_WORKITEM wi ON jb.idWorkItem = wi.idWorkItem    " +
                              "WHERE jb.idJob = @idJob";

                dp.AddParameter("@idJob", EDataType.Int, 0, idJob);

                result = dp.RunQueryScalar(sqlD);
                // Only a null result counts as no match; a matching row whose jobEnabled is null
                // returns DBNull and still counts as found.
                int exists = result == null ? 0 : 1;

                // Both conditions must hold: jobEnabled 1 with no matching work item gives false,
                // and jobEnabled 0 gives false even when the work item exists.
                return jobEnabled > 0 && exists == 1;
            }
        }
        #endregion
        /// <summary>
        /// Updates only and never inserts, so for an unknown id the UPDATE changes no row.
        /// </summary>
        public override void UpdatePrirenorJobLog(object jobId, DateTime? dNextRunTime, string backgroundJobId)
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();

                StringBuilder query = new StringBuilder();

                query.Append("UPDATE JOB SET backgroundJobId = @backgroundJobId");
                // The next run time changes only when a value is given; DateTime.MinValue is
                // passed with the boolean flag set.
                if ((dNextRunTime != null))
                {
                    query.Append(", jobNextRunTime = @jobNextRunTime");
                    dataProvider.AddParameter("@jobNextRunTime", EDataType.DateTime, 4, dNextRunTime == null || (DateTime)dNextRunTime == DateTime.MinValue, dNextRunTime); //jump the conversion error
                }

                query.Append(" WHERE idJob = @jobId");

                // Null and empty ids both take the flagged branch with size 1.
                if (!String.IsNullOrEmpty(backgroundJobId))
                {
                    dataProvider.AddParameter("@backgroundJobId", EDataType.VarChar, backgroundJobId.Length, backgroundJobId);
                }
                else
                {
                    dataProvider.AddParameter("@backgroundJobId", EDataType.VarChar, 1, true, backgroundJobId);
                }

                // jobId arrives as an object and is bound as Int without any conversion here.
                dataProvider.AddParameter("@jobId", EDataType.Int, 0, jobId);

                dataProvider.RunQuery(query.ToString());
            }
            catch (ProviderException ex)
            {
                throw (new CSchedulerException(CSchedulerException.ENumberError.CSchDaCannotGetJob, ex.Message, ex));
            }
        }

        /// <summary>
        /// Sets a job as disabled
        /// </summary>
        /// <param name="jobId">Job id</param>
        public void DisableJob(int jobId)
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();

                // Disabling also clears backgroundJobId in the same statement.
                string sql = "UPDATE JOB SET jobEnabled = 0, backgroundJobId = null WHERE idJob = @jobId";

                dataProvider.AddParameter("@jobId", EDataType.Int, 0, jobId);

                dataProvider.RunQuery(sql);
            }
            catch (ProviderException ex)
            {
                throw (new CSchedulerException(CSchedulerException.ENumberError.CSchDaCannotGetJob, ex.Message, ex));
            }
        }

        #endregion

        #region Abstract Class Methods

        /// <summary>
        /// Sets the JOB tables, content type Data, no job data table, and JOBRUNNING as the
        /// running-jobs table.
        /// </summary>
        protected override void InitializeMembersInternal()
        {
            m_eContentType = JobContentType.Data;

            m_sDBJobTableName = "JOB";
            m_sDBJobDataTableName = null;
            m_sDBJobStepTableName = "JOBSTEP";
            m_sDBJobScheduleTableName = "JOBSCHEDULE";
            m_sDBJobLogTableName = "JOBLOG";

            m_sDBGetJobSPName = "spBA_WFE_GetNextIntJobsForRun";
            m_sDBSPJobTempTableName = "JOBRUNNING";
        }

        #endregion
    }
}
