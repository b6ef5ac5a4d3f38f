/*
 * Keeps jobs in a list sorted by due time and aims one System.Threading.Timer at the earliest
 * entry. Schedule adds jobs under a lock and then retimes the timer. On each tick, ProcessJobs
 * removes the head only if it is due, runs its action outside the lock, and queues it again when
 * it asks to be rescheduled. Dispose stops the timer, after which Reschedule no longer touches it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace PrireNor.Scheduler.Job.JobAdapter
{
    internal class JobScheduler<T> : IDisposable where T : IJobScheduled
    {
        private readonly Timer _scheduleTimer;
        private readonly List<Tuple<DateTime, T>> queue = new List<Tuple<DateTime, T>>();
        private readonly object _lockObject = new object();
        private bool _disposed = false;

        public JobScheduler()
        {
            // Created with only a callback, so the timer stays idle until Reschedule sets a due
            // time.
            _scheduleTimer = new Timer(ProcessJobs);
        }

        public void Schedule(T job)
        {
            lock (_lockObject)
            {
                // The due time is read from NextInterval at this moment and stays fixed in the
                // tuple, even if the job's value changes later.
                queue.Add(Tuple.Create(job.NextInterval, job));
                queue.Sort((a, b) => DateTime.Compare(a.Item1, b.Item1));
            }
            Reschedule();
        }

        public void Schedule(IEnumerable<T> jobs)
        {
            lock (_lockObject)
            {
                foreach (var job in jobs)
                {
                    queue.Add(Tuple.Create(job.NextInterval, job));
                }
                queue.Sort((a, b) => DateTime.Compare(a.Item1, b.Item1));
            }
            Reschedule();
        }

        private void Reschedule()
        {
            lock (_lockObject)
            {
                // Read under the lock; an empty queue or a disposed timer leaves the timer as it is.
                if (_disposed || queue.Count == 0)
                {
                    return;
                }
                var nextInterval = queue[0].Item1;
                var dueTime = nextInterval.Subtract(DateTime.Now);
                // Due times under one second, including past ones, are raised to one second: a job
                // due 300 ms from now fires after 1 s.
                if (dueTime.TotalMilliseconds < 1000)
                {
                    dueTime = new TimeSpan(0, 0, 1);
                }

                // The same span is also the period, so the timer keeps ticking at that interval
                // until the next Reschedule; ticks with nothing due do nothing.
                _scheduleTimer.Change(dueTime, dueTime);
            }
        }

        public void ProcessJobs(object state)
        {
            Tuple<DateTime, T> job = null;
            lock (_lockObject)
            {
                if (queue.Count > 0 && DateTime.Now >= queue[0].Item1)
                {
                    // Takes the earliest entry only once it is due; otherwise it stays queued.
                    job = queue[0];
                    queue.RemoveAt(0);
                }
            }

            if (job != null)
            {
                if (DateTime.Now >= job.Item1)
                {
                    // The action runs on the timer thread outside the lock, so Schedule calls from
                    // other threads are not blocked while it runs.
                    job.Item2.DoAction();
                }
                // A job that is not rescheduled leaves the queue after its action.
                if (job.Item2.DoReschedule())
                {
                    this.Schedule(job.Item2);
                }
            }
        }

        public void Dispose()
        {
            lock (_lockObject)
            {
                if (!_disposed)
                {
                    _scheduleTimer.Dispose();
                    _disposed = true;
                }
            }
        }
    }
}
