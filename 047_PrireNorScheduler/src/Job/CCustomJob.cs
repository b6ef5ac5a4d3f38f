using System;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using System.Diagnostics;
using PrireNor.Scheduler.Job.DA;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Class for a custom Job
    /// </summary>
    public class CCustomJob : CJobAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CCustomJob"/> class.
        /// </summary>
        internal CCustomJob(int idJob)
            : base(idJob)
        {
            // A user-defined job must have job type Custom; the base constructor sets m_eType, so
            // this runs after it.
            Trace.Assert(this.m_eType == JobType.User);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CCustomJob"/> class.
        /// </summary>
        internal CCustomJob(int idJob, string sName, string sDescription, JobType eJobType, DateTime dCreationDate,
            bool bJobEnabled, int idCreatorUser, DateTime dNextRunTime, int iProcessId, long idWorkitem)
            : base(idJob, sName, sDescription, eJobType, dCreationDate, bJobEnabled, idCreatorUser, dNextRunTime, iProcessId, idWorkitem)
        {
            // Same type rule when the job is built from stored values.
            Trace.Assert(this.m_eType == JobType.User);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CCustomJob"/> class.
        /// </summary>
        /// <param name="idJob">The id job.</param>
        /// <param name="sName">Name of the s.</param>
        /// <param name="sDescription">The s description.</param>
        /// <param name="eJobType">Type of the e job.</param>
        /// <param name="dCreationDate">The d creation date.</param>
        /// <param name="bJobEnabled">if set to <c>true</c> [b job enabled].</param>
        /// <param name="idCreatorUser">The id creator user.</param>
        /// <param name="idSuccessRule">The id success rule.</param>
        /// <param name="idFailureRule">The id failure rule.</param>
        /// <param name="dNextRunTime">The d next run time.</param>
        /// <param name="iProcessId">The i process Id.</param>
        /// <param name="idWorkitem">The Id workitem.</param>
        /// <param name="guidJob">The Unique ID of the job in BPM database.</param>
        /// <param name="guidSuccessRule">The unique ID of the rule used in success events</param>
        /// <param name="guidFailureRule">The unique ID of the rule used in failure events</param>
        internal CCustomJob(int idJob, string sName, string sDescription, JobType eJobType, DateTime dCreationDate,
            bool bJobEnabled, int idCreatorUser, int idSuccessRule, int idFailureRule, DateTime dNextRunTime, int iProcessId, 
            long idWorkitem, Guid guidJob, Guid? guidSuccessRule, Guid? guidFailureRule)
            : base(idJob, sName, sDescription, eJobType, dCreationDate, bJobEnabled, idCreatorUser, idSuccessRule, idFailureRule,
                dNextRunTime, iProcessId, idWorkitem, guidJob, guidSuccessRule, guidFailureRule)
        {
            // Overload that also carries rule ids and unique ids for the job and its success and
            // failure rules; those rule ids may be null.
            Trace.Assert(this.m_eType == JobType.User);
        }


        /// <summary>
        /// Initializes the members internal for the object.
        /// </summary>
        protected override void InitializeMembersInternal()
        {
            // The job keeps its own data access objects for itself, its steps and its schedules,
            // all of the Custom kind so reads and writes stay in the user-defined tables.
            m_oJobDA = new CCustomJobDA();
            m_oJobStepDA = new CCustomJobStepDA();
            m_oJobScheduleDA = new CCustomJobScheduleDA();
            // This value is what the factory asserts against after construction.
            this.m_eContentType = JobContentType.Metadata;
        }
    }
}
