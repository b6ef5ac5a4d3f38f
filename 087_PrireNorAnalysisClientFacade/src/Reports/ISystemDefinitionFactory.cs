using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IFixedDimensionDefinition bound to a key; implemented by SystemDefinitionFactory (FactoryBase).
    /// </summary>
    internal interface ISystemDefinitionFactory : IFactory<string, IFixedDimensionDefinition>
    {
    }
}
