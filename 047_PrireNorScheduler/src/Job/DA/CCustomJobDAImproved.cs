/*
 * Data access for jobs stored in the CUSTOMJOB tables. It sets up the base CJobAdapterDA with
 * content type Metadata, its own job-fetch procedure and no running-jobs temporary table.
 * GetBackgroundJob and UpdatePrirenorJobLog read and write the background job id kept in
 * CUSTOMJOBDATA for each job Guid, inserting a row when none exists and updating it otherwise.
 * Provider errors are rethrown as CSchedulerException.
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
    public class CCustomJobDAImproved : CJobAdapterDA
    {
        #region Class Constructor

        /// <summary>
        /// Passes false to the base constructor; what that value controls is decided in
        /// CJobAdapterDA.
        /// </summary>
        public CCustomJobDAImproved() : base(false)
        {
        }

        #endregion

        #region Custom methods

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
        /// A COUNT query on the Guid decides whether the INSERT held in sql or a built UPDATE runs.
        /// </summary>
        public override void UpdatePrirenorJobLog(object jobId, DateTime? dNextRunTime, string backgroundJobId)
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                string sql = "INSERT INTO CUSTOMJOBDATA (guidJob, jobNextRunTime, backgroundJobId) VALUES (@guidJob, @jobNextRunTime, @backgroundJobId)";

                // jobId may be a Guid or its text form, since it is parsed from ToString();
                // anything else throws a FormatException that is not wrapped. It is bound first
                // because the COUNT query uses it.
                dataProvider.AddParameter("@guidJob", EDataType.Guid, 0, Guid.Parse(jobId.ToString()));

                if (Convert.ToInt32(dataProvider.RunQueryScalar("SELECT COUNT(*) FROM CUSTOMJOBDATA WHERE guidJob = @guidJob")) > 0)
                {
                    var query = new StringBuilder();

                    query.Append("UPDATE CUSTOMJOBDATA SET backgroundJobId = @backgroundJobId");
                    // On update, the next run time changes only when a value is given;
                    // DateTime.MinValue is passed with the boolean flag set, the flag the insert
                    // path pairs with a null value.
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

                // Null and empty ids both take the flagged branch with size 1, so an empty string
                // is written the same way as null.
                if (!String.IsNullOrEmpty(backgroundJobId))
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

        #endregion

        #region Abstract Class Methods

        /// <summary>
        /// Besides the table names, sets the temporary table name to null and _dropSPJobTempTable
        /// to false; how these two are used is decided in CJobAdapterDA.
        /// </summary>
        protected override void InitializeMembersInternal()
        {
            m_eContentType = JobContentType.Metadata;

            m_sDBJobTableName = "CUSTOMJOB";
            m_sDBJobDataTableName = "CUSTOMJOBDATA";
            m_sDBJobStepTableName = "CUSTOMJOBSTEP";
            m_sDBJobScheduleTableName = "CUSTOMJOBSCHEDULE";
            m_sDBJobLogTableName = "CUSTOMJOBLOG";

            m_sDBGetJobSPName = "spBA_WFE_GetAllCstJobsForRun";
            m_sDBSPJobTempTableName = null;
            this._dropSPJobTempTable = false;
        }

        #endregion
    }
}
