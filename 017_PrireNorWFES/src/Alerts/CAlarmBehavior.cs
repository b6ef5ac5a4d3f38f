/*
 * Base for alarm behaviors that turn the alarms of a process or work item into scheduled jobs.
 * Subclasses supply the sender, organization and data-access object, then call addJob with a start
 * date and recurrence computed by getStartDate and getRecurrTime. addJob creates the job in the
 * scheduler database and, when the scheduler setting selects it, also hands the job to the
 * background job service. removeJob, enableJob, disableJob and reassignJob look up an existing job
 * by id, change it in the database and then mirror the change in the background service. The log
 * helpers pass straight through to alarmBehaviorDA, which a subclass must assign before calling
 * them.
 */
using System;
using System.Collections;
using System.Data;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.Organization.Calendars;
using PrireNor.Scheduler;
using PrireNor.Globalization.TimeZone;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.Injection;
using Prirenor.Metadata.Configuration;
using Prirenor.DA;
using Prirenor.UtilCommon;
using PrireNor.WFES.Messaging;
using PrireNor.Web.Interfaces.Scheduler;
using Prirenor.Scheduler.Framework.Hangfire;
using System.Web;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Alerts
{
	/// <summary>
	/// Encapsulates common behavior on alarms.
	/// </summary>
	public abstract class CAlarmBehavior
	{
		#region Attributes

		/// <summary>
		/// Shared data-access object. It is never set here, so each subclass must create it before
		/// any log or lookup helper runs; the process behavior creates it in its constructor and
		/// disposes it in its own Dispose.
		/// </summary>
		protected PrireNor.WFES.DA.CAlarmBehaviorDA alarmBehaviorDA;
		/// <summary>
		/// Subclass Dispose implementations set this so that a second Dispose call does nothing.
		/// </summary>
		protected bool disposed;

		#endregion

		#region Abstract properties

		/// <summary>
		/// Gets the object that raised the alarms. At this time, processes or work items.
		/// </summary>
		protected abstract object Sender { get; }

		/// <summary>
		/// Gets the list of assignees for the object that raised the alarms.
		/// </summary>
		protected abstract ArrayList Assignees { get; }

		/// <summary>
		/// Gets the identifier of the creator of the object that raised the alarms.
		/// </summary>
		protected abstract int CreatorUserId { get; }

		/// <summary>
		/// Gets the organization in which the object lives.
		/// </summary>
		protected abstract COrganization Organization { get; }

		#endregion

		/// <summary>
		/// Registers Alarm Jobs
		/// </summary>
		public abstract void registerAlarms();

		/// <summary>
		/// Unregisters Alarm Jobs
		/// </summary>
		public abstract void unregisterAlarms();

		/// <summary>
		/// Reassign Jobs
		/// </summary>
		public abstract void reassignAlarms();

		/// <summary>
		/// Returns the list of alarms for the case/workitem
		/// </summary>
		/// <returns></returns>
		public abstract ArrayList getAlarms();

		/// <summary>
		/// Gets the number of alarms raised by the workitem
		/// </summary>
		/// <returns></returns>
		public abstract long countJobAlarmByWorkitem();

		/// <summary>
		/// Enables a job
		/// </summary>
		/// <param name="alarm">Alarm object to be enabled</param>
		public abstract void enableJob(CAlarm alarm);

		/// <summary>
		/// Disables a job
		/// </summary>
		/// <param name="alarm">Alarm object to be disabled</param>
		public abstract void disableJob(CAlarm alarm);

		/// <summary>
		/// Disposes the alarm behavior.
		/// </summary>
		public abstract void Dispose();

        /// <summary>
        /// Creates a scheduler job for one alarm and returns its id, or returns 0 when alarm is
        /// null and nothing is created. The job carries the sender's process and work item ids, one
        /// step that runs sJobCode, and one schedule. After the job exists, it is also registered
        /// with the background service to start at dtStartDate.
        /// </summary>
        protected int addJob(CAlarm alarm, DateTime dtStartDate, int iRecurrTime, string sJobCode, string sJobName, string sJobDescription, string sJobStepName, string sJobStepDescription, string sScheduleName, DateTime currentDateTime)
        {
            int scheduledJobId = 0;

            // Alarms required
            if (alarm != null)
            {
                /* Create Job Object */
                CJobManager jobManager = new CJobManager();

                // Sender resolution: a process yields (process id, -1). A work item yields (-1,
                // work item id), and the check below then fills in the process id from the work
                // item's process. Any other sender leaves both ids at -1.
                int idProcess = Sender != null && Sender is CProcess ? ((CProcess)Sender).Id : -1;
                long idWorkitem = Sender != null && Sender is CWorkItem ? ((CWorkItem)Sender).Id : -1;
                if (idProcess == -1 && idWorkitem != -1)
                {
                    idProcess = ((CWorkItem)Sender).Process.Id;
                }

                var jobParameter = new Prirenor.Interfaces.Jobs.JobParameters(sJobName, sJobDescription, Prirenor.Interfaces.Jobs.JobType.Alarm,
                    currentDateTime, true, LanguageExt.Option<int>.None, idProcess, idWorkitem, null, null);

                Prirenor.UtilCommon.Scheduler.Interfaces.CJob job = jobManager.CreateJob(jobParameter);

                jobManager.Dispose();

                job.AddJobStep(sJobStepName, sJobStepDescription, sJobCode, -1, 1, Prirenor.UtilCommon.Scheduler.Enum.OnEndStep.GoToNextStep, Prirenor.UtilCommon.Scheduler.Enum.OnEndStep.QuitWithFailure);
                // The recurring flag is false only for recurrence mode None, which is also the
                // case where getRecurrTime returns -1 for iRecurrTime.
                job.AddJobSchedule(sScheduleName, alarm.AlarmRecurrMode != EAlarmRecurrMode.None, dtStartDate, iRecurrTime, alarm.SchType);

                // The id is read after the step and schedule are attached. Subclasses store this
                // value in the alarm job log.
                scheduledJobId = job.Id;

                // Register job in the PrireNor Jobs Service
                RegisterBackgroundJob(job, dtStartDate);
            }

            return scheduledJobId;
		}

        /// <summary>
        /// Removes a Job from DB given the alarm's job id
        /// </summary>
        /// <param name="iJobId">Job identifier</param>
        protected void removeJob(int iJobId)
        {
            /* Get the Job */
            CJobManager jobManager = new CJobManager();
            // Any exception is caught and ignored, including one from looking up an id with no
            // job, so callers get no signal. If Delete throws, DeleteBackgroundJob is never
            // reached.
            try
            {
                Prirenor.UtilCommon.Scheduler.Interfaces.CJob job = jobManager.GetJob(iJobId);
                jobManager.Dispose();
                // The database job is deleted before its background copy, so the background
                // removal runs only after a successful delete.
                job.Delete();

                // Delete job from the PrireNor Jobs Service if there is any
                DeleteBackgroundJob(iJobId);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enables a job from DB given the alarm's job id
        /// </summary>
        /// <param name="iJobId">Job identifier</param>
        protected void enableJob(int iJobId)
        {
            /* Get the Job */
            CJobManager jobManager = new CJobManager();
            // Exceptions are ignored here in the same way as in removeJob.
            try
            {
                Prirenor.UtilCommon.Scheduler.Interfaces.CJob job = jobManager.GetJob(iJobId);
                jobManager.Dispose();
                job.SetEnabled(true);
                job.Update();

                // (Re)Register job in the PrireNor Jobs Service if there is any
                RegisterBackgroundJob(job, job.NextRunTime);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disables a job from DB given the alarm's job id
        /// </summary>
        /// <param name="iJobId">Job identifier</param>
        protected void disableJob(int iJobId)
        {
            /* Get the Job */
            CJobManager jobManager = new CJobManager();
            try
            {
                Prirenor.UtilCommon.Scheduler.Interfaces.CJob job = jobManager.GetJob(iJobId);
                jobManager.Dispose();
                // Disabling keeps the database job but drops its background copy. enableJob later
                // re-creates that copy from the stored job.
                job.SetEnabled(false);
                job.Update();

                // Delete job from the PrireNor Jobs Service if there is any
                DeleteBackgroundJob(iJobId);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reassigns a Job from DB given the alarm's job id
        /// </summary>
        /// <param name="iJobId">Job identifier</param>
        protected void reassignJob(int iJobId, string sJobCode)
        {
            /* Get the Job */
            CJobManager jobManager = new CJobManager();
            try
            {
                Prirenor.UtilCommon.Scheduler.Interfaces.CJob job = jobManager.GetJob(iJobId);
                jobManager.Dispose();
                // Only the job's code is replaced. The schedule and any background registration
                // stay as they are, and exceptions are ignored.
                job.reassignJob(sJobCode);
            }
            catch
            {
            }
        }

		/// <summary>
		/// Adds a new entry to AlarmJobLog
		/// </summary>
		/// <param name="iJobId">Job identifier</param>
		/// <param name="iAlarmId">Alarm identifier</param>
		/// <param name="dtRegisterDate">Job register date</param>
		/// <param name="iProcDefId">Process Definition Identifier</param>
		/// <param name="iTaskId">Activity Definition Identifier</param>
		/// <param name="iProcId">Process Identifier</param>
		/// <param name="idWorkitem">Work Item Identifier</param>
		/// <returns>The AlarmJobLog id</returns>
		protected int addToAlarmJobLog(int iJobId, int iAlarmId, DateTime dtRegisterDate, int iProcDefId, int iTaskId, int iProcId, long idWorkitem)
		{
			// Returns the new log row id. Callers pass this id to addToAlarmJobRecipientLog so the
			// recipient list is attached to the same entry.
			return alarmBehaviorDA.addToAlarmJobLog(iJobId, iAlarmId, dtRegisterDate, iProcDefId, iTaskId, iProcId, idWorkitem);
		}

		/// <summary>
		/// Gets the level zero job for an activity
		/// </summary>
		/// <param name="iAlarmId">Alarm id</param>
		/// <param name="iProcDefId">Process definition id</param>
		/// <param name="iTaskId">Task def id</param>
		/// <param name="iProcId">Process id</param>
		/// <param name="idWorkitem">Workitem id</param>
		/// <returns>The job id</returns>
		protected int getAlarmJobEntry(int iAlarmId, int iProcDefId, int iTaskId, int iProcId, long idWorkitem)
		{
			// Looks up the job id logged for this alarm and owner. Case-level callers pass 0 for
			// both task and work item, the same values they log with, so the lookup finds the case
			// job.
			return alarmBehaviorDA.getAlarmJobEntry(iAlarmId, iProcDefId, iTaskId, iProcId, idWorkitem);
		}

		/// <summary>
		/// Gets the jobs of a work item's adhoc alarms
		/// </summary>
		/// <param name="iProcId">Process id</param>
		/// <param name="idWorkitem">Workitem id</param>
		/// <returns>The job ids</returns>
		protected System.Collections.Generic.List<int> getAdhocAlarmJobEntries(int iProcId, long idWorkitem)
		{
			// Returns every job id logged for the work item's ad hoc alarms, for callers that act
			// on all of them at once.
			return alarmBehaviorDA.getAdhocAlarmJobEntries(iProcId, idWorkitem);
		}

		/// <summary>
		/// Record the alarm recipients
		/// </summary>
		/// <param name="iAlarmJobLogId">The id of the AlarmJobLog record</param>
		/// <param name="iJobId">The job id</param>
		/// <param name="iAlarmId">The alarm id</param>
		/// <param name="sRecipientIds">The collection of recipients to notify</param>
		protected void addToAlarmJobRecipientLog(int iAlarmJobLogId, int iJobId, int iAlarmId, string sRecipientIds)
		{
			// sRecipientIds is a comma-separated id list built by the caller, for example "5,7".
			alarmBehaviorDA.addToAlarmJobRecipientLog(iAlarmJobLogId, iJobId, iAlarmId, sRecipientIds);
		}

		/// <summary>
		/// Updates the recorded alarm recipients
		/// </summary>
		/// <param name="iAlarmId">The alarm id</param>
		/// <param name="iAlarmJobId">The job id</param>
		/// <param name="sRecipientIds">The collection of recipients to notify</param>
		protected void updateAlarmJobRecipientLog(int iAlarmId, int iAlarmJobId, string sRecipientIds)
		{
			alarmBehaviorDA.updateAlarmJobRecipientLog(iAlarmId, iAlarmJobId, sRecipientIds);
		}

		/// <summary>
		/// Gets Recurr Time
		/// </summary>
		/// <returns>Recurr Time</returns>
		protected int getRecurrTime(CAlarm alarm, int iEstimatedDuration)
		{
			// -1 is returned for a null alarm, for mode None, and for any mode not listed in the
			// switch.
			int iRecurrTime = -1;
			
			if (alarm != null)
			{
				switch (alarm.AlarmRecurrMode)
				{
					case EAlarmRecurrMode.EachRecurrTime:
						iRecurrTime = alarm.AlarmRecurrTime;
						break;
					case EAlarmRecurrMode.EachTaskOrProcessTime:
						// Recurrence equals the estimated duration, so an estimate of 8 repeats
						// the alarm every 8 units.
						iRecurrTime = iEstimatedDuration;
						break;
					case EAlarmRecurrMode.None:
						iRecurrTime = -1;
						break;
				}
			}

			return iRecurrTime;
		}

        /// <summary>
        /// Gets the start date
        /// </summary>
        /// <returns></returns>
        protected DateTime getStartDate(CAlarm alarm, int iEstimatedDuration, int iExtendedEstimatedDuration)
        {
            // Takes the current local time converted to server time, plus the default user
            // preference value, and defers to the full overload.
            var currentServerTime = new CTimeZoneManager(string.Empty, OlsonTimeZone.CurrentTimeZone.Name).ClientDateToServerDate(System.DateTime.Now);
            return getStartDate(alarm, iEstimatedDuration, iExtendedEstimatedDuration, default(CUserPreference), currentServerTime);
        }

		/// <summary>
		/// Gets the start date
		/// </summary>
		/// <returns></returns>
		protected DateTime getStartDate(CAlarm alarm, int iEstimatedDuration, int iExtendedEstimatedDuration, CUserPreference userPreference, DateTime userDateTime)
		{
			// The start date is computed in two calendar steps. First the expiration date is found
			// by advancing userDateTime by the estimated duration; then that date is shifted by
			// the lapse offset. For a null alarm, userDateTime is returned unchanged.
			var baseCalendar = new CalendarFacade();

			DateTime startDate = userDateTime;

			// Start date estimation
			DateTime tmpDate = baseCalendar.EstimatedDate(userDateTime, iEstimatedDuration, this.Organization, userPreference);
			
			//AddHours ExtendedEstimated if Current Date > Estimated Date
            if (alarm != null)
            {
                int iExtendedHours = 0;

                // Before modes give a negative offset, After modes a positive one, and On modes
                // zero. The Extended modes also replace the base date with one computed from
                // iExtendedEstimatedDuration. Example: extended duration 12, AlarmTime 2 and
                // BeforeExtendedExpiration give the date 12 units after userDateTime, moved back
                // 2.
                switch (alarm.AlarmLapseMode)
                {
                    case Defs.EAlarmLapseMode.BeforeExpiration:
                        iExtendedHours = -alarm.AlarmTime;
                        break;
                    case Defs.EAlarmLapseMode.AfterExpiration:
                        iExtendedHours = alarm.AlarmTime;
                        break;
                    case Defs.EAlarmLapseMode.OnExpiration:
                        iExtendedHours = 0;
                        break;
                    case Defs.EAlarmLapseMode.BeforeExtendedExpiration:
                        tmpDate = baseCalendar.EstimatedDate(userDateTime, iExtendedEstimatedDuration, this.Organization, userPreference);
                        iExtendedHours = -alarm.AlarmTime;
                        break;
                    case Defs.EAlarmLapseMode.OnExtendedExpiration:
                        tmpDate = baseCalendar.EstimatedDate(userDateTime, iExtendedEstimatedDuration, this.Organization, userPreference);
                        iExtendedHours = 0;
                        break;
                    case Defs.EAlarmLapseMode.AfterExtendedExpiration:
                        tmpDate = baseCalendar.EstimatedDate(userDateTime, iExtendedEstimatedDuration, this.Organization, userPreference);
                        iExtendedHours = alarm.AlarmTime;
                        break;
                }
                // The offset is applied through the same EstimatedDate call, with the organization
                // and preference, rather than by plain date arithmetic. An unlisted lapse mode
                // keeps offset 0 and the standard expiration date.
                startDate = baseCalendar.EstimatedDate(tmpDate, iExtendedHours, this.Organization, userPreference);
            }
	
			return startDate;
		}
        
        private void RegisterBackgroundJob(Prirenor.UtilCommon.Scheduler.Interfaces.CJob job, DateTime startDate)
        {
            var manager = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service;
            // The scheduler setting is read on every call. The job is handed to the background
            // service only when the value is exactly "2"; otherwise this method does nothing.
            string defaultSchedulerValue = manager.GetValue(PrirenorInfoKeys.SchedulerNodesEnabled, default(CConfiguration), throwNotImplementedException: false);

            // It's working with PrireNor Job Service
            if (!string.IsNullOrWhiteSpace(defaultSchedulerValue) && defaultSchedulerValue == "2")
            {
                // The job is converted to a value object and queued as Notify content to run at
                // startDate.
                var jobVO = job.ConvertToJobVO();

                ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobExecutionWrapper>.Service
                    .ExecuteJob(jobVO, Prirenor.UtilCommon.Scheduler.Enum.JobContentType.Notify, startDate);
            }
        }

        /// <summary>
        /// Deletes Prirenor's Job from the PrireNor Job Service
        /// </summary>
        /// <param name="prirenorJobId"></param>
        private void DeleteBackgroundJob(int prirenorJobId)
        {
            var manager = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service;
            string defaultSchedulerValue = manager.GetValue(PrirenorInfoKeys.SchedulerNodesEnabled, default(CConfiguration), throwNotImplementedException: false);

            // It's working with PrireNor Job Service
            if (!string.IsNullOrWhiteSpace(defaultSchedulerValue) && defaultSchedulerValue == "2")
            {
                // First of all, we must retrieve the PrireNorJobId carried within the Hangfire's job
                var jobProcessor = ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobProcessorFactory>.Service
                    .GetInstance(Prirenor.UtilCommon.Scheduler.Enum.JobContentType.Notify);

                // Maps the scheduler job id to the background service's own id. A null result
                // means no background job exists for it, so nothing is removed.
                string backgroundJobId = jobProcessor.GetBackgroundJobId(prirenorJobId);

                if (backgroundJobId != null)
                {
                    // We found the corresponding Job in the PrireNor Job Service
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service.RemoveJob(backgroundJobId);
                }
            }
        }
	}
}
