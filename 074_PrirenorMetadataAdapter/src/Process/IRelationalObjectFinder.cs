using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Provides the service to find an already created relational object
    /// </summary>
    internal interface IRelationalObjectFinder
    {
        /// <summary>
        /// Finds the relational object.
        /// </summary>
        /// <param name="metadataObjectAdapter">The metadata object adapter.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        /// <param name="jsonObject">The json object.</param>
        /// <returns></returns>
        IRelationalObject FindRelationalObject(MetadataObjectAdapter metadataObjectAdapter,
            Dictionary<Guid, IRelationalObject> relationalObjects,
            IJsonObject jsonObject);

        /// <summary>
        /// Finds the relational object.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        /// <returns></returns>
        IRelationalObject FindRelationalObject(CatalogObject catalogObject,
            Dictionary<Guid, IRelationalObject> relationalObjects);
    }
}
