using Prirenor.Injection.Factories;
using PrireNor.Analysis.ClientFacade.Reports;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Resolves the IQueryResolverManager bound to a key; implemented by ReportsServiceFactoryKeyTypeMapping (FactoryBase).
    /// </summary>
    internal interface IReportsServiceFactory : IFactory<EReportsKeyType, IQueryResolverManager>
    {
    }
}
