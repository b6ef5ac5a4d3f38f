/*
 * Configures Hangfire's global settings at startup. It picks the job storage from settings, wires
 * in the container-backed job activator and the serializers, then swaps Hangfire's
 * AutomaticRetryAttribute for HangfireCustomJobFilter, so that retries and queue choice follow
 * each job's BaseJob settings. The injection container must already be set up, because the
 * activator is resolved through the service locator.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;

using Hangfire;
using Hangfire.FluentNHibernateStorage;
using Hangfire.SqlServer;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class HangfireInitiator : IHangfireInitiator
    {
        public void Initialize()
        {
            // When UseSchedulerWithRedis is true, this method configures no storage, but
            // everything after the storage block still runs.
            if (!CSettingsFactory.GetBoolean("UseSchedulerWithRedis", false))
            {
                // An empty or missing SchedulerDBConnection setting falls back to the connection
                // string of the scheduler queue database configuration.
                var schedulerDBConnection = CSettingsFactory.GetValue<string>("SchedulerDBConnection", null);
                if (string.IsNullOrEmpty(schedulerDBConnection))
                {
                    schedulerDBConnection = CConfiguration.DefaultConfiguration.GetSpecialDBConfForSchedulerQueue().ConnectionString;
                }
                // The provider type comes from the default configuration, even when the connection
                // string came from SchedulerDBConnection.
                if (CConfiguration.DefaultConfiguration.ProviderType == Prirenor.DA.Defs.EProviderType.Oracle)
                {
                    // UpdateSchema false means the Hangfire tables must already exist in the
                    // Oracle database.
                    var storageOptions = new FluentNHibernateStorageOptions
                    {
                        DefaultSchema = null,
                        UpdateSchema = false,
                        TransactionIsolationLevel = System.Transactions.IsolationLevel.ReadCommitted,
                        QueuePollInterval = TimeSpan.FromSeconds(5)
                    };
                    var storage = global::Hangfire.FluentNHibernateStorage.FluentNHibernateStorageFactory.For(Snork.FluentNHibernateTools.ProviderTypeEnum.Oracle, schedulerDBConnection, storageOptions);
                    GlobalConfiguration.Configuration.UseStorage(storage);
                }
                else
                {
                    // PrepareSchemaIfNecessary false means the BAScheduler schema and its tables
                    // must already exist.
                    var storageOptions = new SqlServerStorageOptions
                    {
                        PrepareSchemaIfNecessary = false,
                        SchemaName = "BAScheduler",
                        UseRecommendedIsolationLevel = true,
                        QueuePollInterval = TimeSpan.FromSeconds(5),
                        DisableGlobalLocks = true,
                        EnableHeavyMigrations = false
                    };
                    GlobalConfiguration.Configuration.UseSqlServerStorage(schedulerDBConnection, storageOptions);
                }
            }
            GlobalConfiguration.Configuration.UseActivator(GlobalLazyComponentForLegacyCode<IJobActivator>.Service.Activator);
            GlobalConfiguration.Configuration.UseSimpleAssemblyNameTypeSerializer();
            GlobalConfiguration.Configuration.UseRecommendedSerializerSettings();

            object existAutomaticJob = null;
            bool existCustomJob = false;

            //Check if the AutomaticRetry filter exists to remove.
            foreach (var filter in GlobalJobFilters.Filters)
            {
                if (filter.Instance is AutomaticRetryAttribute)
                {
                    existAutomaticJob = filter.Instance;

                }
                if (filter.Instance is HangfireCustomJobFilter)
                {
                    existCustomJob = true;
                }
            }

            // The swap runs only once: a later call finds the custom filter and leaves the list
            // alone. On the first call AutomaticRetryAttribute must be present, and removing it
            // leaves failed-job retries to the custom filter alone.
            if (!existCustomJob)
            {
                if (existAutomaticJob == null)
                {
                    throw new Exception("Didn't find hangfire automaticRetryAttribute something very wrong");
                }

                //remove the filter and register our custom filter
                GlobalJobFilters.Filters.Remove(existAutomaticJob);
                GlobalJobFilters.Filters.Add(new HangfireCustomJobFilter());
            }

        }
    }
}
