using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IDetailListItem bound to a key; implemented by DetailListFactory (FactoryBase).
    /// </summary>
    internal interface IDetailListFactory : IFactory<string, IDetailListItem>
    {
    }
}
