using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IArtifactElement bound to a key; implemented by ArtifactSolverFactory (FactoryBase).
    /// </summary>
    internal interface IArtifactSolverFactory : IFactory<Prirenor.BusinessEntities.Processes.TaskType, IArtifactElement>
    {
    }
}
