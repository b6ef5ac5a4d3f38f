/*
 * Initializer whose metadata sources come from the internal metadata source provider, which it
 * passes straight to the base class. It adds no behavior of its own.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Initialization;

namespace Prirenor.MD.Services.Persistence.Internal
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class InternalInitializer : Initializer, IInternalInitializer
    {
        internal InternalInitializer(
            IInternalMetadataSourceProvider internalProvider
        ) : base(internalProvider)
        {
        }
    }
}
