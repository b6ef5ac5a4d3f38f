/*
 * Abstract entity for the CurrentAssignee data table, linking a work item to a user; both ids
 * carry the Id type-column marker, and Deleted is a nullable integer rather than a bool.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	/// <summary>
	///  Represents the persistent object CurrentAssignee
	/// </summary>
	[TableAttribute("CurrentAssignee", TableContentType.Data)]
	public abstract class CurrentAssignee
	{
		[ColumnAttribute("idWorkItem", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int WorkItem{get;set;}

		[ColumnAttribute("idUser", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int User{get;set;}

		[ColumnAttribute("Deleted")]
		public abstract Nullable<int> Deleted{get;set;}

	}
}
