/*
 * Abstract entity mapped to the AsynchWorkitem data table, holding the retry counter, enabled and
 * processing flags, creation and last-process dates and state for one work item. Its retry list
 * forms a composition with AsynchronousWorkItemRetry, and AsynchronousWorkItemRunning points back
 * to it through the same idAsynchWorkitem column.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	[TableAttribute("AsynchWorkitem", TableContentType.Data)]
	public abstract class AsynchronousWorkItem
	{
		[ColumnAttribute("idAsynchWorkitem", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int Id{get;set;}

		[ColumnAttribute("idWorkitem", CanBeNull=false)]
		public abstract int WorkItem{get;set;}

		[ColumnAttribute("awCurrentRetries", CanBeNull=false)]
		public abstract int CurrentRetries{get;set;}

		[ColumnAttribute("awEnabled", CanBeNull=false)]
		public abstract bool Enabled{get;set;}

		[ColumnAttribute("awCreationDate", CanBeNull=false)]
		public abstract DateTime CreationDate{get;set;}

		[ColumnAttribute("awLastProcessDate")]
		public abstract Nullable<DateTime> LastProcessDate{get;set;}

		[ColumnAttribute("awState", CanBeNull=false)]
		public abstract int State{get;set;}

		[ColumnAttribute("awProcessing", CanBeNull=false)]
		public abstract bool IsProcessing{get;set;}

		[ColumnAttribute("idCase", CanBeNull=false)]
		public abstract int Case { get; set; }

		/// <summary>
		/// Stored in idTask but exposed as a Task object through a reference relation, unlike
		/// WorkItem and Case, which stay raw integer ids.
		/// </summary>
		[ColumnAttribute("idTask", CanBeNull=false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract PrireNorObjects.Processes.Task Task { get; set; }

		[ColumnAttribute("idWorkItemScope")]
		public abstract Nullable<int> WorkItemScope{get;set;}

		[ColumnAttribute("bAsynchSubProcess", CanBeNull=false)]
		public abstract bool IsAsynchrounousSubProcess{get;set;}

		[ColumnAttribute("awSubProcessContext")]
		public abstract byte[] SubProcessContext{get;set;}

		/// <summary>
		/// Has no ColumnAttribute of its own; the parts are linked through the idAsynchWorkitem
		/// column, which AsynchronousWorkItemRetry.AsynchWorkItem marks as the owner side.
		/// </summary>
		[CompositionMultipleRelationPartsAttribute(true, "idAsynchWorkitem")]
		public abstract List<AsynchronousWorkItemRetry> AsynchronousWorkItemRetryList { get; set; }
	}
}
