/*
 * Abstract entity for the Bacorrelationsubscription data table, binding a message task GUID, a
 * case id and an owning WorkItem to an optional signal name, correlation key bytes, hash code and
 * a required disabled flag.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	/// <summary>
	///  Represents the persistent object CorrelationRelationSubscription
	/// </summary>
	[TableAttribute("Bacorrelationsubscription", TableContentType.Data)]
	public abstract class CorrelationRelationSubscription
	{
		[ColumnAttribute("idCorrelationSubscription", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int idCorrelationSubscription{get;set;}

		[ColumnAttribute("guidMessageTask",  CanBeNull=false)]
		public abstract System.Guid guidMessageTask {get;set;}

		/// <summary>
		/// Owner side of a composition relation: the idWorkItem column is exposed as the WorkItem
		/// object that this subscription belongs to.
		/// </summary>
		[ColumnAttribute("idWorkItem", CanBeNull=false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract PrireNorObjects.Processes.Data.WorkItem idWorkItem{get;set;}

		[ColumnAttribute("idCase", CanBeNull=false)]
		public abstract int idCase{get;set;}

		[ColumnAttribute("signalName")]
		public abstract string signalName{get;set;}

		[ColumnAttribute("correlationKey")]
		public abstract byte[]  correlationKey {get;set;}

		[ColumnAttribute("hashCode")]
		public abstract Nullable<int> hashCode{get;set;}

		[ColumnAttribute("disabled", CanBeNull=false)]
		public abstract bool disabled{get;set;}

	}
}
