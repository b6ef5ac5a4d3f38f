using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Scheduling
{
    /// <summary>
    /// Schedule class
    /// </summary>
    [Table(Name = "BASCHEDULE")]
    [Serializable]
    public class Schedule
    {
        /// <summary>
        /// Maps to the database-generated primary key idSchedule; LINQ to SQL fills it on insert,
        /// so an unsaved schedule still holds the default 0.
        /// </summary>
        private int _id;
        /// <summary>
        /// Only identifies the scheduled object together with _objectType; the same number under a
        /// different object type refers to a different object.
        /// </summary>
        private int _idScheduledObject;
        /// <summary>
        /// Stored as the idSchedObjType column, so the enum's underlying integer values are what
        /// the database holds; renumbering ScheduleObjectType members changes the meaning of
        /// existing rows.
        /// </summary>
        private ScheduleObjectType _objectType;
        /// <summary>
        /// Stored in schEnabled and kept separately from the recurrence fields, so the timing
        /// values stay intact while the schedule is switched off.
        /// </summary>
        private bool _enabled;
        /// <summary>
        /// The recurrence fields below are nullable ints that map one to one onto the sch* columns;
        /// null is stored as a database NULL, not as 0, so code reading them must handle the null
        /// case.
        /// </summary>
        private int? _type;
        private int? _interval;
        private int? _dayType;
        private int? _dayInterval;
        private int? _relativeInterval;
        private int? _recurrenceFactor;
        /// <summary>
        /// Start date and both times are kept as plain integers, not DateTime, so no time zone or
        /// calendar conversion happens while mapping; any encoding of the values is left to the
        /// code that reads and writes them.
        /// </summary>
        private int? _startDate;
        private int? _startTime;
        private int? _endTime;
        /// <summary>
        /// Kept separate from the database-generated Id, so the GUID, not the Id, is the value that
        /// can match the same schedule across databases.
        /// </summary>
        private Guid _guid;
        /// <summary>
        /// Stored in dplySchedule; the class itself never changes it, so it changes only where
        /// outside code sets it.
        /// </summary>
        private MetadataState _deploymentState;

        /// <summary>
        /// Id property
        /// </summary>
        [Column(Name = "idSchedule", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Gets or sets the scheduled object unique identifier.
        /// </summary>
        /// <value>
        /// The scheduled object unique identifier.
        /// </value>
        [Column(Name = "idSchedObjectId")]
        public int ObjectId
        {
            get
            {
                return _idScheduledObject;
            }
            set
            {
                _idScheduledObject = value;
            }
        }
        /// <summary>
        /// Gets or sets the type of the schedule object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        [Column(Name = "idSchedObjType")]
        public ScheduleObjectType ObjectType
        {
            get
            {
                return _objectType;
            }
            set
            {
                _objectType = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Schedule" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        [Column(Name = "schEnabled")]
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }
        /// <summary>
        /// Type Property
        /// </summary>
        [Column(Name = "schType")]
        public int? Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Interval property
        /// </summary>
        [Column(Name = "schInterval")]
        public int? Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                _interval = value;
            }
        }

        /// <summary>
        /// DayType property
        /// </summary>
        [Column(Name = "schSubDayType")]
        public int? DayType
        {
            get
            {
                return _dayType;
            }
            set
            {
                _dayType = value;
            }
        }

        /// <summary>
        /// DayInterval property
        /// </summary>
        [Column(Name = "schSubDayInterval")]
        public int? DayInterval
        {
            get
            {
                return _dayInterval;
            }
            set
            {
                _dayInterval = value;
            }
        }

        /// <summary>
        /// RelativeInterval property
        /// </summary>
        [Column(Name = "schRelativeInterval")]
        public int? RelativeInterval
        {
            get
            {
                return _relativeInterval;
            }
            set
            {
                _relativeInterval = value;
            }
        }

        /// <summary>
        /// RecurrienceFactor property
        /// </summary>
        [Column(Name = "schRecurrenceFactor")]
        public int? RecurrenceFactor
        {
            get
            {
                return _recurrenceFactor;
            }
            set
            {
                _recurrenceFactor = value;
            }
        }

        /// <summary>
        /// Start date property
        /// </summary>
        [Column(Name = "schStartDate")]
        public int? StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
            }
        }
        /// <summary>
        /// Start time property
        /// </summary>
        [Column(Name = "schStartTime")]
        public int? StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                _startTime = value;
            }
        }

        /// <summary>
        /// End time property
        /// </summary>
        [Column(Name = "schEndTime")]
        public int? EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                _endTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        [Column(Name = "guidSchedule")]
        public Guid Guid
        {
            get
            {
                return _guid;
            }
            set
            {
                _guid = value;
            }
        }

        /// <summary>
        /// Gets or sets deployment
        /// </summary>
        [Column(Name = "dplySchedule")]
        public MetadataState DeploymentState
        {
            get
            {
                return _deploymentState;
            }
            set
            {
                _deploymentState = value;
            }
        }
    }
}
