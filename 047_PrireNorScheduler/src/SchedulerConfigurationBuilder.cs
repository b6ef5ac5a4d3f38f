/*
 * Chooses the configuration source. FromDB builds the database configuration seeded from the
 * settings builder; FromConfigFile, and any other value, returns the settings-based configuration.
 */
namespace PrireNor.Scheduler
{    
    public class SchedulerConfigurationBuilder
    {
        public static ISchedulerConfigurationService Build(ESchedulerConfigurationType type)
        {
            switch(type)
            {
                case ESchedulerConfigurationType.FromConfigFile:
                    return SingletonSettingsConfigurationBuilder.Instance.GetConfiguration(null);
                case ESchedulerConfigurationType.FromDB:
                    return SingletonDBSchedulerConfigurationBuilder.Instance.GetConfiguration(SingletonSettingsConfigurationBuilder.Instance);
            }

            return SingletonSettingsConfigurationBuilder.Instance.GetConfiguration(null);
        }
    }
}
