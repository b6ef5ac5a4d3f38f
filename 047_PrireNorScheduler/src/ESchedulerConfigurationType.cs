/*
 * Chooses whether scheduler configuration comes from the config file or the database.
 */
namespace PrireNor.Scheduler
{
    public enum ESchedulerConfigurationType
    {
        FromConfigFile = 1,
        FromDB = 2
    }
}
