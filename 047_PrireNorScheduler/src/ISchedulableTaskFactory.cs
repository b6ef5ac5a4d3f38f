/*
 * Factory contract whose GetAllTasks returns schedulable job runners as a list.
 */
using System.Collections.Generic;

namespace PrireNor.Scheduler
{
    public interface ISchedulableTaskFactory
    {
       List<ISchedulableJobRunner> GetAllTasks();
    }
}
