/*
 * Abstract entity for the SecuentialAssig data table, pairing a Task with a User held in
 * idLastUser; both columns are required.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
    /// <summary>
    /// Stores the last user attented in a task.
    /// </summary>
	[TableAttribute("SecuentialAssig", TableContentType.Data)]
	public abstract class SecuentialAssig
	{
		[ColumnAttribute("idSecuentialAssig", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int Id{get;set;}

		[ColumnAttribute("idTask", CanBeNull=false)]
        [ReferenceRelationUsedAttribute(true)]
		public abstract PrireNorObjects.Processes.Task Task { get; set; }

		/// <summary>
		/// Typed as User but, unlike Task above, carries no ReferenceRelationUsedAttribute.
		/// </summary>
		[ColumnAttribute("idLastUser", CanBeNull=false)]
		public abstract User LastUser { get; set; }
	}
}
