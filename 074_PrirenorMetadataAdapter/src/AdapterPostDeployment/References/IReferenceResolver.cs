using Prirenor.MD.Deployment;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.References
{
    /// <summary>
    /// Defines the contract for the catalog object references.
    /// </summary>
    internal interface IReferenceResolver
    {
        /// <summary>
        /// Resolves the catalog object referenced objects.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        void ResolveReference(CatalogObject catalogObject);
    }
}
