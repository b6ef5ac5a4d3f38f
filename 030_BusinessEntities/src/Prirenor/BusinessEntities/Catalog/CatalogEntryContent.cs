/*
 * Maps a catalog row holding an object's Guid key and its text content for LINQ to SQL. The key is
 * not generated by the database, so callers must set GuidObject themselves before insert.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Catalog
{
    [Table (Name="BABIZAGICATALOG")]
    public class CatalogEntryContent
    {
        [Column(Name = "guidObject", IsPrimaryKey=true)]
        public Guid GuidObject
        {
            get
            {
                return guidobject;
            }
            set
            {
                guidobject = value;
            }
        }
        [Column(Name="objContent")]
        public string TextContent
        {
            get
            {
                return lobcontent;
            }
            set
            {
                lobcontent = value;
            }
        }
        private Guid guidobject;
        private string lobcontent;
    }
}
