using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IActivityElement bound to a key; implemented by ActivitySolverFactory (FactoryBase).
    /// </summary>
    internal interface IActivitySolverFactory : IFactory<Prirenor.BusinessEntities.Processes.TaskType, IActivityElement>
    {
    }
}
