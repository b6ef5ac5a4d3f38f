/*
 * Chooses one IQueryResolverManager at construction from two settings-driven keys and forwards all
 * five report calls to it. The embedded-process key picks the factory and the business key picks
 * the entry inside it. With embedded processes, Relational gives EmbeddedProcessesQueryManager and
 * InlineDataMart gives DsEmbeddedProcessesQueryManager; without them, the same keys give
 * QueryManager and InlineDataMartQueryManager.
 */
using System.Data;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Business domain service class
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class ReportsService : IReportsService
    {
        /// <summary>
        /// Assigned exactly once, in whichever constructor branch runs.
        /// </summary>
        private readonly IQueryResolverManager _queryResolverManager;

        /// <summary>
        /// ReportsService Constructor
        /// </summary>
        public ReportsService(IReportsServiceFactory reportsServiceFactory, IReportsEmbeddedProcessesServiceFactory embeddedProcessesServiceFactory)
        {
            // Checked first because it decides which factory is used; the business key comes from
            // the same call in both branches.
            if (ReportsKeyLogicSelector.GetEmbeddedProcessKeyLogic() == EReportsEmbeddedProcessKeyType.Enabled)
            {
                EReportsKeyType type = ReportsKeyLogicSelector.GetBusinessKeyLogic();
                _queryResolverManager = embeddedProcessesServiceFactory.GetInstance(type);
                // Returning here stops the non-embedded assignment below from overwriting the
                // choice.
                return;
            }

            // InlineDataMart only when EnableInlineDataMartForAnalytics is "true" or "1" and
            // DataStoreEnabled is true; otherwise Relational.
            EReportsKeyType keyType = ReportsKeyLogicSelector.GetBusinessKeyLogic();
            _queryResolverManager = reportsServiceFactory.GetInstance(keyType);
        }

        /// <inheritdoc />
        public string GetData(string reportType, IQueryParams reportParameters, ICredential credential)
        {
            // Each method delegates unchanged, so its behaviour depends entirely on the manager
            // picked in the constructor.
            return _queryResolverManager.GetData(reportType, reportParameters, credential);
        }

        /// <inheritdoc />
        public string GetDetails(string reportType, IQueryParams reportParameters, ICredential credential)
        {
            return _queryResolverManager.GetDetails(reportType, reportParameters, credential);
        }

        /// <inheritdoc />
        public DataSet GetDetailsData(string filters, ICredential credential)
        {
            return _queryResolverManager.GetDetailsData(filters, credential);
        }

        /// <inheritdoc />
        public string GetDetailListTable(string filters, ICredential credential)
        {
            return _queryResolverManager.GetDetailListTable(filters, credential);
        }

        /// <inheritdoc />
        public byte[] GetDetailListExcel(string filters, ICredential credential)
        {
            return _queryResolverManager.GetDetailListExcel(filters, credential);
        }
    }
}
