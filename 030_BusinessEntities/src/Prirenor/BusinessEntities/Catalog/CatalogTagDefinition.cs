/*
 * Maps a row of BATAGDEFINITION for LINQ to SQL: a named tag definition with an object type id, a
 * data type number and a source XPath string. The database generates its id on insert.
 */
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Catalog
{
    [Table(Name="BATAGDEFINITION")]
    public class CatalogTagDefinition
    {
        [Column(Name="IdBATagDefinition", IsDbGenerated=true, IsPrimaryKey=true)]
        public int IdTagDefinition
        {
            get
            {
                return idtagdefinition;
            }
            set
            {
                idtagdefinition = value;
            }
        }
        [Column(Name="TagName")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// Maps the IdObjectType column; the property name drops the Id prefix, but the value is
        /// still a numeric type id.
        /// </summary>
        [Column(Name="IdObjectType")]
        public int ObjectType
        {
            get
            {
                return objecttype;
            }
            set
            {
                objecttype = value;
            }
        }
        [Column(Name="TagDataType")]
        public int TagDataType
        {
            get
            {
                return tagdatatype;
            }
            set
            {
                tagdatatype = value;
            }
        }
        [Column(Name="SourceXPath")]
        public string SourceXPath
        {
            get
            {
                return sourcexpath;
            }
            set
            {
                sourcexpath = value;
            }
        }
        /// <summary>
        /// Name and SourceXPath start as empty strings, so a new definition returns no null for
        /// them unless a caller sets null.
        /// </summary>
        private int idtagdefinition;
        private string name = string.Empty;
        private int objecttype;
        private int tagdatatype;
        private string sourcexpath = string.Empty;
    }
}
