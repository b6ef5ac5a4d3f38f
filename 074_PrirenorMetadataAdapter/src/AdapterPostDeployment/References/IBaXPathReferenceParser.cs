using Prirenor.MD.Deployment;
using System;
using System.Collections.Generic;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.References
{
    /// <summary>
    /// Deserializes ba xpath 
    /// </summary>
    internal interface IBaXPathReferenceParser
    {
        /// <summary>
        /// Replaces the target unique identifier string.
        /// </summary>
        /// <param name="targetGuid">The target unique identifier.</param>
        /// <param name="catalogObjects">The catalog objects.</param>
        /// <returns>string result with the replace</returns>
        string Deserialize(Guid targetGuid, List<CatalogObject> catalogObjects);
    }
}
