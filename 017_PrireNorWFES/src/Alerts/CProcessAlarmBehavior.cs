/*
 * Alarm behavior for a whole case. Alarms come from the process definition, and each alarm becomes
 * one scheduler job that mails the resolved recipients and the users they delegate to.
 * registerAlarms loads the alarms and resolves recipients against the process and its properties.
 * recordJob then builds the mail script, creates the job and logs it with task 0 and work item 0.
 * deleteJob, enableJob and disableJob find that job again through the same log key, and the alarms
 * loaded last are kept so Dispose can release them.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;

using PrireNor.Defs;
using PrireNor.Log;
using PrireNor.Organization;
using PrireNor.Globalization.TimeZone;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.Scheduler;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.WFES.Messaging;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Metadata.Configuration;
using Prirenor.DA;
using Prirenor.UtilCommon;
using System.Collections.Generic;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.WFES.Alerts
{
    /// <summary>
    /// Work-item members return neutral results here: countJobAlarmByWorkitem returns 0 and
    /// reassignAlarms does nothing.
    /// </summary>
    public class CProcessAlarmBehavior : CAlarmBehavior, IDisposable
    {
        #region Attributes

        /// <summary>
        /// Set only by registerAlarms and unregisterAlarms, and released by Dispose.
        /// </summary>
        private ArrayList alAlarms;
        private CProcess process;

        #region Service locators

        private readonly PrireNor.Organization.UserDelegate.IUserDelegationManager _userDelegationManager;
        private readonly PrireNor.WFES.Messaging.ISystemMessagesService _systemMessagesService;

        #endregion

        #endregion

        /// <summary>
        /// Gets the object that raised the alarms. At this time, processes or work items.
        /// </summary>
        protected override object Sender
        {
            get
            {
                return process;
            }
        }

        /// <summary>
        /// Gets the list of assignees for the object that raised the alarms.
        /// </summary>
        protected override ArrayList Assignees
        {
            get
            {
                ArrayList alResult = new ArrayList();
                // Assignees of all current work items are concatenated without removing
                // duplicates, so a user on two work items appears twice.
                foreach ( CWorkItem wi in process.CurrentWorkItems )
                {
                    alResult.AddRange( wi.Assignees );
                }

                return alResult;

            }
        }

        /// <summary>
        /// Gets the identifier of the creator of the object that raised the alarms.
        /// </summary>
        protected override int CreatorUserId
        {
            get
            {
                return process.Creator.Id;
            }
        }

        /// <summary>
        /// Gets the organization in which the object lives.
        /// </summary>
        protected override COrganization Organization
        {
            get
            {
                return process.Organization;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="process"></param>
        public CProcessAlarmBehavior( CProcess process  ) 
        {
            this.process = process;
            // Created here because the base class helpers all go through alarmBehaviorDA.
            alarmBehaviorDA = new PrireNor.WFES.DA.CAlarmBehaviorDA();
            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Organization.UserDelegate.IUserDelegationManager>.Service;
            _systemMessagesService = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.Messaging.ISystemMessagesService>.Service;
            disposed = false;
        }

        /// <summary>
        /// Registers Alarm Jobs for the case
        /// </summary>
        public override void registerAlarms()
        {
            // Registration is skipped entirely when the definition disables alarms.
            // unregisterAlarms has no such check and deletes jobs either way.
            if ( process.ProcessDefinition.ProcessDefinitionConfiguration.EnableAlarms )
            {
                ArrayList alRecipients = new ArrayList();

                //Get the list of alarms for this case.
                alAlarms = getAlarms();

                if ( alAlarms != null )
                {
                    //Foreach alarm, register the related job
                    foreach ( CAlarm alarm in alAlarms )
                    {
                        // Recipients are recomputed for each alarm from the process and its
                        // property set, replacing the previous alarm's list.
                        alRecipients = alarm.RecipientsCollection.getArrayListUserIds( new object[] { process, process.Properties } );
                        this.recordJob( alarm, alRecipients );
                    }
                }
            }
        }

        /// <summary>
        /// Unregisters Alarm Jobs for the case
        /// </summary>
        public override void unregisterAlarms()
        {
            //Get the list of alarms for this case.
            alAlarms = getAlarms();

            if ( alAlarms != null )
            {
                //Foreach alarm, delete the related job
                foreach ( CAlarm alarm in alAlarms )
                {
                    this.deleteJob( alarm );
                }
            }
        }

        /// <summary>
        /// Reassigns all the related alarms 
        /// </summary>
        public override void reassignAlarms()
        {
        }

        private void recordJob( CAlarm alarm, ArrayList alRecipientIds )
        {
            StringBuilder psbRecipientIds = new StringBuilder();
            StringBuilder psbRecipientDelIds = new StringBuilder();
            StringBuilder psbQuery = new StringBuilder();

            // When either argument is null, no job, log entry or recipient record is written.
            if ( alarm != null && alRecipientIds != null )
            {
                string htmlTemplate, title;

                // Gets the alarm data
                _systemMessagesService.GetProcessAlarmText( process, out htmlTemplate, out title );                            

                //Collect the recipients and the users they delegate to
                foreach ( object idUser in alRecipientIds )
                {
                    psbRecipientIds.Append( idUser.ToString() ).Append( "," );
                   
                    // Each recipient is turned into text and parsed as int for the delegation
                    // lookup, so every recipient must be an integer id or int.Parse throws.
                    var delegatedUsers = _userDelegationManager.GetUsersDelegatedByUser(int.Parse(idUser.ToString()), 
                        process.ProcessDefinition.WorkflowClassId);
                    // Delegates are collected per recipient into a separate list. Example:
                    // recipients 5 and 7 with delegates [9] and [11, 12] give "5,7" and "9,11,12"
                    // once the trailing comma is trimmed below.
                    psbRecipientDelIds.Append(string.Join(",", delegatedUsers)).Append(",");
                }

                if (psbRecipientIds.Length > 0)
                {
                    psbRecipientIds.Remove( psbRecipientIds.Length - 1, 1 );
                }
                if (psbRecipientDelIds.Length > 0)
                {
                    psbRecipientDelIds.Remove(psbRecipientDelIds.Length - 1, 1);
                }

                // Get Current Assignees
                string sAssignees = string.Empty;
                foreach (CWorkItem item in process.CurrentWorkItems)
                {
                    foreach (CUser user in item.Assignees)
                    {
                        // Each assignee is written as "Full Name (Position), ", with empty text in
                        // place of a missing name or position.
                        sAssignees += (user.FullName == null ? string.Empty : user.FullName)
                             + " (" + (user.Position == null ? string.Empty : user.Position.Name) + "), ";
                    }

                }

                if (sAssignees.Length >= 2)
                {
                    sAssignees = sAssignees.Remove(sAssignees.Length - 2, 1);
                }
                // Only the title gets the assignee text in place of the <Assignees> placeholder;
                // the body template is not changed.
                title = title.Replace("<Assignees>", sAssignees);
                // Subject and body go into single-quoted literals of the job script, so
                // backslashes, single quotes and line breaks are escaped.
                htmlTemplate = CMailer.ToScriptLiteral(htmlTemplate);
                title = CMailer.ToScriptLiteral(title);
                
                // The job code is a script call with both id lists as array literals and the
                // escaped body and title as quoted strings, for example
                // CMailer.sendMessageToDelegates([5,7], [9,11,12], null, '...', '...');
                psbQuery.Append("CMailer.sendMessageToDelegates([").Append(psbRecipientIds.ToString()).Append("], [").Append(psbRecipientDelIds.ToString()).Append("], ").Append("null, '").
                    Append(htmlTemplate).Append("', '").Append(title).Append("');");

                // register job
                CTimeZoneManager oCTimeZoneManager = new CTimeZoneManager(string.Empty, OlsonTimeZone.CurrentTimeZone.Name);
                // This server time is used both as the job's creation time and as the log's
                // register date. getStartDate takes its own separate reading of the clock.
                DateTime currentServerTime = oCTimeZoneManager.ClientDateToServerDate(System.DateTime.Now);

                // Start date and recurrence come from the definition's estimated and extended
                // durations. The same text is used for the job description and the schedule name.
                int iJobId = this.addJob( alarm, getStartDate( alarm, process.ProcessDefinition.EstimatedDuration, process.ProcessDefinition.ExtendedEstimatedDuration ),
                    getRecurrTime( alarm, process.ProcessDefinition.EstimatedDuration ), psbQuery.ToString(), 
                    "Case Alarm Job", "Case Alarm Case " + process.Id, "Send Alarm", "Send Alarm", "Case Alarm Case " +
                    process.Id, currentServerTime );

                // Case alarms are logged with task 0 and work item 0, the key that deleteJob,
                // enableJob and disableJob look up later. Only the direct recipient ids are
                // recorded, not the delegates.
                int iAlarmJobLogId = this.addToAlarmJobLog( iJobId, alarm.Id, currentServerTime, process.ProcessDefinition.Id, 0, process.Id, 0 );
                this.addToAlarmJobRecipientLog( iAlarmJobLogId, iJobId, alarm.Id, psbRecipientIds.ToString() );
                
            }
        }

        /// <summary>
        /// Deletes the job registered for the given alarm.
        /// </summary>
        /// <param name="alarm">Alarm for which the job is being deleted.</param>
        private void deleteJob( CAlarm alarm )
        {
            if ( alarm != null )
            {
                // Whatever id the lookup returns goes to removeJob, which ignores any failure to
                // find or delete the job.
                int iJobId = getAlarmJobEntry( alarm.Id, process.ProcessDefinition.Id, 0, process.Id, 0 );

                removeJob( iJobId );
            }
        }

        /// <summary>
        /// Enables the job registered for the given alarm
        /// </summary>
        /// <param name="alarm">Alarm whose job is enabled</param>
        public override void enableJob(CAlarm alarm)
        {
            if (alarm != null)
            {
                // Get the job id
                int iJobId = getAlarmJobEntry(alarm.Id, process.ProcessDefinition.Id, 0, process.Id, 0);
                // Re-enables the database job and re-registers it with the background service at
                // its next run time.
                base.enableJob(iJobId);
            }
        }

        /// <summary>
        /// Disables the job registered for the given alarm
        /// </summary>
        /// <param name="alarm">Alarm whose job is disabled</param>
        public override void disableJob(CAlarm alarm)
        {
            if (alarm != null)
            {
                // Get the job id
                int iJobId = getAlarmJobEntry(alarm.Id, process.ProcessDefinition.Id, 0, process.Id, 0);
                // Keeps the database job but removes its background registration.
                base.disableJob(iJobId);
            }
        }

        /// <summary>
        /// Returns the ArrayList of alarms for the process
        /// <returns>ArrayList of alarms</returns>
        /// </summary>
        public override ArrayList getAlarms()
        {
            // This local list hides the field of the same name, so calling getAlarms on its own
            // does not change what Dispose releases.
            ArrayList alAlarms = new ArrayList();

            // Each alarm row of the definition becomes one CAlarm. Null recurrence and lapse modes
            // go through NullToEnum, a null schedule type becomes SchType.None, and alarmTime and
            // recurrTime are converted with Convert.ToInt32.
            foreach(DataRow drAlarm in this.alarmBehaviorDA.getProcessAlarms(process.ProcessDefinition.Id).Rows)
            {
                CAlarm alarm = new CAlarm(System.Convert.ToInt32(drAlarm["idAlarm"]),
                    (EAlarmRecurrMode)Prirenor.UtilCommon.UtilCommons.NullToEnum(typeof(EAlarmRecurrMode), drAlarm["idAlarmRecurMode"]),
                    (EAlarmLapseMode)Prirenor.UtilCommon.UtilCommons.NullToEnum(typeof(EAlarmLapseMode), drAlarm["idLapseMode"]),
                    System.Convert.ToInt32(drAlarm["alarmTime"]),
                    System.Convert.ToInt32(drAlarm["recurrTime"]),
                    Prirenor.UtilCommon.UtilCommons.NullToBool(drAlarm["sendToCurrAssignee"]),
                    (drAlarm["idRecurrSchType"] == DBNull.Value ? SchType.None : (SchType)Convert.ToInt32(drAlarm["idRecurrSchType"]))
                    );
                alAlarms.Add(alarm);
            }

            return alAlarms;
        }

        /// <summary>
        /// Gets the number of alarms for the given sender (workitem) according to its internal behavior.
        /// </summary>
        /// <returns></returns>
        public override long countJobAlarmByWorkitem()
        {
            // Case alarms are not counted per work item, so this always returns 0.
            return 0;
        }

        /// <summary>
        /// Disposes the alarm behavior.
        /// </summary>
        public override void Dispose()
        {
            // Disposes the cached alarms and the data-access object only once; later calls do
            // nothing.
            if (!disposed)
            {
                if (alAlarms != null)
                {
                    foreach (CAlarm alarm in alAlarms)
                    {
                        alarm.Dispose();
                    }
                    alAlarms = null;
                }

                if (alarmBehaviorDA != null)
                {
                    alarmBehaviorDA.Dispose();
                }

                disposed = true;
            }
        }

    }
}
