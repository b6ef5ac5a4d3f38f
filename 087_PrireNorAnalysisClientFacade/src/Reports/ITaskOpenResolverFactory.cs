using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IDimensionFilterSolver bound to a key; implemented by QueryTaskOpenResolverFactory (FactoryBase).
    /// </summary>
    internal interface ITaskOpenResolverFactory : IFactory<string, IDimensionFilterSolver>
    {
    }
}
