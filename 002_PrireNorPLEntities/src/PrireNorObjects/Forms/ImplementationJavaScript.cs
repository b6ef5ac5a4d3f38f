/*
 * Abstract mapping for the BAImplementationJS metadata table: one JavaScript text with a Guid, a
 * deployment state and an in-use flag.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Forms 
{
	[TableAttribute(@"BAImplementationJS", PrireNor.PL.PersistenceEngine.Attributes.TableContentType.Metadata)]
	public abstract class ImplementationJavaScript
	{
		[ColumnAttribute(@"idImplementationJS", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idImplementationJS { get; set; }
		[ColumnAttribute(@"BAImplementationText")]
		public abstract string BAImplementationText { get; set; }
		/// <summary>
		/// This is a nullable bool, so a row can leave it unset rather than true or false.
		/// </summary>
		[ColumnAttribute(@"BAImplementationInUse")]
		public abstract bool? BAImplementationInUse { get; set; }
		[ColumnAttribute(@"guidBAImplementationJS", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidBAImplementationJS { get; set; }
		[ColumnAttribute(@"dplyBAImplementationJS", CanBeNull = false)]
		public abstract int dplyBAImplementationJS { get; set; }
	}
}
