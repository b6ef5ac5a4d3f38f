/*
 * Job filter that allows only one execution of a given job method at a time. It holds a storage
 * distributed lock from OnPerforming until OnPerformed, and cancels the run when the lock cannot
 * be taken within the timeout.
 */
using Hangfire.Common;
using Hangfire.Server;
using System;

namespace Prirenor.Scheduler.Framework
{
    internal class SingletonConcurrenyFilter : JobFilterAttribute, IServerFilter
    {
        private readonly int _timeoutInSeconds;

        public SingletonConcurrenyFilter(int timeoutInSeconds)
        {
            // Zero is accepted; only negative timeouts are rejected.
            if (timeoutInSeconds < 0)
                throw new ArgumentException("Timeout argument value should be greater that zero.");

            _timeoutInSeconds = timeoutInSeconds;
        }

        public void OnPerforming(PerformingContext filterContext)
        {
            // The lock name is the type's full name plus the method name, so every job that calls
            // that method shares one lock whatever its arguments.
            string resource = string.Format("{0}.{1}", filterContext.Job.Type.FullName, filterContext.Job.Method.Name);
            var timeOut = TimeSpan.FromSeconds(_timeoutInSeconds);

            try
            {
                var distributedLock = filterContext.Connection.AcquireDistributedLock(resource, timeOut);
                filterContext.Items["DistributedLock"] = distributedLock;
            }
            catch (Exception)
            {
                filterContext.Canceled = true;
            }
        }

        public void OnPerformed(PerformedContext filterContext)
        {
            if (!filterContext.Items.ContainsKey("DistributedLock"))
                throw new InvalidOperationException("Can not release a distributed lock: it was not acquired.");

            var distributedLock = (IDisposable)filterContext.Items["DistributedLock"];
            distributedLock.Dispose();
        }
    }
}
