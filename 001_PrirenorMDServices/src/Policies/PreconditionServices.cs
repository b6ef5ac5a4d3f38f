/*
 * Answers and clears override state for a precondition and everything beneath it. Four override
 * helpers are each paired with a matching service: policy rules, rule tables, decision tables, and
 * this service itself for nested preconditions. Both public methods check the precondition's own
 * record first, then walk those four child kinds by the precondition's id. HasOverride stops at
 * the first hit, while ResetOverride runs every reset.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Policies.OverrideServices;

namespace Prirenor.MD.Services.Policies
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class PreconditionServices : ServiceBase<BusinessEntities.Policies.Precondition>, IPreconditionServices
    {
        /// <summary>
        /// Each helper below is only ever called together with its counterpart service from the
        /// second group, which gives it the source to look up children in.
        /// </summary>
        private readonly IPolicyRuleOverrideHelper _policyRuleOverrideHelper;
        private readonly IRuleTableOverrideHelper _ruleTableOverrideHelper;
        private readonly IPreconditionOverrideHelper _preconditionOverrideHelper;
        private readonly IDecisionTableOverrideHelper _decisionTableOverrideHelper;

        private readonly IPolicyRuleServices _policyRuleServices;
        private readonly IDecisionTableServices _decisionTableServices;
        private readonly IRuleTableServices _ruleTableServices;

        public PreconditionServices(
            ICatalogServices catalogService,
            IPolicyRuleOverrideHelper policyRuleOverrideHelper,
            IRuleTableOverrideHelper ruleTableOverrideHelper,
            IPreconditionOverrideHelper preconditionOverrideHelper,
            IDecisionTableOverrideHelper decisionTableOverrideHelper,
            IPolicyRuleServices policyRuleServices,
            IDecisionTableServices decisionTableServices,
            IRuleTableServices ruleTableServices
            )
            : base(catalogService)
        {
            _policyRuleOverrideHelper = policyRuleOverrideHelper;
            _ruleTableOverrideHelper = ruleTableOverrideHelper;
            _preconditionOverrideHelper = preconditionOverrideHelper;
            _decisionTableOverrideHelper = decisionTableOverrideHelper;
            _policyRuleServices = policyRuleServices;
            _decisionTableServices = decisionTableServices;
            _ruleTableServices = ruleTableServices;
        }

        public bool HasOverride(BusinessEntities.Policies.Precondition obj)
        {
            // The cheapest check comes first: the precondition's own flag short-circuits all
            // helper lookups.
            if (obj.HasOverride)
                return true;

            if (_policyRuleOverrideHelper.HaveChildrenOverrideMode(_policyRuleServices, obj.Id))
                return true;

            if (_ruleTableOverrideHelper.HaveChildrenOverrideMode(_ruleTableServices, obj.Id))
                return true;

            if (_decisionTableOverrideHelper.HaveChildrenOverrideMode(_decisionTableServices, obj.Id))
                return true;

            // Passing this lets the helper search nested preconditions with this same service, so
            // a child precondition with an override makes the parent report one too.
            return _preconditionOverrideHelper.HaveChildrenOverrideMode(this, obj.Id);
        }

        public bool ResetOverride(Guid id)
        {
            var flag = true;
            var preconditionService = GetById(id);
            // The precondition's own override record is deleted only when it has one; its children
            // are reset afterwards either way.
            if (preconditionService.HasOverride)
                Delete(preconditionService.Id);

            // Compound |= evaluates its right side every time, so all four child resets run even
            // when earlier ones already returned true.
            flag |= _policyRuleOverrideHelper.ResetOverrideChildrenByParentId(_policyRuleServices, preconditionService.Id);
            flag |= _ruleTableOverrideHelper.ResetOverrideChildrenByParentId(_ruleTableServices, preconditionService.Id);
            flag |= _decisionTableOverrideHelper.ResetOverrideChildrenByParentId(_decisionTableServices, preconditionService.Id);
            flag |= _preconditionOverrideHelper.ResetOverrideChildrenByParentId(this, preconditionService.Id);

            return flag;
        }
    }
}
