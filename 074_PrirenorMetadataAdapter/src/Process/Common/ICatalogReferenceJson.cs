using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Common
{
    /// <summary>
    /// Provides the serivice to get a Catalog reference as a json object 
    /// </summary>
    internal interface ICatalogReferenceJson
    {
        /// <summary>
        /// Gets the catalog reference json.
        /// </summary>
        /// <param name="jsonObject">The json object.</param>
        /// <param name="referenceName">Name of the reference.</param>
        /// <param name="processesCatalogObjects">The processes catalog objects.</param>
        /// <returns></returns>
        IJsonObject GetCatalogReferenceJson(IJsonObject jsonObject,
            string referenceName,
            Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects);
    }
}
