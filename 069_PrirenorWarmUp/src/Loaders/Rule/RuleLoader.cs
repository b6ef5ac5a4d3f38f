/*
 * Builds a rule business object and calls createRuleAssembly through the IBLRule interface.
 * Because it is FireAndForget, this runs on the loader task without callers waiting for it.
 */
using Prirenor.Injection.Attributes;
using PrireNor.BL;
using PrireNor.Defs;

namespace Prirenor.WarmUp.Loaders.Rule
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class RuleLoader : AbstractLoader, ILoader
    {
        public override ELoadingType LoadingType => ELoadingType.FireAndForget;

        protected override void DoLoad(string machineName)
        {
            CBLRule bl = new CBLRule();

            LoadRuleAssembly(bl);
        }

        private void LoadRuleAssembly(IBLRule oBLRule)
        {
            oBLRule.createRuleAssembly();
        }
    }
}
