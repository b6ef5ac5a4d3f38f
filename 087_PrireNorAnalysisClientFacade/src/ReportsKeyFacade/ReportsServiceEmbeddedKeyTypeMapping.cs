/*
 * Resolves the query manager used when embedded processes are enabled, keyed by the business key:
 * Relational binds EmbeddedProcessesQueryManager and InlineDataMart binds
 * DsEmbeddedProcessesQueryManager. ReportsService consults it only when the embedded-process key
 * is Enabled.
 */
using System.Collections.Generic;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// KeyType factory
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class ReportsServiceEmbeddedKeyTypeMapping : FactoryBase<EReportsKeyType, IQueryResolverManager>, IReportsEmbeddedProcessesServiceFactory
    {
        public ReportsServiceEmbeddedKeyTypeMapping(Prirenor.Injection.IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Has an entry for both EReportsKeyType values that GetBusinessKeyLogic can return.
        /// </summary>
        protected override Dictionary<EReportsKeyType, Bind.TypeBinding<IQueryResolverManager>> Types => new Dictionary<EReportsKeyType, Bind.TypeBinding<IQueryResolverManager>>
            {
                { EReportsKeyType.Relational, Bind.To<EmbeddedProcessesQueryManager>() },
                { EReportsKeyType.InlineDataMart, Bind.To<DsEmbeddedProcessesQueryManager>() }
            };
    }
}
