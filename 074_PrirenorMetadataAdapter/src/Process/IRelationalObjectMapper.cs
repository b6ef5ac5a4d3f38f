using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Provides the service to map a catalog object to a relational object
    /// </summary>
    internal interface IRelationalObjectMapper
    {
        /// <summary>
        /// Builds the catalog object to relational.
        /// </summary>
        /// <param name="relationalObject">The relational object.</param>
        /// <param name="metadataObjectAdapter">The metadata catalog object.</param>
        /// <param name="processesCatalogObjects">The processes catalog objects.</param>
        /// <param name="jsonObject">The json object.</param>
        void BuildCatalogObjectToRelational(IRelationalObject relationalObject,
            MetaDataCatalogObject metadataObjectAdapter,
            Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects,
            IJsonObject jsonObject);
    }
}
