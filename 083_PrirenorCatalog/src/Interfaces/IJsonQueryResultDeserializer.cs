/*
 * Turns a JSON query result string into a list of catalog objects.
 */
using System.Collections.Generic;

namespace Prirenor.Catalog.Interfaces
{
    public interface IJsonQueryResultDeserializer
    {
        List<CatalogObject> Deserialize(string json);
    }
}
