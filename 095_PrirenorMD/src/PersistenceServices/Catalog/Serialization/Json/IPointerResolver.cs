/*
 * Handles one JSON Path of catalog content. It tests each JToken and may return a token to
 * analyze, returns references when serializing, and takes JSON back on deserialization.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Newtonsoft.Json.Linq;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    internal interface IPointerResolver
    {
        string Path { get; }
        bool NeedResolveToken(JToken token, out JToken analizeToken);
        List<Reference> Serialize(CatalogObject obj, JToken json);
        void Deserialize(CatalogObject obj, JToken json);
    }
}
