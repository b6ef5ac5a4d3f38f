/*
 * Data access for jobs stored in the JOB table family with content type Data. It sets up the base
 * CJobAdapterDA with its own job-fetch procedure and no running-jobs temporary table. The added
 * methods work on single JOB rows by integer id: they read the background job id, record it with
 * an optional next run time, and disable a job. Provider errors are rethrown as
 * CSchedulerException.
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
    /// <summary>
    /// This handles the Job Information
    /// </summary>
    public class CInternalJobDAImproved : CJobAdapterDA
    {
        #region Class Constructor

        /// <summary>
        /// Passes true to the base constructor; what that value controls is decided in
        /// CJobAdapterDA.
        /// </summary>
        public CInternalJobDAImproved()
            : base(true)
        {
        }
        #endregion

        #region Custom methods

        /// <summary>
        /// Returns an empty string, not null, when the job row is missing or the column is null, so
        /// callers should test for emptiness rather than null.
        /// </summary>
        public string GetBackgroundJob(int jobId)
        {
            object workItemId = null;
            string res = "";

            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();

                string sql = "SELECT backgroundJobId FROM JOB WHERE idJob = @idJob";

                dataProvider.AddParameter("@idJob", EDataType.Int, 0, jobId);

                workItemId = dataProvider.RunQueryScalar(sql);

                if (workItemId != DBNull.Value && workItemId != null)
                    res = (Convert.ToString(workItemId));

                return res;
            }
            catch (ProviderException ex)
            {
                throw (new CSchedulerException(CSchedulerException.ENumberError.CSchDaCannotGetJob, ex.Message, ex));
            }
        }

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

                // Only null takes the flagged branch; an empty string is bound as a value with
                // size 0.
                if (backgroundJobId != null)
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

        protected override void InitializeMembersInternal()
        {
            m_eContentType = JobContentType.Data;

            m_sDBJobTableName = "JOB";
            m_sDBJobDataTableName = null;
            m_sDBJobStepTableName = "JOBSTEP";
            m_sDBJobScheduleTableName = "JOBSCHEDULE";
            m_sDBJobLogTableName = "JOBLOG";

            // Sets the temporary table name to null and _dropSPJobTempTable to false; how these
            // two are used is decided in CJobAdapterDA.
            m_sDBGetJobSPName = "spBA_WFE_GetNextIntJobs_Hash";
            m_sDBSPJobTempTableName = null;
            _dropSPJobTempTable = false;
        }
        #endregion
    }
}
