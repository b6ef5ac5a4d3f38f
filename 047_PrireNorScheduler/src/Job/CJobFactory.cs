using PrireNor.Scheduler.Job.DA;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System;
using System.Diagnostics;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Factory for creating the different kind of scheduler, jobs job steps and job schedules
    /// </summary>
    class CJobFactory
    {
        /// <summary>
        /// Creates the job.
        /// </summary>
        /// <param name="eJobContentType">Type of the job content.</param>
        /// <param name="idJob">The id job.</param>
        /// <returns></returns>
        internal static CJob CreateJob(JobContentType eJobContentType, int idJob)
        {
            // The result starts null so that an unmatched content type reaches the assert below
            // with no object; only Internal and Custom map to a class.
            CJob oJob = null;

            // Internal maps to the built-in job class and Custom to the user-defined one; a new
            // content type must be added to every factory method here.
            if (eJobContentType == JobContentType.Data)
                oJob = new CInternalJob(idJob);
            else if (eJobContentType == JobContentType.Metadata)
                oJob = new CCustomJob(idJob);
            else
                Trace.Assert(false);

            // For an unmatched content type oJob is still null, so this line throws a
            // NullReferenceException after the failed assert rather than returning null.
            Trace.Assert(oJob.ContentType == eJobContentType);
            // The returned object's ContentType always equals the requested content type when this
            // line is reached.
            return oJob;
        }


        /// <summary>
        /// Creates the job.
        /// </summary>
        /// <param name="eJobContentType">Type of the job content.</param>
        /// <param name="idJob">The id job.</param>
        /// <param name="sName">Name of the s.</param>
        /// <param name="sDescription">The s description.</param>
        /// <param name="eJobType">Type of the job.</param>
        /// <param name="dCreationDate">The d creation date.</param>
        /// <param name="bJobEnabled">if set to <c>true</c> [b job enabled].</param>
        /// <param name="idCreatorUser">The id creator user.</param>
        /// <param name="dNextRunTime">The d next run time.</param>
        /// <param name="iProcessId">The i process Id.</param>
        /// <param name="idWorkitem">The Id workitem.</param>
        /// <returns></returns>
        internal static CJob CreateJob(JobContentType eJobContentType, int idJob, string sName,
                                                        string sDescription, JobType eJobType, DateTime dCreationDate,
                                                        bool bJobEnabled, int idCreatorUser, DateTime dNextRunTime,
                                                        int iProcessId, long idWorkitem)
        {

            // Same dispatch as the id-only overload, but the job is built from values already
            // loaded, so no further lookup is needed to fill its fields.
            CJob oJob = null;

            if (eJobContentType == JobContentType.Data)
                oJob = new CInternalJob(idJob, sName, sDescription, eJobType, dCreationDate,
                            bJobEnabled, idCreatorUser, dNextRunTime, iProcessId, idWorkitem);
            else if (eJobContentType == JobContentType.Metadata)
                oJob = new CCustomJob(idJob, sName, sDescription, eJobType, dCreationDate, bJobEnabled,
                            idCreatorUser, dNextRunTime, iProcessId, idWorkitem);
            else
                Trace.Assert(false);

            // Checks that the subclass set its content type during construction; a mismatch means
            // the factory branch and the class disagree.
            Trace.Assert(oJob.ContentType == eJobContentType);
            return oJob;
        }

        /// <summary>
        /// Creates the job schedule.
        /// </summary>
        /// <param name="jobContentType">Type of the job content.</param>
        /// <param name="idJobSchedule">The id job schedule.</param>
        /// <returns></returns>
        internal static CJobSchedule CreateJobSchedule(JobContentType jobContentType, int idJobSchedule)
        {
            // Schedules follow the same Internal or Custom split as jobs, so a schedule must be
            // created with the content type of its job.
            CJobSchedule oSchedule = null;

            if (jobContentType == JobContentType.Data)
                oSchedule = new CInternalJobSchedule(idJobSchedule);
            else if (jobContentType == JobContentType.Metadata)
                oSchedule = new CCustomJobSchedule(idJobSchedule);
            else
                Trace.Assert(false);

            // An unmatched content type leaves oSchedule null and this dereference throws after
            // the assert.
            Trace.Assert(oSchedule.ContentType == jobContentType);
            return oSchedule;

        }

        /// <summary>
        /// Creates a job schedule using the values
        /// </summary>
        /// <param name="jobContentType"> The content type of the job schedule</param>
        /// <param name="idJobSchedule"> The job schedule ID</param>
        /// <param name="idJob"> The job ID</param>
        /// <param name="sSchName"> The name </param>
        /// <param name="bSchRecurring"> It indicates if the schedule if recurring</param>
        /// <param name="dSchStartDate"> The start date for the schedule</param>
        /// <param name="iOccurs"> The occurs of the schedule</param>
        /// <param name="iSchType"> The schedule type </param>
        /// <returns></returns>
        internal static CJobSchedule CreateJobSchedule(JobContentType jobContentType, int idJobSchedule, int idJob, string sSchName,
                                                        bool bSchRecurring, DateTime dSchStartDate, int iOccurs, SchType iSchType)
        {
            // Builds a schedule from stored values; idJob ties it to its job, and the content type
            // must match that job's.
            CJobSchedule oSchedule = null;

            if (jobContentType == JobContentType.Data)
                oSchedule = new CInternalJobSchedule(idJobSchedule, idJob, sSchName, bSchRecurring, dSchStartDate, iOccurs, iSchType);
            else if (jobContentType == JobContentType.Metadata)
                oSchedule = new CCustomJobSchedule(idJobSchedule, idJob, sSchName, bSchRecurring, dSchStartDate, iOccurs, iSchType);
            else
                Trace.Assert(false);

            // Guards that the schedule subclass set its content type in InitializeMembersInternal.
            Trace.Assert(oSchedule.ContentType == jobContentType);
            return oSchedule;
        }

        /// <summary>
        /// Creates the job step.
        /// </summary>
        /// <param name="jobContentType">Type of the job content.</param>
        /// <param name="idJobStep">The id job step.</param>
        /// <returns></returns>
        internal static CJobStep CreateJobStep(JobContentType jobContentType, int idJobStep)
        {
            // Steps use the same split, so each step gets the data access object of its content
            // type.
            CJobStep oJobStep = null;

            if (jobContentType == JobContentType.Data)
                oJobStep = new CInternalJobStep(idJobStep);
            else if (jobContentType == JobContentType.Metadata)
                oJobStep = new CCustomJobStep(idJobStep);
            else
                Trace.Assert(false);
            // A null oJobStep here means the content type had no branch above; the dereference
            // then throws.
            Trace.Assert(oJobStep.ContentType == jobContentType);
            return oJobStep;
        }

        /// <summary>
        /// Creates the job step.
        /// </summary>
        /// <param name="jobContentType">Type of the job content.</param>
        /// <param name="idJobStep">The id job step.</param>
        /// <param name="idJob">The id job.</param>
        /// <param name="sName">Name of the s.</param>
        /// <param name="sDescription">The s description.</param>
        /// <param name="sCode">The s code.</param>
        /// <param name="idRunAsUser">The id run as user.</param>
        /// <param name="iOrder">The i order.</param>
        /// <param name="OnStepSuccess">if set to <c>true</c> [on step success].</param>
        /// <param name="OnStepFailure">if set to <c>true</c> [on step failure].</param>
        internal static CJobStep CreateJobStep(JobContentType jobContentType, int idJobStep, int idJob, string sName, string sDescription, string sCode, int idRunAsUser, int iOrder,
            OnEndStep OnStepSuccess, OnEndStep OnStepFailure)
        {
            // Same as the id-only step overload but with the step's stored fields, including its
            // run order and end-of-step actions.
            CJobStep oJobStep = null;

            if (jobContentType == JobContentType.Data)
                oJobStep = new CInternalJobStep(idJobStep, idJob, sName, sDescription, sCode, idRunAsUser, iOrder, OnStepSuccess, OnStepFailure);
            else if (jobContentType == JobContentType.Metadata)
                oJobStep = new CCustomJobStep(idJobStep, idJob, sName, sDescription, sCode, idRunAsUser, iOrder, OnStepSuccess, OnStepFailure);
            else
                Trace.Assert(false);
            // Checks that the constructed step reports the requested content type.
            Trace.Assert(oJobStep.ContentType == jobContentType);
            return oJobStep;
        }

        /// <summary>
        /// Overload for steps bound to a rule, identified by RuleGuid; otherwise identical to the
        /// overload above.
        /// </summary>
        internal static CJobStep CreateJobStep(JobContentType jobContentType, int idJobStep, int idJob, string sName, string sDescription, string sCode, 
            int idRunAsUser, int iOrder, OnEndStep OnStepSuccess, OnEndStep OnStepFailure, Guid RuleGuid)
        {
            CJobStep oJobStep = null;

            if (jobContentType == JobContentType.Data)
                oJobStep = new CInternalJobStep(idJobStep, idJob, sName, sDescription, sCode, idRunAsUser, iOrder, OnStepSuccess, OnStepFailure, RuleGuid);
            else if (jobContentType == JobContentType.Metadata)
                oJobStep = new CCustomJobStep(idJobStep, idJob, sName, sDescription, sCode, idRunAsUser, iOrder, OnStepSuccess, OnStepFailure, RuleGuid);
            else
                Trace.Assert(false);
            // Same content type check as the other step overloads.
            Trace.Assert(oJobStep.ContentType == jobContentType);
            return oJobStep;
        }
        /// <summary>
        /// Creates the job DAO.
        /// </summary>
        /// <param name="jobContentType">Type of the job content.</param>
        /// <returns></returns>
        internal static CJobAdapterDA CreateJobDA(JobContentType jobContentType)
        {
            // Returns a data access object with no entity behind it, for queries that span jobs of
            // one content type.
            CJobAdapterDA oJobDA = null;

            if (jobContentType == JobContentType.Data)
                oJobDA = new CInternalJobDA();
            else if (jobContentType == JobContentType.Metadata)
                oJobDA = new CCustomJobDA();
            else
                Trace.Assert(false);

            // The data access object must report the same content type it was created for.
            Trace.Assert(oJobDA.ContentType == jobContentType);
            return oJobDA;
        }



        /// <summary>
        /// Creates the job schedule DA.
        /// </summary>
        /// <param name="jobContentType">Type of the job content.</param>
        /// <returns></returns>
        internal static CJobScheduleAdapterDA CreateJobScheduleDA(JobContentType jobContentType)
        {
            // Schedule data access object for the given content type, matching the class each
            // schedule creates for itself.
            CJobScheduleAdapterDA oJobScheduleDA = null;

            if (jobContentType == JobContentType.Data)
                oJobScheduleDA = new CInternalJobScheduleDA();
            else if (jobContentType == JobContentType.Metadata)
                oJobScheduleDA = new CCustomJobScheduleDA();
            else
                Trace.Assert(false);

            // A null result from an unmatched content type throws here after the assert.
            Trace.Assert(oJobScheduleDA.ContentType == jobContentType);
            return oJobScheduleDA;
        }

        /// <summary>
        /// Creates the job step DA.
        /// </summary>
        /// <param name="jobContentType">Type of the job content.</param>
        /// <returns></returns>
        internal static CJobStepAdapterDA CreateJobStepDA(JobContentType jobContentType)
        {
            // Step data access object for the given content type.
            CJobStepAdapterDA jobStepDA = null;

            if (jobContentType == JobContentType.Data)
                jobStepDA = new CInternalJobStepDA();
            else if (jobContentType == JobContentType.Metadata)
                jobStepDA = new CCustomJobStepDA();
            else
                Trace.Assert(false);
            // Guards that the step data access object matches the requested content type.
            Trace.Assert(jobStepDA.ContentType == jobContentType);
            return jobStepDA;
        }


        /// <summary>
        /// Creates the improved job data acces object.
        /// </summary>
        /// <param name="eJobContentType">Type of the e job content.</param>
        /// <returns>The default data access object based on de content type provided</returns>
        internal static CJobAdapterDA CreateJobDAImproved(JobContentType eJobContentType)
        {
            // Same dispatch as CreateJobDA, but with the Improved data access classes; both return
            // CJobAdapterDA, so callers choose which to use.
            CJobAdapterDA oJobDA = null;

            if (eJobContentType == JobContentType.Data)
                oJobDA = new CInternalJobDAImproved();
            else if (eJobContentType == JobContentType.Metadata)
                oJobDA = new CCustomJobDAImproved();
            else
                Trace.Assert(false);

            // Checks the Improved class reports the requested content type.
            Trace.Assert(oJobDA.ContentType == eJobContentType);
            return oJobDA;
        }
    }
}
