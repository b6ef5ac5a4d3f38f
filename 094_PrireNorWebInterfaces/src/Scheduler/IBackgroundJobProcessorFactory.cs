using Prirenor.Injection.Factories;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Web.Interfaces.Scheduler
{
    /// <summary>
    /// Gives the background job processor of a job content type.
    /// </summary>
    public interface IBackgroundJobProcessorFactory : IFactory<JobContentType, IBackgroundJobProcessor>
    {
    }
}
