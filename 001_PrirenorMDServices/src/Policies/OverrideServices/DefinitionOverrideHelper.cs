/*
 * Binds OverrideHelper to Definition and IDefinitionServices unchanged, offered to injection as a
 * singleton IDefinitionOverrideHelper.
 */
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Policies.OverrideServices
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class DefinitionOverrideHelper : OverrideHelper<Prirenor.MD.BusinessEntities.Policies.Definition, IDefinitionServices>, IDefinitionOverrideHelper
    {
    }
}
