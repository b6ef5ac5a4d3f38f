/*
 * Abstract entity for the BAWIClosed data table, pairing a work item id with a parent work item id
 * under its own idWIClosed identifier; all three are required integers.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Processes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	[TableAttribute("BAWIClosed", TableContentType.Data)]
	public abstract class ClosedWorkitemParent
	{
		[ColumnAttribute("idWIClosed", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int idWIClosed { get; set; }

		[ColumnAttribute("idWorkItem", CanBeNull=false)]
		public abstract int idWorkItem { get; set; }

		[ColumnAttribute("idParentWorkitem", CanBeNull=false)]
		public abstract int idParentWorkitem { get; set; }
	}
}
