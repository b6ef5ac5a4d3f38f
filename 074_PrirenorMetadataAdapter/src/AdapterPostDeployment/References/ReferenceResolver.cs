using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Injection.Attributes;
using System.Text;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.References
{
    /// <summary>
    /// Provides a mechanism to replace pointers in the content of objects with their final link.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class ReferenceResolver : IReferenceResolver
    {
        /// <summary>
        /// Replace all the pointers in the given object with its final value.
        /// </summary>
        /// <param name="catalogObject">The object whose references need to be replaced.</param>
        public void ResolveReference(CatalogObject catalogObject)
        {
            var content = new StringBuilder(catalogObject.Content);
            
            foreach (var reference in catalogObject.References.Where(r => r.Referrer == catalogObject.Id).ToList())
                {
                    content.Replace(reference.Pointer.ToString(), reference.Target.ToString());
                    content.Replace(reference.Pointer.ToString("N"), reference.Target.ToString());
                }

            catalogObject.Content = content.ToString();
        }
    }
}
