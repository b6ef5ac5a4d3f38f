using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Resolves the IQueryResolver bound to a key; implemented by ReportFactory (FactoryBase).
    /// </summary>
    internal interface IQueryResolverFacade : IFactory<string, IQueryResolver>
    {
    }
}
