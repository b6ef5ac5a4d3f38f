/*
 * Builds the map from catalog object kinds to the built-in metadata source classes read by the
 * internal store. The attribute names IInternalMetadataSourceProvider as the provider that uses
 * this map. Each call to GetKeyTypeMapping fills a fresh map through the base Register helper,
 * which keys every source by the Type of a new instance of its entity. The eight entities
 * registered here share their names with the eight Objects values that MetadataStoreServices
 * routes to the internal store.
 */
using System;

using Prirenor.Catalog;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Entities;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Services.Processes;
using Prirenor.MD.Services.Rendering;
using Prirenor.MD.Services.Security;
using Prirenor.MD.Services.Persistence.Util;
using Prirenor.MD.Services.Persistence.Internal;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Initialization;

namespace Prirenor.MD.Services.Persistence.Internal
{
    /// <summary>
    /// Initializes the runtime data metadata sources
    /// </summary>
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(Objects), BaseType = typeof(IMetadataSource), MapProviderType = typeof(IInternalMetadataSourceProvider))]
    internal class InternalMetadataSourceKeyTypeMapping : BaseMetadataSourceKeyTypeMapping, IKeyTypeMapping<Objects, IMetadataSource>
    {
        #region Key Type Mapping
        
        public KeyTypeMap<Objects, IMetadataSource> GetKeyTypeMapping()
        {
            var keyTypeMaping = new KeyTypeMap<Objects, IMetadataSource>();

            // The key is the Type reported by a new WebPage instance rather than a value written
            // here, so the entity class alone decides which key its source lands under.
            Register<WebPage, WebPageSource>(keyTypeMaping);

            Register<ApplicationContainer, ApplicationContainerSource>(keyTypeMaping);

            Register<EntityContainer, EntityContainerSource>(keyTypeMaping);

            Register<InternalFunction, InternalFunctionSource>(keyTypeMaping);

            Register<RenderDefinition, RenderSource>(keyTypeMaping);

            Register<PropertiesDefinition, PropertiesDefinitionSource>(keyTypeMaping);

            Register<LayoutDefinition, LayoutDefinitionSource>(keyTypeMaping);

            Register<XpathNodeDefinition, XpathNodeSource>(keyTypeMaping);

            // A new map is returned on every call; nothing is cached between calls.
            return keyTypeMaping;
        }

        #endregion
    }
}
