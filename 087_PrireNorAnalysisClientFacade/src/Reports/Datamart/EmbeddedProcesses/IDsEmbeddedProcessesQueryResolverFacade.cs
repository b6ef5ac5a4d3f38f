using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    /// <summary>
    /// Resolves the IQueryResolver bound to a key; implemented by DsEmbedeedProcessesReportFactory (FactoryBase).
    /// </summary>
    internal interface IDsEmbeddedProcessesQueryResolverFacade : IFactory<string, IQueryResolver>
    {
    }
}
