/*
 * Declares a service-locator type for IScheduleServices and the LINQ to SQL entity for BASCHEDULE
 * rows. The entity holds the identity of a scheduled object, an enabled flag, a set of nullable
 * recurrence and timing numbers, a Guid and a deployment state. It declares no associations, so
 * the scheduled object is named only by the ObjectId and ObjectType pair and is never loaded as an
 * object here.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

using Prirenor.Injection.ServiceLocator;

namespace PrireNor.BusinessEntities.Scheduling
{
	/// <summary>
	/// Adds no members. All of its behaviour comes from the generic base, closed over
	/// IScheduleServices.
	/// </summary>
	public class ScheduleServicesServiceLocator : GlobalLazyComponentForLegacyCode<IScheduleServices>
	{
	}

	/// <summary>
	/// Marked Serializable so that .NET serialization can carry the whole entity, including every
	/// private field below.
	/// </summary>
	[Serializable]
	[Table(Name = "BASCHEDULE")]
	public class Schedule
	{
		#region Private Attributes

		private int _id;
		private int _idScheduledObject;
		private ScheduleObjectType _objectType;
		private bool _enabled;
		private int? _type;
		private int? _interval;
		private int? _dayType;
		private int? _dayInterval;
		private int? _relativeInterval;
		private int? _recurrenceFactor;
		private int? _startDate;
		private int? _startTime;
		private int? _endTime;
		private Guid _guid;
		private MetadataDeploymentState _deploymentState;

		#endregion

		#region Public Properties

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
		/// No association ties this number to a table. It only identifies a row when read together
		/// with ObjectType.
		/// </summary>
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
		/// Type through EndTime are nullable integers that this class accepts without any range
		/// check, including negatives. Null is stored as a database NULL.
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
		/// The date and times are kept as integers, not DateTime. No conversion to or from a date
		/// happens in this class.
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

		[Column(Name = "dplySchedule")]
		public MetadataDeploymentState DeploymentState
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


		#endregion
	}

}
