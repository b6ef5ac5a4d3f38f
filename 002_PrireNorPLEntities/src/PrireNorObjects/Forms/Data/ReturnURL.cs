/*
 * Abstract mapping for the BAReturnURL data table, holding an id and the ReturnURL column as raw
 * bytes.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Data 
{
	[TableAttribute(@"BAReturnURL", PrireNor.PL.PersistenceEngine.Attributes.TableContentType.Data)]
	public abstract class ReturnURL
	{
		[ColumnAttribute(@"idBAReturnURL", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idBAReturnURL { get; set; }
		/// <summary>
		/// The trailing underscore is needed because C# forbids a member named like its enclosing
		/// class.
		/// </summary>
		[ColumnAttribute("ReturnURL")]
		public abstract byte[] ReturnURL_ { get; set; }
	}
}
