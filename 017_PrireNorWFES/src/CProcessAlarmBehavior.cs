/*
 * Schedules case-level alarms for a single process. getAlarms loads the alarm definitions of the
 * process definition. registerAlarms resolves each alarm's recipients and recordJob turns them
 * into a mail script job. The job is scheduled through the base addJob, and the log rows are keyed
 * by definition id, process id, task 0 and work item 0. deleteJob, enableJob and disableJob look
 * those rows up with the same key to find the job id. alAlarms caches the last loaded alarms so
 * that Dispose can release them.
 */
using System;
using System.Collections;
using System.Data;
using PrireNor.Defs;
using PrireNor.Globalization.TimeZone;
using PrireNor.WFES.DA;
using PrireNor.WFES.Alarms;
using System.Collections.Generic;
using PrireNor.Organization.UserDelegate;
using Prirenor.Injection;
using PrireNor.WFES.Messaging;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
namespace PrireNor.WFES
{
    /// <summary>
    /// Implements a Process alarm behavior
    /// </summary>
    public class CProcessAlarmBehavior : CAlarmBehavior, IDisposable
    {
        /// <summary>
        /// List of Alarms
        /// </summary>
        private ArrayList alAlarms;

        /// <summary>
        /// Process object
        /// </summary>
        private CProcess process;

        /// <summary>
        /// The user delegation manager
        /// </summary>
        private readonly IUserDelegationManager _userDelegationManager;

        /// <summary>
        /// The system messages service
        /// </summary>
        private readonly ISystemMessagesService _systemMessagesService;

        /// <summary>
        /// Sender
        /// </summary>
        protected override object Sender
        {
            get { return process; }
        }

        /// <summary>
        /// Assignees
        /// </summary>
        protected override ArrayList Assignees
        {
            get
            {
                //get concat of all workitem assignees
                ArrayList result = new ArrayList();
                // Concatenates the assignees of every current work item. A user assigned to
                // several work items appears once per item.
                foreach (CWorkItem workItem in this.process.CurrentWorkItems)
                    result.AddRange(workItem.Assignees);

                return result;
            }
        }

        /// <summary>
        /// Creator
        /// </summary>
        protected override int CreatorUserId
        {
            get { return this.process.Creator.Id; }
        }

        /// <summary>
        /// Organization
        /// </summary>
        protected override Organization.COrganization Organization
        {
            get { return process.Organization; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="process">Process object</param>
        public CProcessAlarmBehavior(CProcess process)
        {
            // The DA object assigned here is what the base log helpers use. The services come from
            // the global service locator.
            this.process = process;
            this.alarmBehaviorDA = new CAlarmBehaviorDA();
            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            this._systemMessagesService = ServiceLocator.GlobalLazyComponentForLegacyCode<ISystemMessagesService>.Service;
            this.disposed = false;
      }

        #region CAlarmBehavior methods

        /// <summary>
        /// Registers the alarms.
        /// </summary>
        public override void registerAlarms()
        {
            // Does nothing unless the process definition enables alarms. Each loaded alarm
            // produces its own job and log rows.
            if (process.ProcessDefinition.ProcessDefinitionConfiguration.EnableAlarms)
            {
                ArrayList alRecipientIds = new ArrayList();
                this.alAlarms = this.getAlarms();
                if (alAlarms != null)
                {
                    foreach (CAlarm alarm in alAlarms)
                    {
                        // Recipients are resolved per alarm against this process and its
                        // properties.
                        alRecipientIds = alarm.RecipientsCollection.getArrayListUserIds(this.process, this.process.Properties);
                        this.recordJob(alarm, alRecipientIds);
                    }
                }
            }
        }

        /// <summary>
        /// Unregisters the alarms.
        /// </summary>
        public override void unregisterAlarms()
        {
            //unRegister current alarmas
            this.alAlarms = this.getAlarms();
            if (alAlarms != null)
            {
                // Removes one job per alarm currently defined, whether or not alarms are enabled.
                // An alarm with no log row passes its lookup result to removeJob, which swallows
                // any error.
                foreach (CAlarm alarm in alAlarms)
                    this.deleteJob(alarm);
            }
        }

        /// <summary>
        /// Reassigns the alarms.
        /// </summary>
        public override void reassignAlarms()
        {
        }

        /// <summary>
        /// Records the job.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        /// <param name="alRecipientIds">The al recipient ids.</param>
        private void recordJob(CAlarm alarm, ArrayList alRecipientIds)
        {
            var strRecipientIds = new System.Text.StringBuilder();
            var strDelegateUserIds = new System.Text.StringBuilder();
            var sbCommand = new System.Text.StringBuilder();

            // Nothing is scheduled or logged when the alarm or the recipient list is null.
            if (alarm != null && alRecipientIds != null)
            {
                string sSubject;
                string sText;
                _systemMessagesService.GetProcessAlarmText(process, out sSubject, out sText);

                // Each id must print as an integer, because int.Parse throws otherwise. Delegates
                // come from the workflow class of the definition. A recipient with no delegates
                // adds only a separator, which leaves an empty entry in the delegate list.
                foreach (var objUserId in alRecipientIds)
                {
                    strRecipientIds.Append(objUserId.ToString()).Append(",");

                    // add delegated user ids
                    List<int> delegates = _userDelegationManager.GetUsersDelegatedByUser(int.Parse(objUserId.ToString()), this.process.ProcessDefinition.WorkflowClassId);
                    strDelegateUserIds.Append(string.Join(",", delegates)).Append(",");
                }

                // Drop the trailing comma of each list, so recipients 3 and 7 give "3,7".
                if (strRecipientIds.Length > 0)
                    strRecipientIds.Remove(strRecipientIds.Length - 1, 1);
                if (strDelegateUserIds.Length > 0)
                    strDelegateUserIds.Remove(strDelegateUserIds.Length - 1, 1);
                // Get the assignees
                var assignees = string.Empty;
                // Builds a string such as "Ann (Clerk), Bob (Lead), ", with empty text for a
                // missing name or position. The following Remove deletes only the final comma,
                // which gives "Ann (Clerk), Bob (Lead) ".
                foreach (CWorkItem workItem in this.process.CurrentWorkItems)
                {
                    foreach (Organization.CUser assignee in workItem.Assignees)
                        assignees += (assignee.FullName == null ? string.Empty : assignee.FullName) + " (" + (assignee.Position == null ? string.Empty : assignee.Position.Name) + "), ";
                }
                // Remove last comma
                if (assignees.Length >= 2)
                    assignees = assignees.Remove(assignees.Length - 2, 1);

                // The assignee list is inserted before escaping, so names are escaped as well.
                sText = sText.Replace("<Assignees>", assignees);
                // Subject and text go into single-quoted literals of the job script, so
                // backslashes, single quotes and line breaks are escaped.
                sSubject = CMailer.ToScriptLiteral(sSubject);
                sText = CMailer.ToScriptLiteral(sText);

                // Yields a script such as CMailer.sendMessageToDelegates([3,7], [10,11], null,
                // 'subj', 'text'); that the job step runs.
                sbCommand.Append("CMailer.sendMessageToDelegates([")
                        .Append(strRecipientIds.ToString()).Append("], [")
                        .Append(strDelegateUserIds.ToString()).Append("], ")
                        .Append("null, '")
                        .Append(sSubject)
                        .Append("', '")
                        .Append(sText)
                        .Append("');");
   
                
                CTimeZoneManager manager = new CTimeZoneManager(string.Empty, OlsonTimeZone.CurrentTimeZone.Name);
                DateTime userDateTime = manager.ClientDateToServerDate(DateTime.Now);
                // The start date comes from the definition's normal and extended durations, and
                // the recurrence comes from its normal duration. The job and schedule names
                // include the process id.
                int iJobId = addJob(alarm, this.getStartDate(alarm, process.ProcessDefinition.EstimatedDuration, process.ProcessDefinition.ExtendedEstimatedDuration), this.getRecurrTime(alarm, process.ProcessDefinition.EstimatedDuration), sbCommand.ToString(), "Case Alarm Job", "Case Alarm Case " + process.Id, "Send Alarm", "Send Alarm", "Case Alarm Case " + this.process.Id, userDateTime);
                // Logged with task 0 and work item 0. deleteJob, enableJob and disableJob use the
                // same zeros to find the row again.
                int iAlarmJobId = addToAlarmJobLog(iJobId, alarm.Id, userDateTime, process.ProcessDefinition.Id, 0, process.Id, 0);

                this.addToAlarmJobRecipientLog(iAlarmJobId, iJobId, alarm.Id, strRecipientIds.ToString());
            }
        }

        /// <summary>
        /// Deletes the job.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        private void deleteJob(CAlarm alarm)
        {
            if (alarm != null)
            {
                // Same key as the log row written in recordJob.
                int iJobId = getAlarmJobEntry(alarm.Id, process.ProcessDefinition.Id, 0, process.Id, 0);

                this.removeJob(iJobId);
            }
        }

        /// <summary>
        /// Enables the job.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        public override void enableJob(CAlarm alarm)
        {
            if (alarm != null)
            {
                int iJobId = getAlarmJobEntry(alarm.Id, process.ProcessDefinition.Id, 0, process.Id, 0);

                this.enableJob(iJobId);
            }
        }

        /// <summary>
        /// Disables the job.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        public override void disableJob(CAlarm alarm)
        {
            if (alarm != null)
            {
                int iJobId = getAlarmJobEntry(alarm.Id, process.ProcessDefinition.Id, 0, process.Id, 0);

                this.disableJob(iJobId);
            }
        }

        /// <summary>
        /// Gets the alarms.
        /// </summary>
        public override ArrayList getAlarms()
        {
            ArrayList alAlarms = new ArrayList();
            // Builds a new CAlarm for each row of the definition's alarms. alarmTime and
            // recurrTime go through Convert.ToInt32, which throws on DBNull. A null
            // idRecurrSchType maps to SchType.None.
            DataTable dtAlarms = alarmBehaviorDA.getProcessAlarms(process.ProcessDefinition.Id);

            foreach (DataRow row in dtAlarms.Rows)
            {
                CAlarm alarm = new CAlarm(Convert.ToInt32(row["idAlarm"]),
                                          (EAlarmRecurrMode)Prirenor.UtilCommon.UtilCommons.NullToEnum(typeof(EAlarmRecurrMode), row["idAlarmRecurMode"], null),
                                          (EAlarmLapseMode)Prirenor.UtilCommon.UtilCommons.NullToEnum(typeof(EAlarmLapseMode), row["idLapseMode"], null),
                                          Convert.ToInt32(row["alarmTime"]),
                                          Convert.ToInt32(row["recurrTime"]),
                                          Prirenor.UtilCommon.UtilCommons.NullToBool(row["sendToCurrAssignee"], false),
                                          row["idRecurrSchType"] == System.DBNull.Value ? Prirenor.UtilCommon.Scheduler.Enum.SchType.None : (Prirenor.UtilCommon.Scheduler.Enum.SchType)Convert.ToInt32(row["idRecurrSchType"]));
                alAlarms.Add(alarm);
            }

            return alAlarms;
        }

        public override long countJobAlarmByWorkitem()
        {
            // Process alarms are not per work item, so the count here is always 0.
            return 0;
        }

        public override void Dispose()
        {
            // Releases only the alarms cached by the last registerAlarms or unregisterAlarms call.
            // It then disposes the DA and marks the object disposed, so a repeat call does
            // nothing.
            if (!disposed)
            {
                /// Free up process
                if (alAlarms != null)
                {
                    foreach (CAlarm alarm in alAlarms)
                        alarm.Dispose();

                    alAlarms = null;
                }

                if (alarmBehaviorDA != null) alarmBehaviorDA.Dispose();

                disposed = true;
            }
        }
        #endregion

    }
}
