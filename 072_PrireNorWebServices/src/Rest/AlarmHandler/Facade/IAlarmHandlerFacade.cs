/*
 * Declares alarm operations keyed by integer ids. Listing by task returns Alarm objects, and
 * adding, editing, deleting and enabling return booleans. Four lookups return KeyValueVO lists,
 * and recipients are added one Guid at a time. Removing a list of recipient ids returns an
 * int-to-bool dictionary rather than a single result.
 */
using PrireNor.Web.Services.Rest.AlarmHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.AlarmHandler.Facade
{
    public interface IAlarmHandlerFacade
    {
        #region Funtions GET
        List<Alarm> GetTaskAlarms(int idTask);
        bool AddAlarm(Alarm alarm);
        List<KeyValueVO> GetRecurrMode();
        List<KeyValueVO> GetLapseMode();
        List<KeyValueVO> GetScheduleType();
        bool DeleteAlarm(int idAlarm);
        bool EditAlarm(Alarm alarm);
        bool EnableDiableAlarms(int idTask);
        List<KeyValueVO> GetBossLevel();
        List<KeyValueVO> GetAlarmRecipients(int idAlarm);
        bool AddRecipientToAlarm(int idAlarm, Guid idRecipient);
        Dictionary<int, bool> DeleteRecipientsToAlarm(List<int> idAlarmRecipients);
        #endregion
    }
}
