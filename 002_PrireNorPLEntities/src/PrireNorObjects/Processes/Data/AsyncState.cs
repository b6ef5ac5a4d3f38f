/*
 * Abstract persistent shape of a row in the AsyncState data table: four required integer columns
 * (ID, State, idWorkitem, idCase), with every property left abstract for the persistence layer to
 * implement.
 */
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	/// <summary>
	///  Represents the persistent object AsyncState
	/// </summary>
	[TableAttribute("AsyncState", TableContentType.Data)]
	public abstract class AsyncState
	{
		[ColumnAttribute("ID", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int ID{get;set;}

		[ColumnAttribute("State", CanBeNull=false)]
		public abstract int State {get;set;}

		[ColumnAttribute("idWorkitem",  CanBeNull=false)]
		public abstract int idWorkitem {get;set;}

		[ColumnAttribute("idCase", CanBeNull=false)]
		public abstract int idCase {get;set;}
		}
}
