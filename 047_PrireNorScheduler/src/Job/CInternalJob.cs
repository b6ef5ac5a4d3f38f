using System;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using System.Diagnostics;
using PrireNor.Scheduler.Job.DA;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Injection;
using Prirenor.Metadata.Configuration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Class for an internal Job
    /// </summary>
    public class CInternalJob : CJobAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CInternalJob"/> class.
        /// </summary>
        internal CInternalJob(int idJob)
            : base(idJob)
        {
            // A built-in job must be one of the three transaction or rule job types; the base
            // constructor has already set m_eType.
            Trace.Assert(this.m_eType == JobType.System || this.m_eType == JobType.Wait
                || this.m_eType == JobType.Alarm);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CInternalJob"/> class.
        /// </summary>
        /// <param name="idJob">The id job.</param>
        /// <param name="sName">Name of the s.</param>
        /// <param name="sDescription">The s description.</param>
        /// <param name="eJobType">Type of the e job.</param>
        /// <param name="dCreationDate">The d creation date.</param>
        /// <param name="bJobEnabled">if set to <c>true</c> [b job enabled].</param>
        /// <param name="idCreatorUser">The id creator user.</param>
        /// <param name="dNextRunTime">The d next run time.</param>
        /// <param name="iProcessId">The i process Id.</param>
        /// <param name="idWorkitem">The Id workitem.</param>
        internal CInternalJob(int idJob, string sName, string sDescription, JobType eJobType, DateTime dCreationDate,
            bool bJobEnabled, int idCreatorUser, DateTime dNextRunTime, int iProcessId, long idWorkitem)
            : base(idJob, sName, sDescription, eJobType, dCreationDate, bJobEnabled, idCreatorUser, dNextRunTime, iProcessId, idWorkitem)
        {
            // Same job type rule when built from stored values.
            Trace.Assert(this.m_eType == JobType.System || this.m_eType == JobType.Wait
                || this.m_eType == JobType.Alarm);
        }

        /// <summary>
        /// Initializes the members internal for the object.
        /// </summary>
        protected override void InitializeMembersInternal()
        {
            // Built-in jobs, steps and schedules go through the Internal data access classes.
            m_oJobDA = new CInternalJobDA();
            m_oJobStepDA = new CInternalJobStepDA();
            m_oJobScheduleDA = new CInternalJobScheduleDA();
            this.m_eContentType = JobContentType.Data;
        }

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        /// <returns></returns>
        public override bool Delete()
        {
            // The id is read before the base delete, in case that delete changes the instance.
            int jobId = this.Id;

            // The base delete runs first; the queued background task is removed afterwards
            // whatever result it returns.
            bool result = base.Delete();

            // Only the version 2 schema has a queued background task to remove; the version 1
            // action does nothing.
            ExecuteVersionSpecificCode(
                () => { RemoveJob(jobId); },
                () => { }                   
            );

            return result;
        }

        /// <summary>
        /// Picks one of two actions by the stored database version; only the exact string "2"
        /// selects actionV2, and any other value, blank or missing, selects actionV1.
        /// </summary>
        private static void ExecuteVersionSpecificCode(Action actionV2, Action actionV1)
        {
            string dbVersion = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.DataBaseVersion, null, false);

            if (!string.IsNullOrWhiteSpace(dbVersion) && dbVersion.Equals("2"))
            {
                actionV2.Invoke();
            }
            else
            {
                actionV1.Invoke();
            }
        }

        /// <summary>
        /// Looks up the background job id stored on the JOB row and asks the scheduler wrapper to
        /// remove it.
        /// </summary>
        private static void RemoveJob(long idJob)
        {
            IWrapperSchedulerExecution wrapperSchedulerExecution =
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service;

            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                dataProvider.AddParameter("@idJob", EDataType.Numeric, 0, idJob);

                // Reads the row of the job whose base delete has already run.
                string sqlRetrieveHangfireId = "SELECT backgroundJobId FROM JOB WHERE idJob = @idJob";
                string hangfireId = dataProvider.RunQueryScalar<string>(sqlRetrieveHangfireId, null);

                // No row or no stored background job id means there is nothing queued, so no
                // removal is attempted.
                if (!string.IsNullOrEmpty(hangfireId))
                {
                    wrapperSchedulerExecution.RemoveJob(hangfireId);
                }
            }
        }
    }
}
