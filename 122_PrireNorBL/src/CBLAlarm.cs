using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Defs;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.BusinessRules.Rules;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the task alarms (042's alarm pages).
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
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
            throw new NotImplementedException();
        }

        public DataTable GetTaskAlarmsList(int idTask)
        {
            throw new NotImplementedException();
        }

        public DataTable UpdateTaskAlarmsList(int idTask)
        {
            throw new NotImplementedException();
        }

        public DataTable CreateLapseModeList(bool ExtendedDurationEnabled)
        {
            throw new NotImplementedException();
        }

        public DataTable CreateRecurModeList()
        {
            throw new NotImplementedException();
        }

        public DataTable CreateTimeIntervalLists()
        {
            throw new NotImplementedException();
        }

        public DataTable UpdateAlarmFormFields(int idAlarm)
        {
            throw new NotImplementedException();
        }

        public IReadOnlyList<SystemRule> CreateBossLevelListAsList()
        {
            throw new NotImplementedException();
        }

        public DataTable UpdateRecipientsList(int idAlarm)
        {
            throw new NotImplementedException();
        }

        public object GetRecipientCount(int idAlarm, Guid idRule)
        {
            throw new NotImplementedException();
        }

        public void AddRecipient(int idAlarm, Guid idRule)
        {
            throw new NotImplementedException();
        }

        public void DeleteRecipients(int idAlarmRecipient)
        {
            throw new NotImplementedException();
        }

        public int AddAlarm(int idTask, int idAlarmRecurMode, int idLapseMode, int alarmTime, int recurrTime, bool sendToCurrAssignee, int idRecurrSchType)
        {
            throw new NotImplementedException();
        }

        public void DeleteAlarm(int idAlarm)
        {
            throw new NotImplementedException();
        }

        public void EditAlarm(int idTask, int idAlarmRecurMode, int idLapseMode, int alarmTime, int recurrTime, bool sendToCurrAssignee, int idRecurrSchType, int idAlarm)
        {
            throw new NotImplementedException();
        }

        public void EnableAlarms(int idTask)
        {
            throw new NotImplementedException();
        }

        public object AlarmsEnabled(int idTask)
        {
            throw new NotImplementedException();
        }

        public bool AddRecipientToAlarm(int idAlarm, Guid idRecipient)
        {
            throw new NotImplementedException();
        }

        public Dictionary<int, bool> DeleteRecipientsToAlarm(List<int> idAlarmRecipients)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
