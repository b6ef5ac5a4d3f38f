/*
 * Runs an async action every interval seconds on a Reactive Extensions timer; ticks do not wait
 * for the previous run, so runs can overlap.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Prirenor.Diagnostics.Collector.Cloud.OMS
{
    public class Scheduler
    {
        public static void Start(double interval, Func<Task> action)
        {
            Observable.Interval(TimeSpan.FromSeconds(interval))
            .Subscribe(
            async (e) =>
            {
                await action();
            });
        }

    }
}
