/*
 * Mutable record of one schedule: its identity, owner object, enabled and deleted flags and
 * recurrence settings, plus attached run data and extended info. Plain fields back every property
 * except ScheduleData and ScheduleExtendedInfo. Those two are created on first read, so callers
 * can set their members without checking for null.
 */
using System;

namespace PrireNor.Scheduler
{
	public class Schedule
	{
		#region Properties

		private Guid guidStartTimer;
		private int id;
		private int objectId;
		private Guid guidTask;
		private Prirenor.Interfaces.Jobs.ScheduleObjectType scheduleObjectType;
		private bool enabled;
		private Prirenor.Interfaces.Jobs.ScheduleType scheduleType;
		private int interval;
		private Prirenor.Interfaces.Jobs.SubdayType subDayType;
		private int subDayInterval;
		private int relativeInterval;
		private int recurrenceFactor;
		/// <summary>
		/// StartDate, StartTime and EndTime are plain ints stored exactly as given; nothing here
		/// converts them to dates or times.
		/// </summary>
		private int startDate;
		private int startTime;
		private int endTime;
		/// <summary>
		/// Both stay null until they are first read or assigned.
		/// </summary>
		private ScheduleData scheduleData;
		private ScheduleExtendedInfo scheduleExtendedInfo;
		private bool deleted;

		public Guid GuidStartTimer
		{
			get { return guidStartTimer; }
			set { guidStartTimer = value; }
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		public int ObjectId
		{
			get { return objectId; }
			set { objectId = value; }
		}

		public Guid GuidTask
		{
			get { return guidTask; }
			set { guidTask = value; }
		}

		/// <summary>
		/// Gets or sets ScheduleObjectType
		/// </summary>
		public Prirenor.Interfaces.Jobs.ScheduleObjectType ScheduleObjectType
		{
			get { return scheduleObjectType; }
			set { scheduleObjectType = value; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		public Prirenor.Interfaces.Jobs.ScheduleType ScheduleType
		{
			get { return scheduleType; }
			set { scheduleType = value; }
		}

		public int Interval
		{
			get { return interval; }
			set { interval = value; }
		}

		public Prirenor.Interfaces.Jobs.SubdayType SubDayType
		{
			get { return subDayType; }
			set { subDayType = value; }
		}

		public int SubDayInterval
		{
			get { return subDayInterval; }
			set { subDayInterval = value; }
		}

		public int RelativeInterval
		{
			get { return relativeInterval; }
			set { relativeInterval = value; }
		}

		public int RecurrenceFactor
		{
			get { return recurrenceFactor; }
			set { recurrenceFactor = value; }
		}

		public int StartDate
		{
			get { return startDate; }
			set { startDate = value; }
		}

		public int StartTime
		{
			get { return startTime; }
			set { startTime = value; }
		}

		public int EndTime
		{
			get { return endTime; }
			set { endTime = value; }
		}

		/// <summary>
		/// Gets or sets ScheduleData
		/// </summary>
		public ScheduleData ScheduleData
		{
			// Assigning null is allowed: the next read puts a new, empty ScheduleData in its
			// place, and the values held by the dropped instance are not recovered.
			get
			{
				if (scheduleData == null)
				{
					scheduleData = new ScheduleData();
				}
				return scheduleData;
			}
			set { scheduleData = value; }
		}

		public ScheduleExtendedInfo ScheduleExtendedInfo
		{
			// Created on first read in the same way as ScheduleData; a new ScheduleExtendedInfo
			// starts with ActiveWorkflow set to true.
			get
			{
				if (scheduleExtendedInfo == null)
				{
					scheduleExtendedInfo = new ScheduleExtendedInfo();
				}
				return scheduleExtendedInfo;
			}
			set { scheduleExtendedInfo = value; }
		}

		public bool Deleted
		{
			get { return deleted; }
			set { deleted = value; }
		}

		#endregion Properties
	}
}
