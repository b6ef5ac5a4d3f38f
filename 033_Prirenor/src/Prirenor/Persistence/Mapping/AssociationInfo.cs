using System;

namespace Prirenor.Persistence.Mapping
{
    /// <summary>
    /// Mapping metadata of a property marked with an Association attribute. Keys are lower-cased
    /// property names.
    /// </summary>
    public class AssociationInfo
    {
        public string Name { get; set; }

        /// <summary>
        /// The related class; the element type for List&lt;T&gt; properties.
        /// </summary>
        public Type RelatedClass { get; set; }

        /// <summary>
        /// Key property on the related class.
        /// </summary>
        public string RelatedKey { get; set; }

        /// <summary>
        /// Key property on this class.
        /// </summary>
        public string TableKey { get; set; }
    }
}
