/*
 * Declares a factory whose GetInstance returns the scheduler for ECM jobs.
 */
namespace PrireNor.Scheduler.ECM
{
    public interface IAsynchECMSchedulerFactory
    {
        IAsynchECMScheduler GetInstance();
    }
}
