/*
 * Abstract entity for the WorkItemCl data table: a work item's case, task and state ids, entry and
 * solution dates, durations, and optional parent, deferral, scope and multi-instance fields. All
 * links are kept as raw integer ids, with no reference relations.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	/// <summary>
	///  Represents the persistent object ClosedWorkItem
	/// </summary>
	[TableAttribute("WorkItemCl", TableContentType.Data)]
	public abstract class ClosedWorkItem
	{
		[ColumnAttribute("idWorkItem",  CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int idWorkItem {get;set;}

		[ColumnAttribute("idCase", CanBeNull=false)]
		public abstract int idCase{get;set;}

		[ColumnAttribute("idTask", CanBeNull=false)]
		public abstract int idTask{get;set;}

		[ColumnAttribute("idWorkItemState", CanBeNull=false)]
		public abstract int idWorkItemState{get;set;}

		/// <summary>
		/// Entry and solution dates are required, while the estimated and extended estimated
		/// solution dates may be null.
		/// </summary>
		[ColumnAttribute("wiEntryDate", CanBeNull=false)]
		public abstract System.DateTime wiEntryDate {get;set;}

		[ColumnAttribute("wiDuration", CanBeNull=false)]
		public abstract int wiDuration{get;set;}

		[ColumnAttribute("wiEstimatedSolutionDate")]
		public abstract Nullable<System.DateTime> wiEstimatedSolutionDate {get;set;}

		[ColumnAttribute("idParentWorkItem")]
		public abstract Nullable<int> idParentWorkItem{get;set;}

		[ColumnAttribute("wiSolutionDate",  CanBeNull=false)]
		public abstract System.DateTime wiSolutionDate {get;set;}

		/// <summary>
		/// The two sub-process multi-instance counters are nullable ints stored independently;
		/// nothing in this class ties one to the other.
		/// </summary>
		[ColumnAttribute("wiSubProcMICurrCount")]
		public abstract Nullable<int> wiSubProcMICurrCount{get;set;}

		[ColumnAttribute("wiSubProcMICountToWaitFor")]
		public abstract Nullable<int> wiSubProcMICountToWaitFor{get;set;}

		[ColumnAttribute("idDeferredByWorkItem")]
		public abstract Nullable<int> idDeferredByWorkItem{get;set;}

		/// <summary>
		/// wiExtDuration is required like wiDuration, whereas its matching
		/// wiExtEstimatedSolutionDate may be null.
		/// </summary>
		[ColumnAttribute("wiExtDuration", CanBeNull=false)]
		public abstract int wiExtDuration{get;set;}

		[ColumnAttribute("wiExtEstimatedSolutionDate")]
		public abstract Nullable<System.DateTime> wiExtEstimatedSolutionDate {get;set;}

		[ColumnAttribute("wiClosed")]
		public abstract Nullable<int> wiClosed {get;set;}

		[ColumnAttribute("idWorkItemScope")]
		public abstract Nullable<int> idWorkItemScope { get; set; }
				
		/// <summary>
		/// wiMultiInstanceEnded is a nullable bool, so it can hold true, false or no value.
		/// </summary>
		[ColumnAttribute("wiMultiInstanceEnded")]
		public abstract Nullable<bool> wiMultiInstanceEnded { get; set; }

		[ColumnAttribute("wiParentMIId")]
		public abstract Nullable<int> wiParentMIId { get; set; }
	}
}
