using System;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Catalog.Entities
{
    /// <summary>
    /// A named index link from an optional source object to a target object; Root may be null.
    /// </summary>
    public class IndexObject
    {
        public string IndexName { get; set; }
        public Guid? SourceGuid { get; set; }
        public Guid TargetGuid { get; set; }
        public Guid? Root { get; set; }
        /// <summary>
        /// This property is only used to mark  deleted index objects during update processes
        /// </summary>
        public int Deleted { get; set; }

        /// <summary>
        /// A parameterless constructor is kept so serializers and mappers can create the object.
        /// </summary>
        public IndexObject()
        {
        }

        /// <summary>
        /// Root and Deleted keep their defaults, null and 0.
        /// </summary>
        public IndexObject(string indexName, Guid? sourceGuid, Guid targetGuid)
        {
            IndexName = indexName;
            SourceGuid = sourceGuid;
            TargetGuid = targetGuid;
        }
    }
}
