/*
 * Maps one BATAGS row, which attaches a value for a tag definition to a catalog object identified
 * by its GUID.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Catalog
{
	[Table(Name="BATAGS")]
	public class CatalogEntryTag
	{
		/// <summary>
		/// IdTag stays zero here, because the database assigns it on insert.
		/// </summary>
		public CatalogEntryTag(int tagDef, Guid taggedObject, string tagValue)
		{
			this.idtagdefinition = tagDef;
			this.guidtaggedobject = taggedObject;
			this.tagvalue = tagValue;
		}

		/// <summary>
		/// Parameterless constructor used when LINQ to SQL materializes rows.
		/// </summary>
		public CatalogEntryTag() { }

		private int idtag;

		[Column(Name="IdBATag", IsDbGenerated = true, IsPrimaryKey = true)]
		public int IdTag
		{
			get { return idtag; }
			set { idtag = value; }
		}

		private int idtagdefinition;

		[Column(Name="IdTagDefinition")]
		public int IdTagDefinition
		{
			get { return idtagdefinition; }
			set { idtagdefinition = value; }
		}

		private System.Guid guidtaggedobject;

		[Column(Name="guidTaggedObject")]
		public System.Guid GuidTaggedObject
		{
			get { return guidtaggedobject; }
			set { guidtaggedobject = value; }
		}

		/// <summary>
		/// Starts as an empty string rather than null when no value is given.
		/// </summary>
		private string tagvalue = string.Empty;

		[Column(Name="TagValue")]
		public string TagValue
		{
			get { return tagvalue; }
			set { tagvalue = value; }
		}
	}
}
