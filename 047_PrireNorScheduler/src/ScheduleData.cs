namespace PrireNor.Scheduler
{
	using System;

	/// <summary>
	/// Per-schedule run state; NextRunTime defaults to DateTime.MinValue until something sets it.
	/// </summary>
	public class ScheduleData
	{
		#region Properties

		private int id;
		private int objectId;
		private Prirenor.Interfaces.Jobs.ScheduleObjectType scheduleObjectType;
		private DateTime nextRunTime;

		/// <summary>
		/// Schedule Id
		/// </summary>
		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// ObjectId
		/// </summary>
		public int ObjectId
		{
			get { return objectId; }
			set { objectId = value; }
		}

		/// <summary>
		/// Type of schedule object
		/// </summary>
		public Prirenor.Interfaces.Jobs.ScheduleObjectType ScheduleObjectType
		{
			get { return scheduleObjectType; }
			set { scheduleObjectType = value; }
		}

		/// <summary>
		/// Time to run the next Job
		/// </summary>
		public DateTime NextRunTime
		{
			get { return nextRunTime; }
			set { nextRunTime = value; }
		}

		#endregion Properties
	}
}
