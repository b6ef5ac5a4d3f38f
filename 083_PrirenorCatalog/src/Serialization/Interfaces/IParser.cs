/*
 * Converts between a CatalogObject and an OutputValue passed by ref; serializing also takes a
 * Schema.
 */
using Prirenor.Catalog.Serialization.Entities;
using Prirenor.Catalog.Tags.Entities;


namespace Prirenor.Catalog.Serialization.Interfaces
{
    public interface IParser
    {
        void Deserialize(CatalogObject obj, ref OutputValue content);
        void Serialize(Schema schema, CatalogObject obj, ref OutputValue content);
    }
}
