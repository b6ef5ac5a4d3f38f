using Prirenor.Injection.Factories;
using PrireNor.Analysis.ClientFacade.Reports;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Resolves the IQueryResolverManager bound to a key; implemented by ReportsServiceEmbeddedKeyTypeMapping (FactoryBase).
    /// </summary>
    internal interface IReportsEmbeddedProcessesServiceFactory : IFactory<EReportsKeyType, IQueryResolverManager>
    {
    }
}
