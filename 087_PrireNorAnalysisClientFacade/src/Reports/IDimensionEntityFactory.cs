using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IEntityType bound to a key; implemented by DimensionEntityFactory (FactoryBase).
    /// </summary>
    internal interface IDimensionEntityFactory : IFactory<string, IEntityType>
    {
    }
}
