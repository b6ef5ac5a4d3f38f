using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.Injection.Factories;

namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Facade factory interface.
    /// </summary>
    public interface IJobManagerFacadeFactory : IFactory<ESchedulerType, IJobManagerFacade>
    {
        /// <summary>
        /// Get Job Manager Facade.
        /// </summary>
        /// <returns></returns>
        IJobManagerFacade GetJobManagerFacade();
    }
}
