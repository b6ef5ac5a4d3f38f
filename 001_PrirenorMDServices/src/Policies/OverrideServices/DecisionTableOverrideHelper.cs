/*
 * Closes the generic override helper over DecisionTable and IDecisionTableServices, adding no
 * behaviour, and exposes it as a singleton IDecisionTableOverrideHelper.
 */
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Policies.OverrideServices
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class DecisionTableOverrideHelper : OverrideHelper<Prirenor.MD.BusinessEntities.Policies.DecisionTable, IDecisionTableServices>, IDecisionTableOverrideHelper
    {
    }
}
