/*
 * Declares the single operation that resolves the pointer content of catalog objects under a root,
 * given a persister, a serializer choice and system objects.
 */
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Server.Common;
using static Prirenor.Cloud.Catalog.Common.CatalogObjectBuilder;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;

namespace Prirenor.Cloud.Catalog.Server.References.Interfaces
{
    public interface IContentProcessor
    {
        void ResolveContent(string rootObject, List<CatalogObject> objects, ICatalogPersister persister, ContentTypeSerializer serializer, SystemObjects systemObjects);
    }
}
