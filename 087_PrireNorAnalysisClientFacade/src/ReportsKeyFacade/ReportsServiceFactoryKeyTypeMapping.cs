/*
 * Resolves the query manager for reports without embedded processes: Relational binds QueryManager
 * and InlineDataMart binds InlineDataMartQueryManager. ReportsService uses it when the
 * embedded-process key is Disabled.
 */
using System.Collections.Generic;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Analysis.ClientFacade.Reports.Datamart;
using PrireNor.Analysis.ClientFacade.Reports.Transactional;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// KeyType factory
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class ReportsServiceFactoryKeyTypeMapping : FactoryBase<EReportsKeyType, IQueryResolverManager>, IReportsServiceFactory
    {
        public ReportsServiceFactoryKeyTypeMapping(Prirenor.Injection.IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on each read, and its keys match the embedded mapping, so
        /// either factory accepts any business key.
        /// </summary>
        protected override Dictionary<EReportsKeyType, Bind.TypeBinding<IQueryResolverManager>> Types => new Dictionary<EReportsKeyType, Bind.TypeBinding<IQueryResolverManager>>
            {
                { EReportsKeyType.Relational, Bind.To<QueryManager>() },
                { EReportsKeyType.InlineDataMart, Bind.To<InlineDataMartQueryManager>() }
            };
    }
}
