/*
 * Holds the integer-coded schedule values that GetOldScheduleParameters and
 * GetOldRecurringParameters fill and MapBusinessToExecutionObject passes on.
 */
using System;

namespace PrireNor.EntityManager.DA
{
	class OldScheduleParameters
	{
		public int Type { get; set; }
		public int Interval { get; set; }
		public int RecurrenceFactor { get; set; }
		public int SubDayType { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public int StartTime { get; set; }
		public int SubDayInterval { get; set; }
		public int EndTime { get; set; }
	}
}
