using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.ProcessEngine.Assignations;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Organization;
using PrireNor.Organization.UserDelegate;
using PrireNor.WFES.Alarms;
using PrireNor.WFES.DA;
using PrireNor.WFES.Messaging;
using PrireNor.WFES.Util;
using CAlarm = PrireNor.WFES.Alarms.CAlarm;
using CWorkItem = PrireNor.WFES.CWorkItem;
using EAlarmRecurrMode = PrireNor.Defs.EAlarmRecurrMode;
using EAlarmLapseMode = PrireNor.Defs.EAlarmLapseMode;
using JobMessageData = Prirenor.Interfaces.Jobs.JobMessageData;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using SchType = Prirenor.UtilCommon.Scheduler.Enum.SchType;

namespace PrireNor.WFES
{
    public partial class CTaskAlarmBehavior : CAlarmBehavior, IDisposable
    {
        /// <summary>
        /// Alarm behavior bound to one work item; the sender, assignees, creator and organization
        /// the base class uses all come from this work item and its process.
        /// </summary>
        protected CWorkItem workItem;
        /// <summary>
        /// Filled by the last getAlarms call in registerAlarms, reassignAlarms or unregisterAlarms,
        /// and disposed and cleared by Dispose.
        /// </summary>
        private ArrayList alAlarms;
        private readonly IUserDelegationManager _userDelegationManager;
        private readonly IUserManager _userManager;
        private readonly ISystemMessagesService _systemMessagesService;
        private readonly IResourceCatalog _resourceCatalog;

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
            get
            {
                return workItem.Process.Creator.Id;
            }
        }

        protected override COrganization Organization
        {
            get
            {
                return workItem.Process.Organization;
            }
        }

        /// <summary>
        /// Services are taken from the global service locator rather than injected, so this type
        /// can be created with only the work item.
        /// </summary>
        public CTaskAlarmBehavior(CWorkItem workItem)
        {
            this.workItem = workItem;
            alarmBehaviorDA = new CAlarmBehaviorDA();
            _userDelegationManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            _userManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IUserManagerFactory>.Service.CreateUserManager();
            _systemMessagesService = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<ISystemMessagesService>.Service;
            _resourceCatalog = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;

            disposed = false;

        }

        /// <summary>
        /// Schedule Alarms for this work item
        /// </summary>
        public override void registerAlarms()
        {
            // Alarms are scheduled only when both the process definition and the task allow them;
            // otherwise nothing is recorded.
            if (workItem.Process.ProcessDefinition.ProcessDefinitionConfiguration.EnableAlarms && workItem.Task.SendAlarms)
            {
                alAlarms = getAlarms();
                if (alAlarms != null)
                {
                    // Calculates users recipients
                    var recipientIds = new ArrayList();
                    var assignations = workItem.getAssignationRules();
                    var assignees = workItem.Assignees;

                    // Recipients are resolved per alarm because each alarm has its own recipient
                    // collection and its own current-assignee flag.
                    foreach (CAlarm alarm in alAlarms)
                    {
                        // Resolve recipients according to current assignees and supervisors if the rules are different to manual then the asigness are not take into account
                        recipientIds = ResolveAlarmRecipients(alarm, assignations, assignees);
                        // An alarm that resolves to no recipients gets no job.
                        if (recipientIds.Count > 0)
                            recordJob(alarm, recipientIds, assignees);
                    }
                }
            }
        }

        /// <summary>
        /// Unschedule Alarms for this work item
        /// </summary>
        public override void unregisterAlarms()
        {
            alAlarms = getAlarms();

            if (alAlarms != null)
            {
                foreach (CAlarm alarm in alAlarms)
                    deleteJob(alarm);
            }
        }

        /// <summary>
        /// Reassign all  alarms
        /// </summary>
        public override void reassignAlarms()
        {
            // Only tasks with a positive id are reassigned; unlike registerAlarms, the task's
            // SendAlarms flag is not checked here.
            if (workItem.Task.Id > 0 && workItem.Process.ProcessDefinition.ProcessDefinitionConfiguration.EnableAlarms)
            {
                alAlarms = getAlarms();

                if (alAlarms != null)
                {
                    // Resolve recipients according to current assignees and supervisors
                    var recipientIds = new ArrayList();
                    var assignations = workItem.getAssignationRules();
                    var assignees = workItem.Assignees;

                    foreach (CAlarm alarm in alAlarms)
                    {
                        recipientIds = ResolveAlarmRecipients(alarm, assignations, assignees);

                        // Alarms with no recipients keep their existing job unchanged.
                        if (recipientIds.Count > 0)
                            reassignAlarm(alarm, recipientIds);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the alarm's configured recipient ids, plus current assignees when the alarm asks
        /// for them; ids are never added twice.
        /// </summary>
        private ArrayList ResolveAlarmRecipients(CAlarm alarm, Assignations assignations, ArrayList alCurrentAssignees)
        {
            // Collects users from alarm's recipients
            var alFinalRecipientIds = alarm.RecipientsCollection.getArrayListUserIds(workItem.APIWorkItem, workItem.Process.Properties);

            if (alarm.SendToCurrentAssignee)
            {
                //[Assignations]Send the alarm message to ALL activity's assignees

                bool assigned = false;

                if (assignations != null && assignations.Preconditions != null)
                {
                    //Evaluates assignation mode: If it is manual, retrieves the current assignee as reciepnt - otherwise send the alarm to ALL work´s item assignees
                    foreach (var precondition in assignations.Preconditions)
                    {
                        // The first manual precondition decides: only a single current assignee is
                        // added, and with several assignees none is added.
                        if (precondition.Method == AssignationMethod.Manual)
                        {
                            //IF IT IS MANUAL, IT WAS A RECLAMATION OR REJECT - then reassigner it is taking into account
                            if (alCurrentAssignees.Count == 1 && !alFinalRecipientIds.Contains(((CUser)alCurrentAssignees[0]).Id))
                            {
                                alFinalRecipientIds.Add(((CUser)alCurrentAssignees[0]).Id);

                            }
                            assigned = true;
                            break;
                        }
                    }
                }

                //RESOLVE OTHER DIFFERENT ASSIGNATION RULES (Reassigned working item and there is no rule about that instead of manual assignement)
                if (!assigned)
                {
                    //Add all Current Assignees as recipients
                    foreach (CUser user in alCurrentAssignees)
                    {
                        if (!alFinalRecipientIds.Contains(user.Id))
                        {
                            alFinalRecipientIds.Add(user.Id);
                        }
                    }
                }
            }
            return alFinalRecipientIds;
        }

        /// <summary>
        /// ArrayList overload; every element must be a boxed int, or Cast throws.
        /// </summary>
        protected JobMessageData CalculateJobCodeAndRecipients(ArrayList alRecipientIds)
        {
            return CalculateJobCodeAndRecipients(
                alRecipientIds.Cast<int>().ToList());
        }

        /// <summary>
        /// Creates a code that sends an email to a list of user-ids and their delegates by
        /// calling the 'CMailer.sendMessageToDelegates' client side method.
        /// Also returns a list of the recipient ids as a comma separated list.
        /// </summary>
        /// <param name="alRecipientIds"></param>
        /// <returns>The job code and a CSV list of recipient ids</returns>
        protected JobMessageData CalculateJobCodeAndRecipients(List<int> alRecipientIds)
        {
            //Gets the notification message
            var notificationMessage = _systemMessagesService.GetTaskAlarmText(workItem);

            var subject = notificationMessage.Subject;
            var body = notificationMessage.Body;

            // A hash set drops duplicate ids, so [5, 5, 7] yields two recipients.
            var recipientIds = LanguageExt.Prelude.HashSet<int>().AddOrUpdateRange(alRecipientIds);

            var recipientNames = GetRecipientsFullNames(notificationMessage.Subject, recipientIds);
            var delegatesUsersEnumarable = GetAllDelegatesFromUsers(recipientIds);
            var delegatesUsers = delegatesUsersEnumarable.ToList();
            var assignees = workItem.Assignees.Cast<CUser>()
                                              .Filter(u => !string.IsNullOrEmpty(u.FullName))
                                              .ToList();

            // This comma-separated list is both the JS array body and the text stored in the
            // recipient log.
            var recipientIdsStr = $"{string.Join(", ", recipientIds)}";
            // An empty list becomes the literal null, not an empty array, in the generated call.
            var recipientIdsJs = recipientIds.Any() ? $"[{recipientIdsStr}]" : "null";
            var delegateUsersIdsJs = delegatesUsers.Any() ? $"[{string.Join(", ", delegatesUsers)}]" : "null";
            var recipientNamesStr = String.Join(";", recipientNames);
            var assigneesStr = string.Join(", ", assignees.Select(FullNameAndPositions));


            subject = subject.Replace("<RecipientFullName>", recipientNamesStr);
            body = body.Replace("<Assignees>", assigneesStr);

            subject = CMailer.ToScriptLiteral(subject);
            body = CMailer.ToScriptLiteral(body);

            // Subject and body go into single-quoted JS literals, which is why both were escaped
            // above.
            var jsCode = $"CMailer.sendMessageToDelegates({recipientIdsJs},{delegateUsersIdsJs}, null, '{subject}', '{body}');";
            
            return new JobMessageData(jsCode, recipientIdsStr);
        }

        /// <summary>
        /// Produces "Name(Pos A, Pos B)" with no space before the parenthesis; positions whose
        /// display name resolves empty are skipped.
        /// </summary>
        private string FullNameAndPositions(CUser user)
        {
            var fullname = user.FullName ?? "";
            var positions = new List<string>();
            foreach (CPosition position in user.Positions)
            {
                // The resource key is the position's SGuid plus ":DisplayName", falling back to
                // the position's own display name.
                var displayName = _resourceCatalog.GetResourceOrDefault(position.SGuid + ":DisplayName", position?.DisplayName ?? string.Empty);                                                            ;
                if (!string.IsNullOrEmpty(displayName))
                {
                    positions.Add(displayName);
                }   
            }

            if (positions.Count > 0)
            {
                fullname += "(" + string.Join(", ", positions) + ")";
            }
            return fullname;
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
        /// Union of the delegates of every recipient; a delegate shared by several users appears
        /// once.
        /// </summary>
        private IEnumerable<int> GetAllDelegatesFromUsers(LanguageExt.HashSet<int> userIds)
        {
            var delegates = LanguageExt.Prelude.HashSet<int>();

            foreach (int userId in userIds)
            {
                var userDelegates = _userDelegationManager.GetUsersDelegatedByUser(userId, 0);
                delegates = delegates.AddOrUpdateRange(userDelegates);
            }

            return delegates.AsEnumerable();
        }

        /// <summary>
        /// Adds records to tables Job and CaseAlarmJobSCJob
        /// </summary>
        /// <param name="alarm">CAlarm object</param>
        /// <param name="alRecipientIds">recipient ids</param>
        /// <param name="usersAssignees">Assignees in case of alarm sent to current assignee</param>
        private void recordJob(CAlarm alarm, ArrayList alRecipientIds, ArrayList usersAssignees)
        {
            // Nothing is recorded when the alarm or the assignee list is null.
            if (alarm != null && usersAssignees != null )
            {
                //Calculates the alarm code and recipients 
                JobMessageData alarmCodeAndRecipients = CalculateJobCodeAndRecipients(alRecipientIds);

                // The start date is computed in the assignees' time zone and then converted back
                // to server time.
                var timeZoneUser = CJobTimeZoneUtility.GetTimeZoneJob(usersAssignees, Organization);
                var userPreferences = CJobTimeZoneUtility.GetUserPreference(usersAssignees);

                var timeUser = CJobTimeZoneUtility.GetCurrentTimeUser(timeZoneUser);
                var timeServer = CJobTimeZoneUtility.GetCurrentTimeServer();

                var startDate = CJobTimeZoneUtility.GetCurrentTimeServer(this.getStartDate(alarm, workItem.Duration, workItem.ExtendedEstimatedDuration, userPreferences, timeUser), timeZoneUser);

                // Create alarm job
                int id = this.addJob(alarm, startDate, this.getRecurrTime(alarm, workItem.Duration), alarmCodeAndRecipients.JobJSCode, "Task Alarm Job", "Task Alarm Case " + this.workItem.Process.Id, "Send Alarm", "Send Alarm", "Task Alarm Case " + this.workItem.Process.Id, timeServer);

                // Add entry to table CaseAlarmJobLog
                int entryId = this.addToAlarmJobLog(id, alarm.Id, timeServer, workItem.Process.ProcessDefinition.Id, workItem.Task.Id, workItem.Process.Id, workItem.Id);

                // Add entry to table CaseAlarmJobRecipientLog
                this.addToAlarmJobRecipientLog(entryId, id, alarm.Id, alarmCodeAndRecipients.CommaSeparatedRecipientIds);
            }
        }

        /// <summary>
        /// Reassign the alarm
        /// </summary>
        /// <param name="alarm">CAlarm object</param>
        /// <param name="alRecipientIds">recipient ids</param>
        private void reassignAlarm(CAlarm alarm, ArrayList alRecipientIds)
        {
            if (alarm != null && alRecipientIds != null )
            {
                //Calculates the alarm code and recipients 
                JobMessageData alarmCodeAndRecipients = CalculateJobCodeAndRecipients(alRecipientIds);

                // Get the Job entry
                int idJob = this.getAlarmJobEntry(alarm.Id, workItem.Process.ProcessDefinition.Id, workItem.Task.Id, workItem.Process.Id, workItem.Id);
                if (idJob > 0)
                {
                    ////Update job code
                    this.reassignJob(idJob, alarmCodeAndRecipients.JobJSCode);

                    // Update entry to table CaseAlarmJobRecipientLog
                    this.updateAlarmJobRecipientLog(alarm.Id, idJob, alarmCodeAndRecipients.CommaSeparatedRecipientIds);
                }
            }
        }

        /// <summary>
        /// Removes records to tables Job, CaseAlarmJobLog and CaseAlarmJobSCJob
        /// </summary>
        /// <param name="alarm">CAlarm object</param>
        private void deleteJob(CAlarm alarm)
        {
            if (alarm != null)
            {
                // Gets job id
                int id = this.getAlarmJobEntry(alarm.Id, workItem.Process.ProcessDefinition.Id, workItem.Task.Id, workItem.Process.Id, workItem.Id);

                // An id of zero means no job exists for this alarm.
                if (id != 0)
                    // Remove the job
                    this.removeJob(id);
            }
        }

        /// <summary>
        /// Enable a job
        /// </summary>
        /// <param name="alarm">CAlarm object</param>
        public override void enableJob(CAlarm alarm)
        {
            if (alarm != null)
            {
                // Gets job id
                int id = this.getAlarmJobEntry(alarm.Id, workItem.Process.ProcessDefinition.Id, workItem.Task.Id, workItem.Process.Id, workItem.Id);

                // Enable the job
                enableJob(id);
            }
        }

        /// <summary>
        /// Disables a job
        /// </summary>
        /// <param name="alarm">CAlarm object</param>
        public override void disableJob(CAlarm alarm)
        {
            if (alarm != null)
            {
                // Gets job id
                int id = this.getAlarmJobEntry(alarm.Id, workItem.Process.ProcessDefinition.Id, workItem.Task.Id, workItem.Process.Id, workItem.Id);

                // Disables the job
                disableJob(id);
            }
        }

        /// <summary>
        /// Gets the alarms for the work item
        /// </summary>
        /// <returns>ArrayList</returns>
        public override ArrayList getAlarms()
        {
            ArrayList alAlarms = new ArrayList();

            DataTable dt = alarmBehaviorDA.getTaskAlarms(workItem.Task.Id);

            // Iterate data
            foreach (DataRow drAlarm in dt.Rows)
            {
                // A missing idRecurrSchType column or a DBNull value both default to FINITE.
                CAlarm alarm = new CAlarm(
                    Convert.ToInt32(drAlarm["idAlarm"]),
                    (EAlarmRecurrMode)UtilCommons.NullToEnum(typeof(EAlarmRecurrMode), drAlarm["idAlarmRecurMode"]),
                    (EAlarmLapseMode)UtilCommons.NullToEnum(typeof(EAlarmRecurrMode), drAlarm["idLapseMode"]),
                    Convert.ToInt32(drAlarm["alarmTime"]),
                    Convert.ToInt32(drAlarm["recurrTime"]),
                    UtilCommons.NullToBool(drAlarm["sendToCurrAssignee"]),
                    drAlarm.Table.Columns.Contains("idRecurrSchType") ? (drAlarm["idRecurrSchType"] == DBNull.Value ? SchType.None : (SchType)Convert.ToInt32(drAlarm["idRecurrSchType"])) : SchType.None);

                alAlarms.Add(alarm);
            }

            return alAlarms;
        }

        /// <summary>
        /// Count alarms by workitem
        /// </summary>
        /// <returns>Alarms by workitem</returns>
        public override long countJobAlarmByWorkitem()
        {
            return alarmBehaviorDA.countJobAlarmByWorkitem(workItem.Id);
        }

        /// <summary>
        /// Releases all the resources used by the CTaskAlarmBehavior object
        /// </summary>
        public override void Dispose()
        {
            // Repeated calls have no effect once disposed is set.
            if (!disposed)
            {
                if (alAlarms != null)
                {
                    foreach (CAlarm alarm in alAlarms)
                        alarm.Dispose();

                    alAlarms = null;
                }

                if (alarmBehaviorDA != null)
                    alarmBehaviorDA.Dispose();

                disposed = true;
            }
        }
    }
}
