/*
 * Data access for jobs stored in the CUSTOMJOB tables. InitializeMembersInternal points the base
 * CJobAdapterDA at those tables, a job-fetch procedure and a running-jobs table, with content type
 * Metadata. The two added methods read and write the background job id kept in CUSTOMJOBDATA for
 * each job, keyed by the job's Guid. Provider errors are rethrown as CSchedulerException.
 */
using System;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using PrireNor.Defs;
using PrireNor.Scheduler.Job;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Scheduler.Job.DA
{
    public class CCustomJobDA : CJobAdapterDA
    {
        /// <summary>
        /// Passes false to the base constructor; what that value controls is decided in
        /// CJobAdapterDA.
        /// </summary>
        public CCustomJobDA() : base(false)
        {
        }

        protected override void InitializeMembersInternal()
        {
            m_eContentType = JobContentType.Metadata;

            m_sDBJobTableName = "CUSTOMJOB";
            m_sDBJobDataTableName = "CUSTOMJOBDATA";
            m_sDBJobStepTableName = "CUSTOMJOBSTEP";
            m_sDBJobScheduleTableName = "CUSTOMJOBSCHEDULE";
            m_sDBJobLogTableName = "CUSTOMJOBLOG";

            m_sDBGetJobSPName = "spBA_WFE_GetNextCstJobsForRun";
            m_sDBSPJobTempTableName = "CUSTOMJOBRUNNING";
        }

        /// <summary>
        /// Returns the stored background job id as text, or null when no row exists or the column
        /// is null; only a ProviderException is wrapped.
        /// </summary>
        public string GetBackgroundJob(Guid jobId)
        {
            object backgroundJobId = null;

            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();

                string sql = "SELECT backgroundJobId FROM CUSTOMJOBDATA WHERE guidJob = @guidJob";

                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, jobId);

                backgroundJobId = dataProvider.RunQueryScalar(sql);

                if (backgroundJobId != DBNull.Value && backgroundJobId != null)
                    return (Convert.ToString(backgroundJobId));
                else
                    return (null);
            }
            catch (ProviderException ex)
            {
                throw (new CSchedulerException(CSchedulerException.ENumberError.CSchDaCannotGetJob, ex.Message, ex));
            }
        }

        /// <summary>
        /// Inserts a CUSTOMJOBDATA row when none exists for the Guid and updates the existing row
        /// otherwise; a preliminary COUNT query chooses between the INSERT held in sql and a built
        /// UPDATE.
        /// </summary>
        public override void UpdatePrirenorJobLog(object jobId, DateTime? dNextRunTime, string backgroundJobId)
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                string sql = "INSERT INTO CUSTOMJOBDATA (guidJob, jobNextRunTime, backgroundJobId) VALUES (@guidJob, @jobNextRunTime, @backgroundJobId)";

                // jobId may be a Guid or its text form, since it is parsed from ToString();
                // anything else throws a FormatException that is not wrapped. It is bound here
                // because the COUNT query below uses it.
                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, Guid.Parse(jobId.ToString()));

                if (Convert.ToInt32(dataProvider.RunQueryScalar("SELECT COUNT(*) FROM CUSTOMJOBDATA WHERE guidJob = @guidJob")) > 0)
                {
                    var query = new StringBuilder();

                    query.Append("UPDATE CUSTOMJOBDATA SET backgroundJobId = @backgroundJobId");
                    // On update, the next run time changes only when a value is given;
                    // DateTime.MinValue is passed with the boolean flag set, the same flag the
                    // insert path uses together with a null value.
                    if ((dNextRunTime != null))
                    {
                        query.Append(", jobNextRunTime = @jobNextRunTime");
                        dataProvider.AddParameter("@jobNextRunTime", EDataType.DateTime, 4, dNextRunTime == null || (DateTime)dNextRunTime == DateTime.MinValue, dNextRunTime); //jump the conversion error
                    }

                    query.Append(" WHERE guidJob = @guidJob");

                    sql = query.ToString();
                }
                else
                {
                    // A new row always gets the flagged null next run time, whatever dNextRunTime
                    // holds.
                    dataProvider.AddParameter("@jobNextRunTime", EDataType.DateTime, 4, true, null);
                }

                // A null id is passed with the flag set and size 1; any other string, including an
                // empty one, uses its own length as the parameter size.
                if (backgroundJobId != null)
                {
                    dataProvider.AddParameter("@backgroundJobId", EDataType.VarChar, backgroundJobId.Length, backgroundJobId);
                }
                else
                {
                    dataProvider.AddParameter("@backgroundJobId", EDataType.VarChar, 1, true, backgroundJobId);
                }

                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, Guid.Parse(jobId.ToString()));

                dataProvider.ExecuteQuery(sql);
            }
            catch (ProviderException ex)
            {
                throw (new CSchedulerException(CSchedulerException.ENumberError.CSchDaCannotGetJob, ex.Message, ex));
            }
        }
    }
}
