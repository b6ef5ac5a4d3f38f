using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.Scheduler.ECM
{
    /// <summary>
    /// Gives the ECM upload scheduler of a scheduler version (see InternalAsynchECMSchedulerFactory).
    /// </summary>
    public interface IInternalAsynchECMSchedulerFactory : IFactory<ESchedulerType, IAsynchECMScheduler>
    {
    }
}
