using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    /// <summary>
    /// Resolves the IEmbeddedProcessSolver bound to a key; implemented by EmbedeedProcessesSolverFactory (FactoryBase).
    /// </summary>
    internal interface IEmbeddedProcessesSolverFacade : IFactory<string, IEmbeddedProcessSolver>
    {
    }
}
