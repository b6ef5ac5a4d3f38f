/*
 * Handles override checks and resets for a policy version and its four child kinds: policy rules,
 * rule tables, preconditions and decision tables. Each kind has a helper and a service injected as
 * a pair, and each helper call receives its matching service as manager. HasOverride stops at the
 * first override it finds. ResetOverride deletes the version if it is overridden, then asks every
 * helper to reset the overridden children of its kind.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Policies.OverrideServices;

namespace Prirenor.MD.Services.Policies
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class PolicyVersionServices : ServiceBase<PolicyVersion> , IPolicyVersionServices
    {
        /// <summary>
        /// The helpers hold no state of their own and act on whichever service they are handed, so
        /// the pairing in each call below decides which children are touched.
        /// </summary>
        IPolicyRuleOverrideHelper _policyRuleOverrideHelper;
        IRuleTableOverrideHelper _ruleTableOverrideHelper;
        IPreconditionOverrideHelper _preconditionOverrideHelper;
        IDecisionTableOverrideHelper _decisionTableOverrideHelper;

        /// <summary>
        /// These are the services whose children the helpers scan and reset, matched by kind to the
        /// helpers above.
        /// </summary>
        IPolicyRuleServices _policyRuleServices;
        IDecisionTableServices _decisionTableServices;
        IRuleTableServices _ruleTableServices;
        IPreconditionServices _preconditionServices;

        public PolicyVersionServices(  ICatalogServices catalogService
                                    , IPolicyRuleOverrideHelper policyRuleOverrideHelper
                                    , IRuleTableOverrideHelper ruleTableOverrideHelper
                                    , IPreconditionOverrideHelper preconditionOverrideHelper
                                    , IDecisionTableOverrideHelper decisionTableOverrideHelper
                                    , IPolicyRuleServices policyRuleServices
                                    , IDecisionTableServices decisionTableServices
                                    , IRuleTableServices ruleTableServices
                                    , IPreconditionServices preconditionServices)
            : base(catalogService)
        {
            _policyRuleOverrideHelper = policyRuleOverrideHelper;
            _ruleTableOverrideHelper = ruleTableOverrideHelper;
            _preconditionOverrideHelper = preconditionOverrideHelper;
            _decisionTableOverrideHelper = decisionTableOverrideHelper;

            _policyRuleServices = policyRuleServices;
            _decisionTableServices = decisionTableServices;
            _ruleTableServices = ruleTableServices;
            _preconditionServices = preconditionServices;
        }

        #region IOverrideServices Members

        /// <summary>
        /// Checks the version's own flag, then the policy rules, rule tables, preconditions and
        /// decision tables whose parent is this version. Only the first hit is needed, so later
        /// kinds are not queried.
        /// </summary>
        public bool HasOverride(PolicyVersion version)
        {
            if (version.HasOverride)
                return true;

            if (_policyRuleOverrideHelper.HaveChildrenOverrideMode(_policyRuleServices, version.Id))
                return true;

            if (_ruleTableOverrideHelper.HaveChildrenOverrideMode(_ruleTableServices, version.Id))
                return true;

            if (_preconditionOverrideHelper.HaveChildrenOverrideMode(_preconditionServices, version.Id))
                return true;
         
            if (_decisionTableOverrideHelper.HaveChildrenOverrideMode(_decisionTableServices, version.Id))
                return true;

            return false;
        }

        /// <summary>
        /// Result starts true and is combined with OR, so this always returns true. Each helper
        /// resets every overridden child of its kind.
        /// </summary>
        public bool ResetOverride(Guid idPolicyVersion)
        {
            bool result = true;
            // The version is loaded before Delete so that its Id can still be passed to the child
            // resets.
            PolicyVersion version = GetById(idPolicyVersion);
            if (version.HasOverride)
                Delete(version.Id);

            // The |= operator evaluates its right side every time, unlike ||, so all four child
            // kinds are reset even after an earlier one reported a reset. With PolicyRuleServices
            // as the rule service, the helper calls its ResetOverride for each overridden rule,
            // which deletes the rule through ResetOverrideObject.
            result |= _policyRuleOverrideHelper.ResetOverrideChildrenByParentId(_policyRuleServices, version.Id);
            result |= _ruleTableOverrideHelper.ResetOverrideChildrenByParentId(_ruleTableServices, version.Id);
            result |= _decisionTableOverrideHelper.ResetOverrideChildrenByParentId(_decisionTableServices, version.Id);
            result |= _preconditionOverrideHelper.ResetOverrideChildrenByParentId(_preconditionServices, version.Id);           
            return result;
        }

        #endregion
    }
}
