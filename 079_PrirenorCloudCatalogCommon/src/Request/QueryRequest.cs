using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Common.Request
{
    /// <summary>
    /// Body of a query request (024's CatalogServer posts it to the query endpoints): the CQL and the
    /// client's system metadata objects, sent when the CQL uses pagination, orderBy or children.
    /// </summary>
    public class QueryRequest
    {
        public string Cql { get; set; }
        public List<CatalogObject> SystemMetadata { get; set; }
    }
}
