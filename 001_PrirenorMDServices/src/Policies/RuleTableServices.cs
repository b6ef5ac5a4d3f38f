/*
 * Exposes rule tables through the shared service base and adds two override operations.
 * HasOverride reads only the table's own flag. ResetOverride hands the whole reset to the rule
 * table override helper and passes this service as the helper's data source.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Policies.OverrideServices;

namespace Prirenor.MD.Services.Policies
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class RuleTableServices : ServiceBase<BusinessEntities.Policies.RuleTable>, IRuleTableServices
    {
        private readonly IRuleTableOverrideHelper _ruleTableOverrideHelper;

        public RuleTableServices(ICatalogServices catalogService, IRuleTableOverrideHelper ruleTableOverrideHelper)
            : base(catalogService)
        {
            _ruleTableOverrideHelper = ruleTableOverrideHelper;
        }

        public bool HasOverride(BusinessEntities.Policies.RuleTable obj)
        {
            return obj.HasOverride;
        }

        public bool ResetOverride(Guid id)
        {
            return _ruleTableOverrideHelper.ResetOverrideObject(this, id);
        }
    }
}
