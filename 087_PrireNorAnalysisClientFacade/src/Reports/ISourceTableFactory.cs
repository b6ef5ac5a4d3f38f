using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the ISourceTableGenerator bound to a key; implemented by SourceTableFactory (FactoryBase).
    /// </summary>
    internal interface ISourceTableFactory : IFactory<CasesType, ISourceTableGenerator>
    {
    }
}
