/*
 * Observable source of task configurations that also exposes the current one.
 */
using System;

namespace PrireNor.Scheduler
{
    public interface ISchedulerConfigurationService : IObservable<ISchedulableTasksConfiguration>
    {
        ISchedulableTasksConfiguration CurrentConfiguration { get; }
    }
}
