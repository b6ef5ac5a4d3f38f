using System;

namespace Prirenor.Catalog.Entities
{
    /// <summary>
    /// One tag value stored against an object under an index name; TagType holds a Guid, not an
    /// enum.
    /// </summary>
    public class IndexValue
    {
        public Guid? Root { get; set; }
        public Guid ObjectId { get; set; }
        public Guid TagType { get; set; }
        public string IndexName { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// This property is only used to mark  deleted index objects during update processes
        /// </summary>
        public int Deleted { get; set; }

        /// <summary>
        /// Needed so the object can be materialized without arguments.
        /// </summary>
        public IndexValue()
        {
        }

        public IndexValue(Guid objectId, Guid tagType, string indexName, string value)
        {
            ObjectId = objectId;
            TagType = tagType;
            IndexName = indexName;
            Value = value;
        }
    }
}
