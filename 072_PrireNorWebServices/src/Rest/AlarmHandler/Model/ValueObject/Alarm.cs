/*
 * Carries one task alarm between the REST layer and the alarm facade. It holds the alarm and task
 * ids, the lapse, recurrence and schedule-type choices as id–name pairs, two integer times and the
 * send flags. HandlerVOAssembler fills instances from data rows, and AddAlarm and EditAlarm read
 * them back, passing on only the Id of each pair. SendToCurrAssignee is filled when reading but is
 * not passed by add or edit.
 */
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.AlarmHandler.Model.ValueObject
{
    public class Alarm
    {
        private int _idAlarm;
        private int _idTask;
        /// <summary>
        /// AddAlarm and EditAlarm read .Id from these three pairs without a null check, so all
        /// three must be set before those calls.
        /// </summary>
        private KeyValueVO _lapseMode;
        private KeyValueVO _recurrMode;
        private KeyValueVO _scheduleType;
        /// <summary>
        /// Read with Convert.ToInt32 from the alarmTime and recurrTime columns and passed to the
        /// business layer unchanged.
        /// </summary>
        private int _alarmTime;
        private int _alarmRecurrTime;
        private bool _sendAlarms;
        private int _sendToCurrAssignee;

        public int IdAlarm
        {
            get { return _idAlarm; }
            set { _idAlarm = value; }
        }

        public int IdTask
        {
            get { return _idTask; }
            set { _idTask = value; }
        }

        public KeyValueVO LapseMode
        {
            get { return _lapseMode; }
            set { _lapseMode = value; }
        }

        public KeyValueVO RecurrMode
        {
            get { return _recurrMode; }
            set { _recurrMode = value; }
        }

        public KeyValueVO ScheduleType
        {
            get { return _scheduleType; }
            set { _scheduleType = value; }
        }

        public int AlarmTime
        {
            get { return _alarmTime; }
            set { _alarmTime = value; }
        }

        public int AlarmRecurrTime
        {
            get { return _alarmRecurrTime; }
            set { _alarmRecurrTime = value; }
        }

        public bool SendAlarms
        {
            get { return _sendAlarms; }
            set { _sendAlarms = value; }
        }

        public int SendToCurrAssignee
        {
            get { return _sendToCurrAssignee; }
            set { _sendToCurrAssignee = value; }
        }
    }
}
