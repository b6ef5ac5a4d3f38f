// Stand-in for Hangfire.FluentNHibernateStorage.FluentNHibernateStorageFactory and its job
// storage (package not served by NuGet). The real storage keeps Hangfire's jobs, queues and
// locks in an Oracle (or other) database through NHibernate; no database engine can be had
// here, so this storage keeps what it was given and refuses every connection.
using System;
using Hangfire.Storage;
using Snork.FluentNHibernateTools;

namespace Hangfire.FluentNHibernateStorage
{
    public static class FluentNHibernateStorageFactory
    {
        public static FluentNHibernateJobStorage For(ProviderTypeEnum providerType, string nameOrConnectionString, FluentNHibernateStorageOptions options = null)
        {
            return new FluentNHibernateJobStorage(providerType, nameOrConnectionString, options ?? new FluentNHibernateStorageOptions());
        }
    }

    public class FluentNHibernateJobStorage : JobStorage
    {
        public FluentNHibernateJobStorage(ProviderTypeEnum providerType, string nameOrConnectionString, FluentNHibernateStorageOptions options)
        {
            ProviderType = providerType;
            NameOrConnectionString = nameOrConnectionString;
            Options = options;
        }

        public ProviderTypeEnum ProviderType { get; }

        public string NameOrConnectionString { get; }

        public FluentNHibernateStorageOptions Options { get; }

        public override IMonitoringApi GetMonitoringApi()
        {
            throw new NotSupportedException("The NHibernate job storage is not available in this build.");
        }

        public override IStorageConnection GetConnection()
        {
            throw new NotSupportedException("The NHibernate job storage is not available in this build.");
        }
    }
}
