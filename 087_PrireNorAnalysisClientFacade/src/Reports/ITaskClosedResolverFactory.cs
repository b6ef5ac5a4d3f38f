using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IDimensionFilterSolver bound to a key; implemented by QueryTaskClosedResolverFactory (FactoryBase).
    /// </summary>
    internal interface ITaskClosedResolverFactory : IFactory<string, IDimensionFilterSolver>
    {
    }
}
