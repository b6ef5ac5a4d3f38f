/*
 * Supplies the built-in XpathNode definitions as a singleton internal source, with Init
 * registering a single definition.
 */
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Services.Persistence.Internal;

namespace Prirenor.MD.Services.Rendering
{
    [Prirenor.Injection.Attributes.DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class XpathNodeSource : InternalSourceBase<XpathNodeDefinition>
    {
        public override void Init()
        {
            // The constant Guid gives this definition the same id on every run, and its content
            // comes from MetadataRender.xpathnodes.
            Add(new XpathNodeDefinition(new System.Guid("5EAC513A-DFED-43F1-BE5E-B59DFB8D90AC"), "XpathNodes", MetadataRender.xpathnodes));
        }
    }
}
