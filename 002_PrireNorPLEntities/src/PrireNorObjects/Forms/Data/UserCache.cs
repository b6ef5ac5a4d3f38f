/*
 * Abstract mapping for the UserCache data table, linking a user, an entity and a Render to an
 * integer Cache value; every column is declared non-nullable.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Data 
{
	[TableAttribute(@"UserCache", PrireNor.PL.PersistenceEngine.Attributes.TableContentType.Data)]
	public abstract class UserCache
	{
		/// <summary>
		/// User, Entity and Render are reference relations read through the idUser, idEnt and
		/// idRender columns.
		/// </summary>
		[ColumnAttribute(@"idUser", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Organizations.Data.User User { get; set; }
		[ColumnAttribute(@"idEnt", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Entity Entity { get; set; }
		[ColumnAttribute(@"idRender", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract Render Render { get; set; }
		[ColumnAttribute(@"Cache", CanBeNull = false)]
		public abstract int Cache { get; set; }
		[ColumnAttribute(@"idUserCache", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }
	}
}
