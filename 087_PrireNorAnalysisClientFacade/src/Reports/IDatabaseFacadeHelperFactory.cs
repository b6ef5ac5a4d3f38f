using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IDatabaseHelper bound to a key; implemented by DatabaseFacadeHelperFactory (FactoryBase).
    /// </summary>
    internal interface IDatabaseFacadeHelperFactory : IFactory<Prirenor.DA.Defs.EProviderType, IDatabaseHelper>
    {
    }
}
