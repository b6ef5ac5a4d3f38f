using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;
using System;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Provides the service to get the unique identifier of the relational object of a catalog object
    /// </summary>
    internal interface IRelationalObjectGuidFinder
    {
        /// <summary>
        /// Gets the relational object unique identifier.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        /// <param name="jsonObject">The json object.</param>
        /// <returns></returns>
        Guid GetRelationalObjectGuid(MetaDataCatalogObject catalogObject, IJsonObject jsonObject);

        /// <summary>
        /// Gets the relational object unique identifier.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        /// <returns></returns>
        Guid GetRelationalObjectGuid(CatalogObject catalogObject);
    }
}
