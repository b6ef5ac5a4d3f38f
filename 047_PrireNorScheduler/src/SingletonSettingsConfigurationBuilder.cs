/*
 * Gives a single shared SettingsSchedulerConfigurationBuilder through the Singleton base.
 */
namespace PrireNor.Scheduler
{
    internal class SingletonSettingsConfigurationBuilder : Singleton<SettingsSchedulerConfigurationBuilder>
    {
    }
}
