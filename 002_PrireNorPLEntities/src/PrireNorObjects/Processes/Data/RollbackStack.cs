/*
 * Abstract entity for the RollbackStack data table: each row records a case, a work item and a
 * user as required integer ids under its own idRollbackStack identifier.
 */
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	/// <summary>
	///  Tabla para el mecanismo de reversa de actividades
	/// </summary>
	[TableAttribute("RollbackStack", TableContentType.Data)]
	public abstract class RollbackStack
	{
		[ColumnAttribute("idRollbackStack", CanBeNull = false)]
		[TypeColumnAttribute("Id")]
		public abstract int idRollbackStack{get;set;}

		[ColumnAttribute("idCase", CanBeNull = false)]
		public abstract int idCase { get; set; }

		[ColumnAttribute("idWorkItem", CanBeNull = false)]
		public abstract int idWorkItem { get; set; }

		[ColumnAttribute("idUser", CanBeNull = false)]
		public abstract int idUser { get; set; }
	}

}
