/*
 * Holds only the objContent text of a BABIZAGICATALOG row, under the same guidObject key as
 * CatalogEntry, so the text is read and written apart from the entry's other columns.
 */
using System;
using System.Data.Linq.Mapping;


namespace PrireNor.BusinessEntities.Catalog
{
	[Table(Name="BABIZAGICATALOG")]
	public class CatalogEntryContent
	{
		public CatalogEntryContent() {}

		private Guid guidobject;

		[Column(Name="guidObject", IsPrimaryKey = true)]
		public System.Guid GuidObject
		{
			get { return guidobject; }
			set { guidobject = value; }
		}
		
		private string lobcontent;

		[Column(Name="objContent")]
		public string TextContent
		{
			get { return lobcontent; }
			set { lobcontent = value; }
		}
	}
}
