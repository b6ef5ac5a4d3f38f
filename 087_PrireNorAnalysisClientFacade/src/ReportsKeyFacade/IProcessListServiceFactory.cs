using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Resolves the IProcessListManager bound to a key; implemented by ProcessListKeyTypeMapping (FactoryBase).
    /// </summary>
    internal interface IProcessListServiceFactory : IFactory<EReportsEmbeddedProcessKeyType, PrireNor.Analysis.ClientFacade.Reports.IProcessListManager>
    {
    }
}
