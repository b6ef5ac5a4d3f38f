using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IDetailListType bound to a key; implemented by DetailListTypeFactory (FactoryBase).
    /// </summary>
    internal interface IDetailListTypeFactory : IFactory<string, IDetailListType>
    {
    }
}
