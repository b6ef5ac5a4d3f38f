using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Resolves the IQueryResolver bound to a key; implemented by CountCaseFactory (FactoryBase).
    /// </summary>
    internal interface ICountCaseFactory : IFactory<string, IQueryResolver>
    {
    }
}
