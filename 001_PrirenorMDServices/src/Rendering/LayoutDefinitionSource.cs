/*
 * Seeds the in-memory layout definition source with five fixed entries. Each entry pairs a
 * constant id and a name with the definition text taken from the MetadataRender resources.
 */
using System;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Services.Persistence.Internal;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Rendering
{
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    internal class LayoutDefinitionSource : InternalSourceBase<LayoutDefinition>
    {
        public override void Init()
        {
            // The ids are fixed literals, so each layout keeps the same id every time the source
            // is initialised.
            Add(new LayoutDefinition(new Guid("37b54c4b-0c2d-405b-ab7b-b9b6333f254a"), "full_layout", MetadataRender.full_layout));
            Add(new LayoutDefinition(new Guid("7ddbe2ca-dff6-4586-9d36-7eb1a788aaa8"), "layout30_70", MetadataRender.layout30_70));
            Add(new LayoutDefinition(new Guid("5de1b4f4-9bcf-4934-b420-3eadab880211"), "layout33_33_33", MetadataRender.layout33_33_33));
            Add(new LayoutDefinition(new Guid("c17cd1f9-4b62-42b6-b6fa-c67d336cc091"), "layout50_50", MetadataRender.layout50_50));
            Add(new LayoutDefinition(new Guid("439ccb81-4b56-4315-8528-6f7859aadfe7"), "layout70_30", MetadataRender.layout70_30));
        }
    }
}
