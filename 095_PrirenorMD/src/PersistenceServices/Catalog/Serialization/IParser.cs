using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    /// <summary>
    /// Content is passed by ref so a parser can rewrite it in place during either direction.
    /// </summary>
    internal interface IParser
    {
        void Deserialize(CatalogObject obj, ref string content);

        void Serialize(CatalogObject obj, ref string content);

        /// <summary>
        /// Returns a list of tags parsed while deserialization
        /// </summary>
        List<TagDefinition> Tags { get; }
    }
}
