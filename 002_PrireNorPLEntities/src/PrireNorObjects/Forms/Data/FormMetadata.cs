/*
 * Abstract mapping for rows of the FormMD data table. Each record ties a Form and an Entity to
 * form XML, a byte array from formControl, and a localization language.
 */
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Data
{
	[TableAttribute(@"FormMD", PrireNor.PL.PersistenceEngine.Attributes.TableContentType.Data)]
	public abstract class FormMetadata 
	{
		/// <summary>
		/// Only Id is declared non-nullable; every other column here may be empty.
		/// </summary>
		[ColumnAttribute(@"idFormMD", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }
		/// <summary>
		/// Form, Entity and LocalizationLanguage are reference relations read through the idForm,
		/// idEnt and idLgLanguage columns.
		/// </summary>
		[ColumnAttribute(@"idForm")]
		[ReferenceRelationUsed(true)]
		public abstract Form Form { get; set; }
		[ColumnAttribute(@"idEnt")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Entity Entity { get; set; }
		[ColumnAttribute(@"formXML")]
		public abstract string FormXML { get; set; }
		[ColumnAttribute(@"formControl")]
		public abstract byte[] FormControl { get; set; }
		[ColumnAttribute(@"idLgLanguage")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Globalization.LocalizationLanguage LocalizationLanguage { get; set; }
	}
}
