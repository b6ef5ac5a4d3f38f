/*
 * Runs a list of job runners as one runner: each call walks the children in insertion order and
 * runs only the enabled ones, and the composite counts as enabled when at least one child is.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Scheduler
{
  internal class CompositeJobOrquestator<T> : ISchedulableJobRunner where T : class
  {
    private readonly List<ISchedulableJobRunner> _list;

    public CompositeJobOrquestator(IEnumerable<ISchedulableJobRunner> list)
    {
      // A null sequence gives an empty list, which makes IsEnabled false.
      _list = list != null ? new List<ISchedulableJobRunner>(list) : new List<ISchedulableJobRunner>();
    }

    public void Append(ISchedulableJobRunner job)
    {
      _list.Add(job);
    }

    void ISchedulableJobRunner.RunCurrentJobs()
    {
      foreach (var job in _list)
      {
        if (job.IsEnabled)
        {
          job.RunCurrentJobs();
        }
      }
    }

    string ISchedulableJobRunner.ShowLogInfo()
    {
      return GetType().FullName;
    }

    bool ISchedulableJobRunner.MustHaveExclusiveAccess => false;

    public bool IsEnabled => _list.Any(s => s.IsEnabled);

    bool ISchedulableJobRunner.DoMonitor => true;
  }
}
