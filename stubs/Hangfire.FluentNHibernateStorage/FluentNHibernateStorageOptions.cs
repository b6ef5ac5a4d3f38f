// Stand-in for Hangfire.FluentNHibernateStorage.FluentNHibernateStorageOptions (package not
// served by NuGet): the storage options the scheduler sets.
using System;
using System.Transactions;

namespace Hangfire.FluentNHibernateStorage
{
    public class FluentNHibernateStorageOptions
    {
        public string DefaultSchema { get; set; }

        public bool UpdateSchema { get; set; } = true;

        public IsolationLevel TransactionIsolationLevel { get; set; } = IsolationLevel.Serializable;

        public TimeSpan QueuePollInterval { get; set; } = TimeSpan.FromSeconds(15);
    }
}
