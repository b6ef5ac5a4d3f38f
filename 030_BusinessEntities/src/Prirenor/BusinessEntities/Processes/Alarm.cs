/*
 * Maps one row of the ALARM table through LINQ to SQL attributes. Each public property reads or
 * writes a private field and carries a Column attribute naming its column, so a DataContext reads
 * and writes the row by those names. The class holds no logic and no validation, and it has no
 * links to other objects: the rows it refers to are given only as ids. Optional references are
 * int?, so a database NULL loads as null, while the non-nullable members expect a value in every
 * row.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Contains alarm's metadata
    /// </summary>
    [Table(Name = "ALARM")]
    public class Alarm
    {
        #region Variables

        /// <summary>
        /// The database fills this on insert because the Id column is marked IsDbGenerated, and
        /// LINQ to SQL copies the generated value back after the insert is submitted.
        /// </summary>
        private int _id;
        /// <summary>
        /// This id and the five below it are nullable and independent. Nothing in this class
        /// requires any of them to be set or stops several from being set together, so the
        /// combination is left to the code that fills the alarm.
        /// </summary>
        private int? _idAlarmSendMode;
        private int? _idTask;
        private int? _idWorkflow;
        private int? _idRule;
        private int? _idAlarmRecurMode;
        private int? _idLapseMode;
        /// <summary>
        /// AlarmTime and RecurrTime are plain ints with no unit or range check in this class.
        /// Whatever number the column holds is returned unchanged.
        /// </summary>
        private int _alarmTime;
        private int _recurrTime;
        private bool _sendToCurrAssignee;
        /// <summary>
        /// This field has no initializer, so a new Alarm keeps the Guid type's default until a
        /// caller or the loader assigns one.
        /// </summary>
        private Guid _guidAlarm;
        private int _idRecurrSchType;
        /// <summary>
        /// The deployment state is kept as a raw int rather than a typed value, and nothing here
        /// checks which numbers it may take.
        /// </summary>
        private int _dplyAlarm;
        #endregion

        #region Properties

        /// <summary>
        /// Unique, auto-generated Id for the Alarm
        /// </summary>
        [Column(Name = "idAlarm", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Alarm sending mode
        /// </summary>
        [Column(Name = "idAlarmSendMode")]
        public int? IdAlarmSendMode
        {
            get { return _idAlarmSendMode; }
            set { _idAlarmSendMode = value; }
        }

        /// <summary>
        /// Task Id
        /// </summary>
        [Column(Name = "idTask")]
        public int? IdTask
        {
            get { return _idTask; }
            set { _idTask = value; }
        }

        /// <summary>
        /// Process Id
        /// </summary>
        [Column(Name = "idWorkflow")]
        public int? IdWorkflow
        {
            get { return _idWorkflow; }
            set { _idWorkflow = value; }
        }

        /// <summary>
        /// Rule Id
        /// </summary>
        [Column(Name = "idRule")]
        public int? IdRule
        {
            get { return _idRule; }
            set { _idRule = value; }
        }

        /// <summary>
        /// Alarm recurrence mode
        /// </summary>
        [Column(Name = "idAlarmRecurMode")]
        public int? IdAlarmRecurMode
        {
            get { return _idAlarmRecurMode; }
            set { _idAlarmRecurMode = value; }
        }

        /// <summary>
        /// Lapse Mode
        /// </summary>
        [Column(Name = "idLapseMode")]
        public int? IdLapseMode
        {
            get { return _idLapseMode; }
            set { _idLapseMode = value; }
        }

        /// <summary>
        /// Alarm lapse time
        /// </summary>
        [Column(Name = "alarmTime")]
        public int AlarmTime
        {
            get { return _alarmTime; }
            set { _alarmTime = value; }
        }

        /// <summary>
        /// Recurrence time
        /// </summary>
        [Column(Name = "recurrTime")]
        public int RecurrTime
        {
            get { return _recurrTime; }
            set { _recurrTime = value; }
        }

        /// <summary>
        /// Send alarm to the current taskitem assignee
        /// </summary>
        [Column(Name = "sendToCurrAssignee")]
        public bool SendToCurrAssignee
        {
            get { return _sendToCurrAssignee; }
            set { _sendToCurrAssignee = value; }
        }

        /// <summary>
        /// Alarm guid
        /// </summary>
        [Column(Name = "guidAlarm")]
        public Guid GuidAlarm
        {
            get { return _guidAlarm; }
            set { _guidAlarm = value; }
        }

        /// <summary>
        /// Recurrence schedule type Id
        /// </summary>
        [Column(Name = "idRecurrSchType")]
        public int IdRecurrSchType
        {
            get { return _idRecurrSchType; }
            set { _idRecurrSchType = value; }
        }

        /// <summary>
        /// Alarm deployment state
        /// </summary>
        [Column(Name = "dplyAlarm")]
        public int DplyAlarm
        {
            get { return _dplyAlarm; }
            set { _dplyAlarm = value; }
        }

        #endregion
    }
}
