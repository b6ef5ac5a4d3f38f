/*
 * Internal contract for writing query results as JSON. Each method takes the Select, the matched
 * catalog objects, a StringBuilder and a file repository, and returns a StringBuilder.
 */
using System.Collections.Generic;
using System.Text;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Server.SystemMetadata.Entities.Relacional;
using Prirenor.Catalog.Server.SystemMetadata.Persister;

namespace Prirenor.Catalog.Serialization.Interfaces
{
    internal interface IJsonResponseBuilder
    {
        StringBuilder BuildResponse(Select select, List<CatalogObject> catalogObjects, StringBuilder jsonResponse, IFileRepository repository);

        /// <summary>
        /// Content variant; useStringContent defaults to false.
        /// </summary>
        StringBuilder BuildResponseJsonContent(Select select, List<CatalogObject> catalogObjects, StringBuilder jsonResponse, IFileRepository repository, bool useStringContent = false);
    }
}
