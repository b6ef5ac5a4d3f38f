using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IDimensionFilterSolver bound to a key; implemented by QueryProcessResolverFactory (FactoryBase).
    /// </summary>
    internal interface IProcessResolverFactory : IFactory<string, IDimensionFilterSolver>
    {
    }
}
