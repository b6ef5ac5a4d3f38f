/*
 * Abstract entity for the AsynchWorkitemRunning data table, linking an AsynchronousWorkItem, held
 * by reference, to a creation date, a running state and an optional start time.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	[TableAttribute("AsynchWorkitemRunning", TableContentType.Data)]
	public abstract class AsynchronousWorkItemRunning
	{
		[ColumnAttribute("idAsynchWorkitemRunning", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int Id{get;set;}

		[ColumnAttribute("idAsynchWorkitem", CanBeNull=false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract AsynchronousWorkItem AsynchronousWorkItem{get;set;}

		[ColumnAttribute("awCreationDate", CanBeNull=false)]
		public abstract DateTime CreationDate { get; set; }

		/// <summary>
		/// The runningState column is exposed as a ScheduleRunningState through a reference
		/// relation rather than as a raw integer; StartRunningTime below may stay null.
		/// </summary>
		[ColumnAttribute("runningState", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract ScheduleRunningState RunningState { get; set; }

		[ColumnAttribute("awStartRunTime")]
		public abstract Nullable<DateTime> StartRunningTime { get; set; }
	}
}
