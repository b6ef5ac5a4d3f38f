/*
 * Adds override handling to the generic policy-rule service and delegates resets to the injected
 * IPolicyRuleOverrideHelper.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Policies.OverrideServices;

namespace Prirenor.MD.Services.Policies
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class PolicyRuleServices : ServiceBase<PolicyRule>, IPolicyRuleServices
    {
        IPolicyRuleOverrideHelper _policyRuleOverrideHelper;
        public PolicyRuleServices(ICatalogServices catalogService, IPolicyRuleOverrideHelper policyRuleOverrideHelper)
            : base(catalogService)
        {
            _policyRuleOverrideHelper = policyRuleOverrideHelper;
        }

        #region IOverrideServices Members

        /// <summary>
        /// Only the rule's own flag counts; no child kinds are checked here.
        /// </summary>
        public bool HasOverride(PolicyRule obj)
        {
            return obj.HasOverride;
        }

        /// <summary>
        /// Passes itself as the manager, so the helper calls back into this service's ExistsById,
        /// GetById and Delete. It returns false when the id is absent or the rule is not
        /// overridden.
        /// </summary>
        public bool ResetOverride(Guid id)
        {
            return _policyRuleOverrideHelper.ResetOverrideObject(this, id);
        }

        #endregion
    }
}
