/*
 * Binds OverrideHelper to PolicyRule and IPolicyRuleServices with no additions, registered as the
 * singleton IPolicyRuleOverrideHelper implementation.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;

namespace Prirenor.MD.Services.Policies.OverrideServices
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class PolicyRuleOverrideHelper :OverrideHelper<PolicyRule,IPolicyRuleServices>, IPolicyRuleOverrideHelper
    {
        
    }
}
