using System;
using System.Collections;
using System.Collections.Generic;

using Prirenor.Injection;

using PrireNor.Organization.UserDelegate;
using PrireNor.Organization;
using PrireNor.WFES.Messaging;
using PrireNor.WFES.Util;
using Prirenor.Interfaces.Jobs;
using LanguageExt;
using static LanguageExt.Prelude;
using System.Linq;
using System.Data;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Alerts
{
    public partial class CTaskAlarmBehavior : CAlarmBehavior, IDisposable
    {
        #region Vars

        // Alarms object of the Task (ArrayList)
        private ArrayList alAlarms;

        // Task where the alarms are defined
        protected CWorkItem workItem;
        private readonly IUserDelegationManager _userDelegationManager;
        private readonly IUserManager _userManager;
        private readonly ISystemMessagesService _systemMessagesService;
        private readonly PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog _resourceCatalog;

        #endregion

        #region Properties

        protected override object Sender
        {
            get { return workItem; }
        }

        protected override ArrayList Assignees
        {
            get { return workItem.Assignees; }
        }

        protected override int CreatorUserId
        {
            get { return workItem.Process.Creator.Id; }
        }

        protected override COrganization Organization
        {
            get { return workItem.Process.Organization; }
        }


        #endregion
        /// <summary>
        /// Constructor
        // Default Constructor
        /// </summary>
        /// <param name="workItem"></param>
        public CTaskAlarmBehavior(CWorkItem workItem)
        {
            this.workItem = workItem;
            alarmBehaviorDA = new PrireNor.WFES.DA.CAlarmBehaviorDA();
            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            _userManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserManagerFactory>.Service.CreateUserManager();
            _systemMessagesService = ServiceLocator.GlobalLazyComponentForLegacyCode<ISystemMessagesService>.Service;
            _resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service;

            disposed = false;
        }

        #region Methods

        /// <summary>
        /// Register alarms in the scheduler
        /// </summary>
        public override void registerAlarms()
        {
            // Alarms are scheduled only when both the process definition and the task enable them;
            // otherwise no job is created for this work item.
            if (workItem.Process.ProcessDefinition.ProcessDefinitionConfiguration.EnableAlarms == false || workItem.Task.SendAlarms == false) return;

            alAlarms = getAlarms();
            if (alAlarms == null) return;

            ArrayList alRecipientIds = new ArrayList();
            var assignations = workItem.getAssignationRules();
            var alCurrentAssignees = workItem.Assignees;

            // Each alarm gets its own job, and an alarm whose resolved recipient list is empty
            // gets no job at all.
            foreach (CAlarm alarm in alAlarms)
            {
                // The assignation rules and current assignees are read once, before the loop, and
                // shared by every alarm.
                alRecipientIds = ResolveAlarmRecipients(alarm, assignations, alCurrentAssignees);
                if (alRecipientIds.Count > 0)
                {
                    //workItem.Assignees contains the info per user
                    recordJob(alarm, alRecipientIds, alCurrentAssignees);
                }
            }
        }

        /// <summary>
        /// UnRegister alarms in the scheduler
        /// </summary>
        public override void unregisterAlarms()
        {
            // Removal ignores the EnableAlarms and SendAlarms flags, so jobs created earlier are
            // still removed after either flag is turned off.
            alAlarms = getAlarms();
            if (alAlarms == null) return;

            foreach (CAlarm alarm in alAlarms)
            {
                deleteJob(alarm);
            }

        }



        /// <summary>
        /// Reassign alarms in the scheduler
        /// </summary>
        public override void reassignAlarms()
        {
            // Reassignment runs only for a saved task (Id above zero) with alarms enabled; unlike
            // registration, it does not check the task's SendAlarms flag.
            if (workItem.Task.Id > 0 && workItem.Process.ProcessDefinition.ProcessDefinitionConfiguration.EnableAlarms)
            {
                alAlarms = getAlarms();
                if (alAlarms == null) return;

                var assignations = workItem.getAssignationRules();
                var alCurrentAssignees = workItem.Assignees;
                ArrayList recipientIds = new ArrayList();
                foreach (CAlarm alarm in alAlarms)
                {
                    recipientIds = ResolveAlarmRecipients(alarm, assignations, alCurrentAssignees);

                    // Only the message and recipients of the existing job are replaced; its
                    // schedule stays as it is.
                    if (recipientIds.Count > 0) reassignAlarm(alarm, recipientIds);
                }
            }
        }

        /// <summary>
        /// A generic implementation for calculating the users that the alarm must be sent to (i.e. the alarm users collection, assignados, notificar al anterior, etc).
        /// The scenarios h\to be taken in consideration are:
        /// 1) Regular sequence flow - next activity - Alarms and Recurring alarms should go to Alarm Assignees and Current Assignee if the Check Box "Send To Current Assignee" is checked;
        /// 2) Signal as a reference it's recommendable to use it too;
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="assignations"></param>
        /// <param name="alCurrentAssignees"></param>
        /// <returns></returns>
        private ArrayList ResolveAlarmRecipients(CAlarm alarm, Prirenor.Metadata.ProcessEngine.Assignations.Assignations assignations, ArrayList alCurrentAssignees)
        {
            // The recipients come from the alarm's user sets, evaluated against the work item and
            // the case properties as rule parameters.
            ArrayList alRecipientIds = alarm.RecipientsCollection.getArrayListUserIds(new object[] { workItem.APIWorkItem, workItem.Process.Properties });
            bool isSelfAssignation = false;
            if (alarm.SendToCurrentAssignee)
            {
                if (assignations != null && assignations.Preconditions != null)
                {
                    #region Loop for Preconditions and find if SelfAssignation is between then!

                    foreach (var precondition in assignations.Preconditions)
                    {
                        if (precondition.Method == Prirenor.Metadata.ProcessEngine.Assignations.AssignationMethod.SelfAssignation)
                        {
                            #region Verify if the current assignee(only one) is already on the candidatesList

                            // For a self-assignation activity the current assignee is added only
                            // when there is exactly one; with zero or several assignees nobody is
                            // added.
                            if (alCurrentAssignees.Count == 1 && !alRecipientIds.Contains(((CUser)alCurrentAssignees[0]).Id))
                                alRecipientIds.Add(((CUser)alCurrentAssignees[0]).Id);

                            #endregion Verify if the current assignee(only one) is already on the candidatesList

                            /*
                             * State this process flow is a SelfAssignation activity so,
                             * we don't need to anything more.
                             */
                            isSelfAssignation = true;
                            break; //Stop looping on the preconditions.
                        }
                    }
                    #endregion Loop for Preconditions and find if SelfAssignation is between then!
                }

                // Outside self-assignation, every current assignee is added and ids already in the
                // list are skipped.
                if (false == isSelfAssignation)
                {
                    #region Loop for the current assignee list and add to the list sent to the AlarmJob.

                    foreach (CUser tmpUser in alCurrentAssignees)
                        if (alRecipientIds.Contains(tmpUser.Id) == false)
                            alRecipientIds.Add(tmpUser.Id);
                    #endregion Loop for the current assignee list and add to the list sent to the AlarmJob.
                }
            }
            return alRecipientIds;
        }

        /// <summary>
        /// This method generates the recipients IDs and the JS Code of the Json object (Message) 
        /// </summary>
        /// <param name="alRecipientIds"></param>
        /// <returns></returns>
        protected JobMessageData CalculateJobCodeAndRecipients(ArrayList alRecipientIds) =>
        CalculateJobCodeAndRecipients(alRecipientIds?.Cast<int>().ToList());

        /// <summary>
        /// A null list passes through to the range add below.
        /// </summary>
        protected JobMessageData CalculateJobCodeAndRecipients(List<int> alRecipientIds)
        {
            var notification = _systemMessagesService.GetTaskAlarmText(workItem);
            var subject = notification.Subject;
            var body = notification.Body;

            // The recipient ids are deduplicated here, so the same user in several sets is
            // notified once.
            LanguageExt.HashSet<int> recipientIdSet =
                Prelude.HashSet<int>().AddOrUpdateRange(alRecipientIds);
            var allRecipientNames = GetRecipientsFullNames(notification.Subject, recipientIdSet);
            var allDelegatedUsers = GetAllDelegatesFromUsers(recipientIdSet).ToList();
            var currentAssignees = workItem.Assignees.Cast<CUser>().Filter(u => !string.IsNullOrEmpty(u.FullName)).ToList();

            var allRecipientsWithAssigneesList = string.Join(", ", recipientIdSet);
            // The scheduler script receives a literal null instead of an empty array when there
            // are no recipients or no delegates, e.g. ids 4 and 9 give "[4, 9]".
            var allRecipientsWithDelegatesList = (recipientIdSet.Any()) ? $"[{allRecipientsWithAssigneesList}]" : "null";
            var allRecipientsWithAssigneesAndDelegatesList = (allDelegatedUsers.Any()) ? $"[{string.Join(", ", allDelegatedUsers)}]" : "null";
            var recipientsFullNamesWithSeparator = string.Join(";", allRecipientNames);
            var currentAssigneeFullName = string.Join(", ", currentAssignees.Map(FullNameAndPositions));
            subject = subject.Replace("<RecipientFullName>", recipientsFullNamesWithSeparator);
            body = body.Replace("<Assignees>", currentAssigneeFullName);

            // Backslashes, single quotes and line breaks are escaped because subject and body are
            // embedded in single-quoted string literals in the generated script.
            subject = CMailer.ToScriptLiteral(subject).Replace("\u2028", "\\u2028").Replace("\u2029", "\\u2029");
            body = CMailer.ToScriptLiteral(body).Replace("\u2028", "\\u2028").Replace("\u2029", "\\u2029");

            string jsCodeFromAPIJS = "CMailer.sendMessageToDelegates(" + allRecipientsWithDelegatesList + "," + allRecipientsWithAssigneesAndDelegatesList + ", null, '" + subject + "', '" + body + "');";
            return new JobMessageData(jsCodeFromAPIJS, allRecipientsWithAssigneesList);
        }
        /// <summary>
        /// Builds a name such as "Ann Lee(Manager, Auditor)", with no space before the parenthesis,
        /// and adds no parenthesis when the user has no named positions.
        /// </summary>
        private string FullNameAndPositions(CUser user)
        {
            // Ensure the full name is not null.
            var userFullName = user.FullName ?? "";

            // Add the positions to the end of the FullName between parethenesis if there are any Positions.
            var userPositions = new List<string>();
            foreach (CPosition position in user.Positions)
            {
                // The localized display name is looked up by the position's guid, and the plain
                // display name is the fallback.
                var positionName = _resourceCatalog.GetResourceOrDefault($"{position.SGuid}:DisplayName",
                    position?.DisplayName ?? string.Empty);
                if (!string.IsNullOrEmpty(positionName))
                {
                    userPositions.Add(positionName);
                }
            }

            if (userPositions.Count > 0)
            {
                userFullName += "(" + string.Join(", ", userPositions) + ")";
            }

            return userFullName;
        }
        /// <summary>
        /// Full names of the recipients, for the subject's &lt;RecipientFullName&gt; tag; looked up only
        /// when the subject has that tag. Users without a full name are left out.
        /// </summary>
        private IEnumerable<string> GetRecipientsFullNames(string subject, LanguageExt.HashSet<int> userIds)
        {
            if (string.IsNullOrEmpty(subject) || !subject.Contains("<RecipientFullName>"))
            {
                return Enumerable.Empty<string>();
            }

            return userIds.Select(userId => _userManager.getUser(userId))
                          .Where(user => user != null && !string.IsNullOrEmpty(user.FullName))
                          .Select(user => user.FullName)
                          .ToList();
        }

        /// <summary>
        /// Returns the union of the users who have delegated to any recipient, each listed once.
        /// </summary>
        private IEnumerable<int> GetAllDelegatesFromUsers(LanguageExt.HashSet<int> userIds)
        {
            var allDelegatedUsersByEachAssigneeItems = Prelude.HashSet<int>();

            foreach (var userId in userIds)
            {
                var userDelegatedUsers = _userDelegationManager.GetUsersDelegatedByUser(userId);
                allDelegatedUsersByEachAssigneeItems = allDelegatedUsersByEachAssigneeItems.AddOrUpdateRange(userDelegatedUsers); 
            }

            return allDelegatedUsersByEachAssigneeItems.AsEnumerable();
        }

        /// <summary>
        /// Record alarms and alert in the scheduler
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="alRecipientIds"></param>
        /// <param name="usersAssignees"></param>
        private void recordJob(CAlarm alarm, ArrayList alRecipientIds, ArrayList usersAssignees)
        {
            // With no assignees there is no user whose time zone and preferences can place the
            // job, so nothing is recorded.
            if (alarm == null || usersAssignees == null) return;

            JobMessageData jobCodeAndRecipients = CalculateJobCodeAndRecipients(alRecipientIds);

            //Timezone for job
            //Is executed for one user because workItem.Assignees is executed by user (the job is the same for all users)
            string timeZoneUser = CJobTimeZoneUtility.GetTimeZoneJob(usersAssignees, Organization);
            // The time zone and preferences come from the assignee list as a whole, so one job
            // serves every assignee.
            CUserPreference userPreference = CJobTimeZoneUtility.GetUserPreference(usersAssignees);

            //Get current timme
            DateTime currentTimeUser = CJobTimeZoneUtility.GetCurrentTimeUser(timeZoneUser);
            DateTime currentTimeServer = CJobTimeZoneUtility.GetCurrentTimeServer();

            //Add job without specific timeZoneUser for job.
            DateTime startTimeServer = CJobTimeZoneUtility.GetCurrentTimeServer(getStartDate(alarm, workItem.Duration, workItem.ExtendedEstimatedDuration, userPreference, currentTimeUser), timeZoneUser);
            var jobId = addJob(alarm, startTimeServer, getRecurrTime(alarm, workItem.Duration), jobCodeAndRecipients.JobJSCode,
                                "Task Alarm Job", $"Task Alarm Case {workItem.Process.Id}", "Send Alarm", "Send Alarm",
                                $"Task Alarm Case {workItem.Process.Id}", currentTimeServer);

            // The log entry ties the job to the alarm, definition, task, case and work item, and
            // the same key finds the job again when it is reassigned or deleted.
            int job_log_id = addToAlarmJobLog(jobId, alarm.Id, currentTimeServer, workItem.Process.ProcessDefinition.Id, workItem.Task.Id, workItem.Process.Id, workItem.Id);
            addToAlarmJobRecipientLog(job_log_id, jobId, alarm.Id, jobCodeAndRecipients.CommaSeparatedRecipientIds);
        }

        /// <summary>
        /// Reassign alarms and alert in the scheduler
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="alRecipientIds"></param>
        private void reassignAlarm(CAlarm alarm, ArrayList alRecipientIds)
        {
            if (alarm == null || alRecipientIds == null) return;

            JobMessageData jobCodeAndRecipients = CalculateJobCodeAndRecipients(alRecipientIds);
            int idAlarmJob = getAlarmJobEntry(alarm.Id, workItem.Process.ProcessDefinition.Id, workItem.Task.Id, workItem.Process.Id, workItem.Id);
            // A zero or negative entry id means no job was logged for this alarm and work item, so
            // there is nothing to reassign.
            if (idAlarmJob > 0)
            {
                reassignJob(idAlarmJob, jobCodeAndRecipients.JobJSCode);                
                updateAlarmJobRecipientLog(alarm.Id, idAlarmJob, jobCodeAndRecipients.CommaSeparatedRecipientIds);
            }
        }

        /// <summary>
        /// Delete alarms and alert in the scheduler
        /// </summary>
        /// <param name="alarm"></param>
        private void deleteJob(CAlarm alarm)
        {
            if (alarm == null) return;

            int idAlarmJob = getAlarmJobEntry(alarm.Id, workItem.Process.ProcessDefinition.Id, workItem.Task.Id, workItem.Process.Id, workItem.Id);
            if (idAlarmJob != 0)
            {
                removeJob(idAlarmJob);
            }
        }

        /// <summary>
        /// Enalble job alarms from scheduler 
        /// </summary>
        /// <param name="alarm">Alarm whose job is enabled</param>
        public override void enableJob(CAlarm alarm)
        {
            if (alarm == null) return;

            // The entry id is passed on without checking that a job was found.
            int idJob = getAlarmJobEntry(alarm.Id, workItem.Process.ProcessDefinition.Id, workItem.Task.Id, workItem.Process.Id, workItem.Id);
            enableJob(idJob);
        }

        /// <summary>
        /// // Disable job alarms from scheduler
        /// </summary>
        /// <param name="alarm">Alarm whose job is disabled</param>
        public override void disableJob(CAlarm alarm)
        {
            if (alarm == null) return;

            int idJob = getAlarmJobEntry(alarm.Id, workItem.Process.ProcessDefinition.Id, workItem.Task.Id, workItem.Process.Id, workItem.Id);
            disableJob(idJob);
        }

        /// <summary>
        /// Get the alarms defined for the task
        /// </summary>
        /// <returns></returns>
        public override ArrayList getAlarms()
        {
            // Loads the alarms of the task
            ArrayList alAlarms = new ArrayList();
            DataTable dtAlarms = alarmBehaviorDA.getTaskAlarms(workItem.Task.Id);

            foreach (DataRow row in dtAlarms.Rows)
            {
                // The recurrence schedule type defaults to 1 when the column is missing or null,
                // so older tables still load.
                CAlarm alarm = new CAlarm(Convert.ToInt32(row["idAlarm"]), (PrireNor.Defs.EAlarmRecurrMode)Prirenor.UtilCommon.UtilCommons.NullToEnum(typeof(PrireNor.Defs.EAlarmRecurrMode), row["idAlarmRecurMode"], null), ((PrireNor.Defs.EAlarmLapseMode)Prirenor.UtilCommon.UtilCommons.NullToEnum(typeof(PrireNor.Defs.EAlarmRecurrMode), row["idLapseMode"], null)), Convert.ToInt32(row["alarmTime"]), Convert.ToInt32(row["recurrTime"]), UtilCommons.NullToBool(row["sendToCurrAssignee"], false), (Prirenor.UtilCommon.Scheduler.Enum.SchType)(row.Table.Columns.Contains("idRecurrSchType") ? (row["idRecurrSchType"] == DBNull.Value ? 1 : Convert.ToInt32(row["idRecurrSchType"])) : 1));
                alAlarms.Add(alarm);
            }

            return alAlarms;
        }

        public override long countJobAlarmByWorkitem()
        {
            return alarmBehaviorDA.countJobAlarmByWorkitem(workItem.Id);
        }
        #endregion

        #region Interface Implementation (IDisposable)

        public override void Dispose()
        {
            // Guarded so that calling Dispose more than once disposes the alarms and the data
            // access object only once.
            if (!disposed)
            {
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
