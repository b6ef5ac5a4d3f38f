/*
 * Binds IOverrideHelper to PolicyRule and to IPolicyRuleServices, which itself implements
 * IOverrideServices<PolicyRule>.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Policies.OverrideServices
{
    public interface IPolicyRuleOverrideHelper : IOverrideHelper<PolicyRule,IPolicyRuleServices>
    {

    }
}
