/*
 * Abstract entity for the WfCaseUser data table, linking a case to a user; both idCase and idUser
 * carry the Id type-column marker.
 */
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	/// <summary>
	///  Represents the persistent object CaseUser
	/// </summary>
	[TableAttribute("WfCaseUser", TableContentType.Data)]
	public abstract class CaseUser
	{
		[ColumnAttribute("idCase", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int idCase{get;set;}

		[ColumnAttribute("idUser", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int idUser{get;set;}

	}
}
