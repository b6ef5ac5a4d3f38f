/*
 * Returns the properties definition text by reading the definitions through the inherited GetAll.
 */
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Internal;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Rendering
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class PropertiesDefinitionServices : ServiceBase<PropertiesDefinition>, IPropertiesDefinitionServices
    {
        public PropertiesDefinitionServices(ICatalogServices catalogServices)
            : base(catalogServices)
        {
        }

        /// <summary>
        /// Gets the properties definition
        /// </summary>
        public string GetPropertiesDefinition()
        {
            var filesDefinition = GetAll();
            // Only the first entry is used. An empty list makes the index throw
            // ArgumentOutOfRangeException.
            return filesDefinition[0].Definition;
        }
    }
}
