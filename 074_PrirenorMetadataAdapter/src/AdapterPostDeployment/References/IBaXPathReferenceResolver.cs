using Prirenor.MD.Deployment;
using System.Collections.Generic;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.References
{
    /// <summary>
    /// <see cref="CatalogObject"/> xpath reference resolver.
    /// </summary>
    internal interface IBaXPathReferenceResolver
    {
        /// <summary>
        /// Replaces the references to real values on <see cref="CatalogObject"/> attribues.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        /// <param name="catalogObjects">The catalog objects.</param>
        void ResolveReference(CatalogObject catalogObject, List<CatalogObject> catalogObjects);
    }
}
