/*
 * Resolves detail list items from a condition key string. It is registered as the default
 * singleton implementation of its factory interface.
 */
using System.Collections.Generic;
using PrireNor.Analysis.ClientFacade.Reports;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// List details Factory
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class DetailListFactory : FactoryBase<string, IDetailListItem>, IDetailListFactory
    {
        public DetailListFactory(Prirenor.Injection.IDependencyInjector injector)
            : base(injector)
        {
        }


        protected override Dictionary<string, Prirenor.Injection.Factories.Bind.TypeBinding<IDetailListItem>> Types
        {
            get
            {
                // Three keys are bound: ontime, onrisk and overdue, each to its condition class.
                // The dictionary uses default string comparison, so lookups are case-sensitive and
                // "OnTime" has no entry. A new dictionary is built on each read.
                return new Dictionary<string, Prirenor.Injection.Factories.Bind.TypeBinding<IDetailListItem>>
                    {
                        { "ontime", Bind.To<OnTimeCondition>()},
                        { "onrisk", Bind.To<OnRiskCondition>()},
                        { "overdue", Bind.To<OverdueCondition>()}
                };
            }
        }
    }
}
