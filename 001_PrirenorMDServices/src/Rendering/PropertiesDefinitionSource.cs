/*
 * Seeds the in-memory properties definition source with one entry. Its fixed id and the name
 * "propertiesdef" are paired with text from the MetadataRender resources, and the properties
 * definition service reads the first entry.
 */
using System;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Services.Persistence.Internal;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Rendering
{
    /// <summary>
    /// Properties Definition Source
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    internal class PropertiesDefinitionSource : InternalSourceBase<PropertiesDefinition>
    {
        /// <summary>
        /// Init the entities
        /// </summary>
        public override void Init()
        {
            Add(new PropertiesDefinition(new Guid("3D2A9891-890F-4E86-B758-C5081D946BD0"), "propertiesdef", MetadataRender.propertiesdef));
        }
    }
}
