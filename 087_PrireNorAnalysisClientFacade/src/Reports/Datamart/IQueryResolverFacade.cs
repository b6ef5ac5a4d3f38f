using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    /// <summary>
    /// Resolves the IQueryResolver bound to a key; implemented by ReportFactory (FactoryBase).
    /// </summary>
    internal interface IQueryResolverFacade : IFactory<string, IQueryResolver>
    {
    }
}
