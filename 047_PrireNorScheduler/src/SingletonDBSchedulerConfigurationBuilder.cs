/*
 * Gives a single shared DBSchedulerConfigurationBuilder through the Singleton base.
 */
namespace PrireNor.Scheduler
{
    internal class SingletonDBSchedulerConfigurationBuilder : Singleton<DBSchedulerConfigurationBuilder>
    {
    }
}
