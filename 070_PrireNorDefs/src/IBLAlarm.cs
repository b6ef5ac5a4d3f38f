/*
 * Contract for managing alarms on workflow tasks: reading and refreshing a task's alarms,
 * creating, editing and deleting them, and attaching or removing recipients, mostly exchanged as
 * DataTable rows. It also builds the option lists (lapse modes, recurrence modes, time intervals,
 * boss levels) that an alarm form shows. Implementations are IDisposable, so callers should
 * dispose them after use.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Prirenor.Metadata.BusinessRules.Rules;

namespace PrireNor.Defs
{
    public interface IBLAlarm : IDisposable
    {
        DataTable UpdateTaskData(int idTask);

        DataTable GetTaskAlarmsList(int idTask);

        DataTable UpdateTaskAlarmsList(int idTask);

        DataTable CreateLapseModeList(bool ExtendedDurationEnabled);

        DataTable CreateRecurModeList();

        DataTable CreateTimeIntervalLists();

        DataTable UpdateAlarmFormFields(int idAlarm);

        IReadOnlyList<SystemRule> CreateBossLevelListAsList();

        DataTable UpdateRecipientsList(int idAlarm);

        object GetRecipientCount(int idAlarm, Guid idRule);

        void AddRecipient(int idAlarm, Guid idRule);

        void DeleteRecipients(int idAlarmRecipient);

        int AddAlarm(int idTask, int idAlarmRecurMode, int idLapseMode, int alarmTime, int recurrTime, bool sendToCurrAssignee, int idRecurrSchType);

        void DeleteAlarm(int idAlarm);

        /// <summary>
        /// Takes the same arguments as AddAlarm in the same order, with idAlarm added last.
        /// </summary>
        void EditAlarm(int idTask, int idAlarmRecurMode, int idLapseMode, int alarmTime, int recurrTime, bool sendToCurrAssignee, int idRecurrSchType, int idAlarm);

        void EnableAlarms(int idTask);

        object AlarmsEnabled(int idTask);

        bool AddRecipientToAlarm(int idAlarm, Guid idRecipient);

        Dictionary<int, bool> DeleteRecipientsToAlarm(List<int> idAlarmRecipients);
    }
}
