using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    /// <summary>
    /// Resolves the IQueryResolver bound to a key; implemented by EmbedeedProcessesReportFactory (FactoryBase).
    /// </summary>
    internal interface IEmbeddedProcessesQueryResolverFacade : IFactory<string, IQueryResolver>
    {
    }
}
