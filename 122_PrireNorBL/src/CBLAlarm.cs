using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Defs;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.BusinessRules.Rules;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the task alarms (042's alarm page, 072's alarm handler): the ALARM,
    /// ALARMRECIPIENT and mode tables 002's schema and 017's alarm SQL name, the recipients as 114's
    /// assignation system rules, and the scheduler's alarm job type through 077's job manager.
    /// </summary>
    public class CBLAlarm : IBLAlarm
    {
        private readonly IJobManagerFacadeFactory _jobManagerFacadeFactory;

        public CBLAlarm(IJobManagerFacadeFactory jobManagerFacadeFactory)
        {
            _jobManagerFacadeFactory = jobManagerFacadeFactory;
        }

        public DataTable UpdateTaskData(int idTask)
        {
            // The task with its workflow version, process and application (the page's title).
            return BLData.Table("SELECT TASK.idTask, TASK.tskDisplayName, WORKFLOW.idWorkflow, WORKFLOW.wfVersion, WFCLASS.idWfClass, WFCLASS.wfClsDisplayName,"
                + " APPLICATION.idApplication, APPLICATION.appDisplayName FROM TASK INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = TASK.idWorkflow"
                + " INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWfClass INNER JOIN CATEGORY ON CATEGORY.idCategory = WFCLASS.idCategory"
                + " INNER JOIN APPLICATION ON APPLICATION.idApplication = CATEGORY.idApplication WHERE TASK.idTask = @idTask", "@idTask", idTask);
        }

        public DataTable GetTaskAlarmsList(int idTask)
        {
            return BLData.Table("SELECT ALARM.idAlarm, ALARM.idLapseMode, ALARMLAPSEMODE.lmName, ALARM.idAlarmRecurMode, ALARMRECURMODE.armName, ALARM.idRecurrSchType AS idSchType,"
                + " ALARM.alarmTime, ALARM.recurrTime, TASK.sendAlarms, ALARM.sendToCurrAssignee" + AlarmsOfTask + " ORDER BY ALARM.idAlarm", "@idTask", idTask);
        }

        public DataTable UpdateTaskAlarmsList(int idTask)
        {
            // The page's grid: the id, then recurrence mode, alarm time, lapse mode, recurrence time, schedule type and the flag.
            return BLData.Table("SELECT ALARM.idAlarm, ALARMRECURMODE.armName, ALARM.alarmTime, ALARMLAPSEMODE.lmName, ALARM.recurrTime, ALARM.idRecurrSchType,"
                + " ALARM.sendToCurrAssignee" + AlarmsOfTask + " ORDER BY ALARM.idAlarm", "@idTask", idTask);
        }

        public DataTable CreateLapseModeList(bool ExtendedDurationEnabled)
        {
            // The lapse modes; those of the extended due date (4 to 6) only with extended durations.
            return BLData.Table("SELECT idLapseMode, lmName FROM ALARMLAPSEMODE" + (ExtendedDurationEnabled ? string.Empty : " WHERE idLapseMode <= @lastOrdinary") + " ORDER BY idLapseMode",
                "@lastOrdinary", 3);
        }

        public DataTable CreateRecurModeList()
        {
            return BLData.Table("SELECT idAlarmRecurMode, armName FROM ALARMRECURMODE ORDER BY idAlarmRecurMode");
        }

        public DataTable CreateTimeIntervalLists()
        {
            return BLData.Table("SELECT idSchType, schtName FROM SCHTYPE ORDER BY idSchType");
        }

        public DataTable UpdateAlarmFormFields(int idAlarm)
        {
            return BLData.Table("SELECT ALARM.* FROM ALARM WHERE idAlarm = @idAlarm", "@idAlarm", idAlarm);
        }

        public IReadOnlyList<SystemRule> CreateBossLevelListAsList()
        {
            // The built-in assignation rules an alarm can be sent to: the current assignee, the bosses
            // of levels 1 to 10 and the radicator (114's system rules).
            List<SystemRule> rules = new List<SystemRule> { SystemRuleManager.Get("AssignationCurrentAssignee"), SystemRuleManager.Get("AssignationCurrentAssigneeBoss") };
            for (int level = 2; level <= 10; level++)
            {
                rules.Add(SystemRuleManager.Get("AssignationCurrentAssigneeBoss_Level" + level));
            }
            rules.Add(SystemRuleManager.Get("AssignationRadicator"));
            return rules;
        }

        public DataTable UpdateRecipientsList(int idAlarm)
        {
            return BLData.Table("SELECT ALARMRECIPIENT.idAlarmRecipient, BIZRULE.ruleDisplayName, BIZRULE.guidRule FROM ALARMRECIPIENT"
                + " INNER JOIN BIZRULE ON BIZRULE.idRule = ALARMRECIPIENT.idRule WHERE ALARMRECIPIENT.idAlarm = @idAlarm ORDER BY ALARMRECIPIENT.idAlarmRecipient", "@idAlarm", idAlarm);
        }

        public object GetRecipientCount(int idAlarm, Guid idRule)
        {
            return BLData.Scalar("SELECT COUNT(*) FROM ALARMRECIPIENT INNER JOIN BIZRULE ON BIZRULE.idRule = ALARMRECIPIENT.idRule"
                + " WHERE ALARMRECIPIENT.idAlarm = @idAlarm AND BIZRULE.guidRule = @guidRule", "@idAlarm", idAlarm, "@guidRule", idRule);
        }

        public void AddRecipient(int idAlarm, Guid idRule)
        {
            BLData.Insert("INSERT INTO ALARMRECIPIENT (idAlarm, idRule, include, guidAlarmRecipient) SELECT @idAlarm, idRule, 1, @guidAlarmRecipient FROM BIZRULE WHERE guidRule = @guidRule",
                "ALARMRECIPIENT", "idAlarmRecipient", "@idAlarm", idAlarm, "@guidAlarmRecipient", Guid.NewGuid(), "@guidRule", idRule);
        }

        public void DeleteRecipients(int idAlarmRecipient)
        {
            BLData.Execute("DELETE FROM ALARMRECIPIENT WHERE idAlarmRecipient = @idAlarmRecipient", "@idAlarmRecipient", idAlarmRecipient);
        }

        public int AddAlarm(int idTask, int idAlarmRecurMode, int idLapseMode, int alarmTime, int recurrTime, bool sendToCurrAssignee, int idRecurrSchType)
        {
            // A task's alarm also names the task's workflow; the new alarm's id is returned.
            return BLData.Insert("INSERT INTO ALARM (idTask, idWorkflow, idAlarmRecurMode, idLapseMode, alarmTime, recurrTime, sendToCurrAssignee, idRecurrSchType, guidAlarm)"
                + " SELECT idTask, idWorkflow, @idAlarmRecurMode, @idLapseMode, @alarmTime, @recurrTime, @sendToCurrAssignee, @idRecurrSchType, @guidAlarm FROM TASK WHERE idTask = @idTask",
                "ALARM", "idAlarm", "@idAlarmRecurMode", idAlarmRecurMode, "@idLapseMode", idLapseMode, "@alarmTime", alarmTime, "@recurrTime", recurrTime,
                "@sendToCurrAssignee", sendToCurrAssignee, "@idRecurrSchType", idRecurrSchType, "@guidAlarm", Guid.NewGuid(), "@idTask", idTask);
        }

        public void DeleteAlarm(int idAlarm)
        {
            BLData.Execute("DELETE FROM ALARMRECIPIENT WHERE idAlarm = @idAlarm", "@idAlarm", idAlarm);
            BLData.Execute("DELETE FROM ALARM WHERE idAlarm = @idAlarm", "@idAlarm", idAlarm);
        }

        public void EditAlarm(int idTask, int idAlarmRecurMode, int idLapseMode, int alarmTime, int recurrTime, bool sendToCurrAssignee, int idRecurrSchType, int idAlarm)
        {
            BLData.Execute("UPDATE ALARM SET idAlarmRecurMode = @idAlarmRecurMode, idLapseMode = @idLapseMode, alarmTime = @alarmTime, recurrTime = @recurrTime,"
                + " sendToCurrAssignee = @sendToCurrAssignee, idRecurrSchType = @idRecurrSchType WHERE idAlarm = @idAlarm AND idTask = @idTask",
                "@idAlarmRecurMode", idAlarmRecurMode, "@idLapseMode", idLapseMode, "@alarmTime", alarmTime, "@recurrTime", recurrTime,
                "@sendToCurrAssignee", sendToCurrAssignee, "@idRecurrSchType", idRecurrSchType, "@idAlarm", idAlarm, "@idTask", idTask);
        }

        public void EnableAlarms(int idTask)
        {
            // Switches the task's alarms on or off (TASK.sendAlarms); switched on, the scheduler's alarm job type runs again.
            BLData.Execute("UPDATE TASK SET sendAlarms = CASE WHEN sendAlarms = 1 THEN 0 ELSE 1 END WHERE idTask = @idTask", "@idTask", idTask);
            if (Convert.ToBoolean(AlarmsEnabled(idTask)))
            {
                _jobManagerFacadeFactory.GetJobManagerFacade().EnableJobType(Prirenor.UtilCommon.Scheduler.Enum.JobType.Alarm);
            }
        }

        public object AlarmsEnabled(int idTask)
        {
            return BLData.Scalar("SELECT sendAlarms FROM TASK WHERE idTask = @idTask", "@idTask", idTask);
        }

        public bool AddRecipientToAlarm(int idAlarm, Guid idRecipient)
        {
            // A rule already among the alarm's recipients is not added twice.
            if (Convert.ToInt32(GetRecipientCount(idAlarm, idRecipient)) > 0)
            {
                return false;
            }
            AddRecipient(idAlarm, idRecipient);
            return true;
        }

        public Dictionary<int, bool> DeleteRecipientsToAlarm(List<int> idAlarmRecipients)
        {
            // Each recipient is deleted on its own; the answer says which were.
            Dictionary<int, bool> deleted = new Dictionary<int, bool>();
            foreach (int idAlarmRecipient in idAlarmRecipients)
            {
                try
                {
                    DeleteRecipients(idAlarmRecipient);
                    deleted[idAlarmRecipient] = true;
                }
                catch (Exception)
                {
                    deleted[idAlarmRecipient] = false;
                }
            }
            return deleted;
        }

        public void Dispose()
        {
        }

        /// <summary>The task's alarms with their recurrence and lapse modes.</summary>
        private const string AlarmsOfTask = " FROM ALARM INNER JOIN TASK ON TASK.idTask = ALARM.idTask"
            + " INNER JOIN ALARMRECURMODE ON ALARMRECURMODE.idAlarmRecurMode = ALARM.idAlarmRecurMode"
            + " INNER JOIN ALARMLAPSEMODE ON ALARMLAPSEMODE.idLapseMode = ALARM.idLapseMode WHERE ALARM.idTask = @idTask";
    }
}
