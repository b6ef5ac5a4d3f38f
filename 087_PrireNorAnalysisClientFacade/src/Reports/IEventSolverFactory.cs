using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IEventElement bound to a key; implemented by EventSolverFactory (FactoryBase).
    /// </summary>
    internal interface IEventSolverFactory : IFactory<Prirenor.BusinessEntities.Processes.TaskType, IEventElement>
    {
    }
}
