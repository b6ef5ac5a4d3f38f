/*
 * Abstract entity for the AsynchWIRetry data table, recording a required message and retry date
 * against an asynchronous work item.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	[TableAttribute("AsynchWIRetry", TableContentType.Data)]
	public abstract class AsynchronousWorkItemRetry
	{
		[TypeColumnAttribute("Id")]
		[ColumnAttribute("idAsynchWIRetry", CanBeNull = false)]
		public abstract int Id{get;set;}

		/// <summary>
		/// Owner side of AsynchronousWorkItem.AsynchronousWorkItemRetryList; the required
		/// idAsynchWorkitem column ties each row to its parent.
		/// </summary>
		[ColumnAttribute("idAsynchWorkitem", CanBeNull = false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract AsynchronousWorkItem AsynchWorkItem { get; set; }

		[ColumnAttribute("awrMessage", CanBeNull = false)]
		public abstract string Message { get; set; }

		[ColumnAttribute("awrRetryDate", CanBeNull = false)]
		public abstract DateTime RetryDate { get; set; }


	}
}
