/*
 * Maps one row of the ALARMRECIPIENT table through LINQ to SQL Column attributes, holding one
 * recipient entry of an alarm. Every property simply reads or writes its private field. The row
 * points to an alarm and to role, skill, position, area, location or rule rows only by nullable
 * ids, and no associated objects are loaded. Include is a plain flag whose effect is decided by
 * callers, not here.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Contains alarm's recipient metadata
    /// </summary>
    [Table(Name = "ALARMRECIPIENT")]
    public class AlarmRecipient
    {
        #region Variables

        /// <summary>
        /// The database assigns this on insert (IsDbGenerated), and the value is copied back onto
        /// this object after the insert is submitted.
        /// </summary>
        private int _id;
        /// <summary>
        /// This shares the idAlarm column name with Alarm's primary key, but no Association
        /// attribute links the two. The alarm must therefore be fetched separately, and a recipient
        /// row can exist with no alarm id at all.
        /// </summary>
        private int? _idAlarm;
        /// <summary>
        /// The role, skill, position, area, location and rule ids are all optional and none is
        /// checked here, so a row may carry any mix of them, including none.
        /// </summary>
        private int? _idRole;
        private int? _idSkill;
        private int? _idPosition;
        private int? _idArea;
        private int? _idLocation;
        private int? _idRule;
        /// <summary>
        /// This is a non-nullable bool, so the column needs a value in every loaded row; a new
        /// instance starts at false.
        /// </summary>
        private bool _include;
        /// <summary>
        /// No initializer, so a new recipient keeps the Guid default until one is assigned.
        /// </summary>
        private Guid _guidAlarmRecipient;
        private int _dplyAlarmRecipient;

        #endregion

        #region Properties

        /// <summary>
        /// Unique, auto-generated Id for the alarm recipient
        /// </summary>
        [Column(Name = "idAlarmRecipient", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Alarm Id
        /// </summary>
        [Column(Name = "idAlarm")]
        public int? IdAlarm
        {
            get { return _idAlarm; }
            set { _idAlarm = value; }
        }

        /// <summary>
        /// Role Id
        /// </summary>
        [Column(Name = "idRole")]
        public int? IdRole
        {
            get { return _idRole; }
            set { _idRole = value; }
        }

        /// <summary>
        /// Skill Id
        /// </summary>
        [Column(Name = "idSkill")]
        public int? IdSkill
        {
            get { return _idSkill; }
            set { _idSkill = value; }
        }

        /// <summary>
        /// Position Id
        /// </summary>
        [Column(Name = "idPosition")]
        public int? IdPosition
        {
            get { return _idPosition; }
            set { _idPosition = value; }
        }

        /// <summary>
        /// Area Id
        /// </summary>
        [Column(Name = "idArea")]
        public int? IdArea
        {
            get { return _idArea; }
            set { _idArea = value; }
        }

        /// <summary>
        /// Location Id
        /// </summary>
        [Column(Name = "idLocation")]
        public int? IdLocation
        {
            get { return _idLocation; }
            set { _idLocation = value; }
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
        /// Include flag
        /// </summary>
        [Column(Name = "include")]
        public bool Include
        {
            get { return _include; }
            set { _include = value; }
        }

        /// <summary>
        /// Alarm recipient guid
        /// </summary>
        [Column(Name = "guidAlarmRecipient")]
        public Guid GuidAlarmRecipient
        {
            get { return _guidAlarmRecipient; }
            set { _guidAlarmRecipient = value; }
        }

        /// <summary>
        /// Alarm recipient deployment state
        /// </summary>
        [Column(Name = "dplyAlarmRecipient")]
        public int DplyAlarmRecipient
        {
            get { return _dplyAlarmRecipient; }
            set { _dplyAlarmRecipient = value; }
        }

        #endregion
    }
}
