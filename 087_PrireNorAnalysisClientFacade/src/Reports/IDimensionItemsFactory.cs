using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IDimensionSelector bound to a key; implemented by DimensionItemsFactory (FactoryBase).
    /// </summary>
    internal interface IDimensionItemsFactory : IFactory<string, IDimensionSelector>
    {
    }
}
