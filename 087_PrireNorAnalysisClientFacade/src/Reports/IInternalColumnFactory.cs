using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IInternalColumnPathElement bound to a key; implemented by InternalColumnFactory (FactoryBase).
    /// </summary>
    internal interface IInternalColumnFactory : IFactory<PrireNor.Defs.EInternalColumns, IInternalColumnPathElement>
    {
    }
}
