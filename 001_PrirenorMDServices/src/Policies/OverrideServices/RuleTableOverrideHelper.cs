/*
 * Binds OverrideHelper to RuleTable and IRuleTableServices without additions, registered as the
 * singleton IRuleTableOverrideHelper.
 */
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Policies.OverrideServices
{

    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class RuleTableOverrideHelper : OverrideHelper<Prirenor.MD.BusinessEntities.Policies.RuleTable, IRuleTableServices>, IRuleTableOverrideHelper
    {
    }
}
