namespace PrireNor.Scheduler
{
    /// <summary>
    /// Is in charge of retrieving configuration values used by the scheduler and its add-ins.
    /// It uses "build" in the sense that it does some preprocessing in order to produce, in this case, an object with configurations set up: <see cref="ISchedulableTasksConfiguration"/>
    /// </summary>
    internal interface ISchedulerConfigurationBuilder
    {
        /// <summary>
        /// The optional previous builder lets builders be chained, so one builder can start from
        /// another's result.
        /// </summary>
        ISchedulerConfigurationService GetConfiguration(ISchedulerConfigurationBuilder prevBuilder = null);
    }
}
