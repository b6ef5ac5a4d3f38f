/*
 * Maps a row of BATAGS for LINQ to SQL: a tag value attached to the object with a given Guid under
 * a numbered tag definition.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Catalog
{
    [Table(Name="BATAGS")]
    public class CatalogEntryTag
    {
        public CatalogEntryTag()
        {

        }
        /// <summary>
        /// Sets the definition, the tagged object and the value, but leaves IdTag at 0, since the
        /// database generates it on insert.
        /// </summary>
        public CatalogEntryTag(int tagDef, Guid taggedObject, string tagValue)
        {
            idtagdefinition = tagDef;
            guidtaggedobject = taggedObject;
            tagvalue = tagValue;
        }

        [Column(Name="IdBATag", IsDbGenerated = true, IsPrimaryKey = true)]
        public int IdTag
        {
            get
            {
                return idtag;
            }
            set
            {
                idtag = value;
            }
        }
        /// <summary>
        /// Holds a CatalogTagDefinition id by value only; no Association is declared, so the
        /// definition is not loaded with the tag.
        /// </summary>
        [Column(Name="IdTagDefinition")]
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
        [Column(Name="guidTaggedObject")]
        public Guid GuidTaggedObject
        {
            get
            {
                return guidtaggedobject;
            }
            set
            {
                guidtaggedobject = value;
            }
        }
        [Column(Name="TagValue")]
        public string TagValue
        {
            get
            {
                return tagvalue;
            }
            set
            {
                tagvalue = value;
            }
        }
        private int idtag;
        private int idtagdefinition;
        private Guid guidtaggedobject;
        /// <summary>
        /// Starts as an empty string rather than null, though the three-argument constructor and
        /// the setter store whatever they are given.
        /// </summary>
        private string tagvalue = string.Empty;
    }
}
