using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Common.Request
{
    /// <summary>
    /// Body of a resolve-content request: the objects to resolve and the client's system metadata by id.
    /// </summary>
    public class ResolveObject
    {
        public string Objects { get; set; }
        public Dictionary<Guid, CatalogObject> MetadataObjects { get; set; }
    }
}
