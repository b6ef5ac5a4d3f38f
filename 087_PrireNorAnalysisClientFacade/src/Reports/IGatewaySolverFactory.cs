using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IGatewayElement bound to a key; implemented by GatewaySolverFactory (FactoryBase).
    /// </summary>
    internal interface IGatewaySolverFactory : IFactory<Prirenor.BusinessEntities.Processes.TaskType, IGatewayElement>
    {
    }
}
