/*
 * Binds OverrideHelper to Precondition and IPreconditionServices unchanged, registered as the
 * singleton default IPreconditionOverrideHelper.
 */
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Policies.OverrideServices
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class PreconditionOverrideHelper : OverrideHelper<Prirenor.MD.BusinessEntities.Policies.Precondition, IPreconditionServices>, IPreconditionOverrideHelper
    {

    }
}
