/*
 * Maps each loader name from LoaderType to its concrete class, so that MainLoader can resolve
 * loaders by string through FactoryBase and the dependency injector.
 */
using System.Collections.Generic;

using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.WarmUp.Loaders.Factory
{
    /// <summary>
    /// Gives GlobalLazyComponentForLegacyCode&lt;ILoadersFactory&gt; a concrete type name; its body
    /// adds nothing.
    /// </summary>
    public class LoadersFactoryServiceLocator : GlobalLazyComponentForLegacyCode<ILoadersFactory>
    {
        
    }

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    public class LoadersFactory : FactoryBase<string, ILoader>, ILoadersFactory
    {
        public LoadersFactory(IDependencyInjector injector) : base(injector)
        {
            
        }

        /// <summary>
        /// Built anew on each access; the keys are the class names stored in LoaderType, so
        /// GetInstance(LoaderType.SOA) yields a SOALoader.
        /// </summary>
        protected override Dictionary<string, TypeBinding<ILoader>> Types => new Dictionary<string, TypeBinding<ILoader>>()
        {
            {LoaderType.MAIN, Bind.To<MainLoader>()},
            {LoaderType.CONFIGURATION, Bind.To<Configuration.ConfigurationLoader>()},
            {LoaderType.UPLOADMAXFILESETTING, Bind.To<Configuration.UploadMaxFileSettingLoader>()},
            {LoaderType.MULTILANGUAGE, Bind.To<Multilanguage.MultilanguageLoader>()},
            {LoaderType.RULE, Bind.To<Rule.RuleLoader>()},
            {LoaderType.SOA, Bind.To<SOA.SOALoader>()},
            {LoaderType.WFES, Bind.To<WFES.WFESLoader>()}
        };
    }
}
