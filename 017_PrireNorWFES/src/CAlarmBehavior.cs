/*
 * Base for objects that turn alarm definitions into scheduled jobs and keep them in sync with the
 * job store, an optional background scheduler and the alarm job log. Subclasses supply the sender,
 * organization and public alarm operations, and call the protected helpers. addJob builds a job
 * from the alarm and the sender, adds one step and one schedule, then registers a background job.
 * removeJob, enableJob, disableJob and reassignJob look up an existing job by id. getRecurrTime
 * and getStartDate work out the timing values that addJob needs. The log helpers pass straight
 * through to alarmBehaviorDA, which a subclass must assign before calling them.
 */
using System;
using System.Data;
using System.Collections;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Globalization.TimeZone;
using PrireNor.WFES.Alarms;
using PrireNor.Scheduler;
using PrireNor.Defs;
using PrireNor.WFES.DA;
using Prirenor.Interfaces.Jobs;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.Scheduler;
using Prirenor.DA;
using Prirenor.Metadata.Configuration;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.VOs;
using Prirenor.Injection.Factories;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using JobType = Prirenor.Interfaces.Jobs.JobType;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;

namespace PrireNor.WFES
{
    /// <summary>
    /// Base class for alarm behaviors
    /// </summary>
    public abstract class CAlarmBehavior
    {
        /// <summary>
        /// Sender
        /// </summary>
        protected abstract object Sender { get; }

        /// <summary>
        /// Assignees
        /// </summary>
        protected abstract ArrayList Assignees { get; }

        /// <summary>
        /// Creator
        /// </summary>
        protected abstract int CreatorUserId { get; }

        /// <summary>
        /// Organization
        /// </summary>
        protected abstract Organization.COrganization Organization { get; }


        /// <summary>
        /// Data access for the alarm job log and its recipient log. It is never assigned here, so
        /// every log helper throws until a subclass constructor sets it.
        /// </summary>
        protected CAlarmBehaviorDA alarmBehaviorDA;

        /// <summary>
        /// Guard for subclass Dispose implementations, so that a second call does nothing.
        /// </summary>
        protected bool disposed;

        public abstract void registerAlarms();

        public abstract void unregisterAlarms();

        public abstract void reassignAlarms();

        public abstract ArrayList getAlarms();

        public abstract long countJobAlarmByWorkitem();

        public abstract void enableJob(CAlarm alarm);

        public abstract void disableJob(CAlarm alarm);

        public abstract void Dispose();

        /// <summary>
        /// Adds the job.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        /// <param name="dtStartDate">The dt start date.</param>
        /// <param name="iRecurrTime">The i recurr time.</param>
        /// <param name="sJobCode">The s job code.</param>
        /// <param name="sJobName">Name of the s job.</param>
        /// <param name="sJobDescription">The s job description.</param>
        /// <param name="sJobStepName">Name of the s job step.</param>
        /// <param name="sJobStepDescription">The s job step description.</param>
        /// <param name="sScheduleName">Name of the s schedule.</param>
        /// <param name="currentDateTime">The current date time.</param>
        protected int addJob(CAlarm alarm, DateTime dtStartDate, int iRecurrTime,
            string sJobCode, string sJobName, string sJobDescription, string sJobStepName,
            string sJobStepDescription, string sScheduleName, DateTime currentDateTime)
        {
            // Stays 0 when alarm is null, so callers get job id 0 and no job is created.
            int iResult = 0;

            if (alarm != null)
            {
                // Create the job model
                var manager = new CJobManager();

                // A process sender gives processId = its Id and workItemId = -1. A work item
                // sender gives workItemId = its Id, and the next branch fills processId from its
                // Process, for example work item 42 in case 7 gives 7 and 42. Any other sender, or
                // null, leaves both at -1.
                int processId = (Sender != null && Sender is CProcess) ? ((CProcess)Sender).Id : -1;
                long workItemId = (Sender != null && Sender is CWorkItem) ? ((CWorkItem)Sender).Id : -1;
                if (processId == -1 && workItemId != -1)
                {
                    processId = ((CWorkItem)Sender).Process.Id;
                }

                // The job is created enabled, with no creator user and no next run or background
                // id; the schedule added below supplies the timing.
                var jobModel = new JobParameters(
                                            name: sJobName,
                                            description: sJobDescription,
                                            jobType: JobType.Alarm,
                                            creationDate: currentDateTime,
                                            jobEnabled: true,
                                            idCreatorUser: LanguageExt.Option<int>.None,
                                            caseId: processId,
                                            idWorkitem: workItemId,
                                            nextRunTime: null,
                                            backgroundJobId: null);

                // The schedule added below is recurring only when AlarmRecurrMode is not None.
                // iRecurrTime is passed through unchanged, including the -1 that getRecurrTime
                // returns for non-recurring alarms.
                var job = manager.CreateJob(jobModel);
                // The CJob returned by CreateJob is still used after the manager is disposed, to
                // add the step and schedule and to read its Id.
                manager.Dispose();

                //Create the job Steps
                job.AddJobStep(sJobStepName, sJobStepDescription, sJobCode, -1, 1, OnEndStep.QuitWithSuccess, OnEndStep.QuitWithFailure);

                //Create the job Schedule
                job.AddJobSchedule(sScheduleName, alarm.AlarmRecurrMode != EAlarmRecurrMode.None, dtStartDate, iRecurrTime, alarm.SchType);

                //get the job Id
                iResult = job.Id;

                // Register Background job to Hangfire system if its configured
                RegisterBackgroundJob(job, dtStartDate);
            }

            // Gives the id of the job that was created, or 0 for a null alarm. Callers store it in
            // the alarm job log.
            return iResult;
        }

        /// <param name="iJobId">Id of the job</param>
        protected void removeJob(int iJobId)
        {
            // Deletes the job from the job store and then its background entry. Any exception,
            // including one from GetJob for an unknown id, is caught and discarded, so the caller
            // sees no sign of failure.
            var manager = new CJobManager();
            try
            {
                CJob job = manager.GetJob(iJobId);
                manager.Dispose();

                job.Delete();
                DeleteBackgroundJob(iJobId);
            }
            catch { }
        }

        /// <param name="iJobId">Id of the job</param>
        protected void enableJob(int iJobId)
        {
            // Marks the job enabled and saves it, then registers the background job again,
            // starting at the job's stored NextRunTime. Errors are swallowed in the same way as in
            // removeJob.
            var manager = new CJobManager();
            try
            {
                CJob job = manager.GetJob(iJobId);
                manager.Dispose();

                job.SetEnabled(true);
                job.Update();
                RegisterBackgroundJob(job, job.NextRunTime);
            }
            catch { }
        }

        /// <param name="iJobId">Id of the job</param>
        protected void disableJob(int iJobId)
        {
            // The opposite of enableJob: it saves the job as disabled and removes its background
            // entry, so neither scheduler runs it. Errors are swallowed.
            var manager = new CJobManager();
            try
            {
                CJob job = manager.GetJob(iJobId);
                manager.Dispose();

                job.SetEnabled(false);
                job.Update();
                DeleteBackgroundJob(iJobId);
            }
            catch { }
        }

        /// <param name="iJobId">Id of the job</param>
        protected void reassignJob(int iJobId, string sJobCode)
        {
            // Replaces the job's step command with sJobCode through CJob.reassignJob. Errors are
            // swallowed.
            var manager = new CJobManager();
            try
            {
                CJob job = manager.GetJob(iJobId);
                manager.Dispose();

                job.reassignJob(sJobCode);
            }
            catch { }
        }

        /// <summary>
        /// Records which job serves which alarm for a definition, task, process and work item.
        /// Lookups through getAlarmJobEntry must later pass the same key values to find the row.
        /// </summary>
        protected int addToAlarmJobLog(int iJobId, int iAlarmId, DateTime dtRegisterDate, int iProcDefId, int iTaskId, int iProcId, long idWorkitem)
        {
            return alarmBehaviorDA.addToAlarmJobLog(iJobId, iAlarmId, dtRegisterDate, iProcDefId, iTaskId, iProcId, idWorkitem);
        }

        /// <summary>
        /// Returns the job id logged for this key. removeJob, enableJob and disableJob take that
        /// id.
        /// </summary>
        protected int getAlarmJobEntry(int iAlarmId, int iProcDefId, int iTaskId, int iProcId, long idWorkitem)
        {
            return alarmBehaviorDA.getAlarmJobEntry(iAlarmId, iProcDefId, iTaskId, iProcId, idWorkitem);
        }

        /// <param name="idWorkitem">workItemId</param>
        protected System.Collections.Generic.List<int> getAdhocAlarmJobEntries(int iProcId, long idWorkitem)
        {
            return alarmBehaviorDA.getAdhocAlarmJobEntries(iProcId, idWorkitem);
        }

        protected void addToAlarmJobRecipientLog(int iAlarmJobLogId, int iJobId, int iAlarmId, string sRecipientIds)
        {
            alarmBehaviorDA.addToAlarmJobRecipientLog(iAlarmJobLogId, iJobId, iAlarmId, sRecipientIds);
        }

        protected void updateAlarmJobRecipientLog(int iAlarmId, int iAlarmJobId, string sRecipientIds)
        {
            alarmBehaviorDA.updateAlarmJobRecipientLog(iAlarmId, iAlarmJobId, sRecipientIds);
        }

        protected int getRecurrTime(CAlarm alarm, int iEstimatedDuration)
        {
            // Stays -1 for a null alarm, for None and for any unknown mode. EachRecurrTime uses
            // the alarm's own interval, and EachTaskOrProcessTime reuses the estimated duration,
            // so a 5-unit task repeats every 5.
            int iRecurrTime = -1;

            if (alarm != null)
            {
                switch (alarm.AlarmRecurrMode)
                {
                    case EAlarmRecurrMode.EachRecurrTime:
                        iRecurrTime = alarm.AlarmRecurrTime;
                        break;
                    case EAlarmRecurrMode.EachTaskOrProcessTime:
                        iRecurrTime = iEstimatedDuration;
                        break;
                    case EAlarmRecurrMode.None:
                    default:
                        iRecurrTime = -1;
                        break;
                }
            }

            return iRecurrTime;
        }

        protected DateTime getStartDate(CAlarm alarm, int iEstimatedDuration, int iExtendedEstimatedDuration)
        {
            // Works out the current time by passing DateTime.Now through ClientDateToServerDate
            // for the server's current Olson zone. It then calls the full overload with no user
            // preference.
            CTimeZoneManager manager = new CTimeZoneManager(string.Empty, OlsonTimeZone.CurrentTimeZone.Name);
            DateTime userDateTime = manager.ClientDateToServerDate(DateTime.Now);

            return this.getStartDate(alarm, iEstimatedDuration, iExtendedEstimatedDuration, null, userDateTime);
        }

        protected DateTime getStartDate(CAlarm alarm, int iEstimatedDuration, int iExtendedEstimatedDuration, Organization.CUserPreference userPreference, DateTime userDateTime)
        {
            // startEstimatedDateTime is first the normal expiration, userDateTime advanced by
            // iEstimatedDuration on the organization calendar. The extended modes below replace it
            // with the extended duration.
            Organization.Calendars.CalendarFacade calendarFacade = new Organization.Calendars.CalendarFacade();
            DateTime estimatedDateTime = userDateTime;
            DateTime startEstimatedDateTime = calendarFacade.EstimatedDate(userDateTime, iEstimatedDuration, this.Organization, userPreference);

            if (alarm != null)
            {
                int lapseDays = 0;

                // The lapse sign follows the mode: Before gives -AlarmTime, After gives
                // +AlarmTime, and On, or any unlisted mode, gives 0. For example,
                // BeforeExtendedExpiration with AlarmTime 2 and an extended duration of 10 goes 10
                // calendar units from now, then back 2 units.
                switch (alarm.AlarmLapseMode)
                {
                    case EAlarmLapseMode.BeforeExpiration:
                        lapseDays = -alarm.AlarmTime;
                        break;

                    case EAlarmLapseMode.AfterExpiration:
                        lapseDays = alarm.AlarmTime;
                        break;

                    case EAlarmLapseMode.OnExpiration:
                    default:
                        lapseDays = 0;
                        break;

                    case EAlarmLapseMode.BeforeExtendedExpiration:
                        startEstimatedDateTime = calendarFacade.EstimatedDate(userDateTime, iExtendedEstimatedDuration, this.Organization, userPreference);
                        lapseDays = -alarm.AlarmTime;
                        break;

                    case EAlarmLapseMode.OnExtendedExpiration:
                        startEstimatedDateTime = calendarFacade.EstimatedDate(userDateTime, iExtendedEstimatedDuration, this.Organization, userPreference);
                        lapseDays = 0;
                        break;

                    case EAlarmLapseMode.AfterExtendedExpiration:
                        startEstimatedDateTime = calendarFacade.EstimatedDate(userDateTime, iExtendedEstimatedDuration, this.Organization, userPreference);
                        lapseDays = alarm.AlarmTime;
                        break;


                }

                // The offset is applied with the same calendar method. For a null alarm the result
                // is just userDateTime.
                estimatedDateTime = calendarFacade.EstimatedDate(startEstimatedDateTime, lapseDays, this.Organization, userPreference);
            }
            return estimatedDateTime;
        }

        private void RegisterBackgroundJob(CJob job, DateTime startDate)
        {
            // Only when the SchedulerCreationStrategy setting equals "2" is the job converted to a
            // JobVO and handed to the background executor as WEB content, to start at startDate.
            // For any other or blank value it does nothing.
            string backgroundService = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerCreationStrategy, (CConfiguration)null, false);

            if (!string.IsNullOrWhiteSpace(backgroundService) && backgroundService == "2")
            {
                JobVO jobVo = job.ConvertToJobVO();
                ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobExecutionWrapper>.Service.ExecuteJob(jobVo, JobContentType.WEB, startDate);
            }
        }

        private void DeleteBackgroundJob(int prirenorJobId)
        {
            string backgroundService = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerCreationStrategy, (CConfiguration)null, false);

            if (!string.IsNullOrWhiteSpace(backgroundService) && backgroundService == "2")
            {
                // Under the same "2" setting, the WEB background processor maps the job id to a
                // background job id. The background job is removed only if that mapping exists, so
                // jobs that were never registered are skipped.
                string _backgroundJobId = ((IFactory<Prirenor.UtilCommon.Scheduler.Enum.JobContentType, IBackgroundJobProcessor>)ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobProcessorFactory>.Service).GetInstance(JobContentType.WEB).GetBackgroundJobId((object)prirenorJobId);

                if (_backgroundJobId != null)
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service.RemoveJob(_backgroundJobId);
                }
            }
        }
    }
}
