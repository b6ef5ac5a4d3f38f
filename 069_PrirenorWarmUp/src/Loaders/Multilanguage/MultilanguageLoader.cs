/*
 * Preloads every resource from the injected catalog. As a FireAndForget loader, its LoadAsync
 * returns a completed task at once, so neither Load nor MainLoader waits for PreloadAllResources,
 * and its exceptions stay inside the loader task.
 */
using Prirenor.Injection.Attributes;

using PrireNor.Defs.AppDomains.Interfaces;

namespace Prirenor.WarmUp.Loaders.Multilanguage
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class MultilanguageLoader : AbstractLoader, ILoader
    {
        private IResourceCatalog _resourceCatalog;

        public override ELoadingType LoadingType => ELoadingType.FireAndForget;

        public MultilanguageLoader(IResourceCatalog resourceCatalog)
        {
            _resourceCatalog = resourceCatalog;
        }

        protected override void DoLoad(string machineName)
        {
            _resourceCatalog.PreloadAllResources();
        }
    }
}
