using System;

namespace Vision.Expression.Elements.Functions
{
    /// <summary>
    /// Mapping metadata of a property marked with an Association attribute, as the Vision
    /// persistence engines (Vision.Persistence, PrireNor.PL.PersistenceEngine) read it. Keys are
    /// lower-cased property names.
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
