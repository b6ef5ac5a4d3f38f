using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IFilterResolver bound to a key; implemented by QueryDimensionResolverFactory (FactoryBase).
    /// </summary>
    internal interface IFilterResolverFactory : IFactory<string, IFilterResolver>
    {
    }
}
