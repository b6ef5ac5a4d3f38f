using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Provides the service to create a relational object from a catalog object
    /// </summary>
    internal interface IMakerRelationalObject
    {
        /// <summary>
        /// Creates the relational object.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        /// <param name="catalogObjects">The catalog objects.</param>
        /// <param name="jsonObject">The json object.</param>
        /// <returns></returns>
        IRelationalObject CreateRelationalObject(MetaDataCatalogObject catalogObject,
            Dictionary<Guid, MetaDataCatalogObject> catalogObjects,
            IJsonObject jsonObject);

        /// <summary>
        /// Creates the relational object.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        /// <param name="catalogObjects">The catalog objects.</param>
        /// <returns></returns>
        IRelationalObject CreateRelationalObject(CatalogObject catalogObject,
            Dictionary<Guid, CatalogObject> catalogObjects);
    }
}
