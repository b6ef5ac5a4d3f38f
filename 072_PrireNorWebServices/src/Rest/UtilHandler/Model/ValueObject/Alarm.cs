/*
 * Mutable data holder for an alarm tied to a task. It holds the alarm and task ids, KeyValueVO
 * selections for lapse mode, recurrence mode and schedule type, two integer time values and a flag
 * for sending alarms. Every property reads and writes its backing field directly with no checks,
 * so null selections or negative times are accepted.
 */
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject
{
    /// <summary>
    ///     Alarm Object
    /// </summary>
    public class Alarm
    {
        /// <summary>
        /// With no constructor, the ids and times start at zero, the KeyValueVO fields start null
        /// and SendAlarms starts false until they are assigned.
        /// </summary>
        private int _idAlarm;
        private int _idTask;
        private KeyValueVO _lapseMode;
        private KeyValueVO _recurrMode;
        private KeyValueVO _scheduleType;
        private int _alarmTime;
        private int _alarmRecurrTime;
        private bool _sendAlarms;

        public int IdAlarm
        {
            get => _idAlarm;
            set => _idAlarm = value;
        }

        public int IdTask
        {
            get => _idTask;
            set => _idTask = value;
        }

        public KeyValueVO LapseMode
        {
            get => _lapseMode;
            set => _lapseMode = value;
        }

        public KeyValueVO RecurrMode
        {
            get => _recurrMode;
            set => _recurrMode = value;
        }

        public KeyValueVO ScheduleType
        {
            get => _scheduleType;
            set => _scheduleType = value;
        }

        public int AlarmTime
        {
            get => _alarmTime;
            set => _alarmTime = value;
        }

        public int AlarmRecurrTime
        {
            get => _alarmRecurrTime;
            set => _alarmRecurrTime = value;
        }

        public bool SendAlarms
        {
            get => _sendAlarms;
            set => _sendAlarms = value;
        }
    }
}
