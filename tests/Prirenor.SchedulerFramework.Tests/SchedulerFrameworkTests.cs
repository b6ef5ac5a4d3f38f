/*
 * Runs the scheduler framework start in-process against process-wide state: Hangfire's JobStorage,
 * JobActivator and GlobalJobFilters, the CSettingsFactory settings and the static service locator.
 * Each test builds a Simple Injector container from SchedulerFrameworkModule, points the locator
 * at it, feeds settings through Configure, and then calls Initialize on the initiator the locator
 * hands out. Dispose undoes the filter changes and clears settings and configuration, so every
 * test starts from Hangfire's defaults. Later tests swap in InMemoryStorage to watch the installed
 * filters act on real jobs, and call the dashboard authorization filter and a singleton lock
 * filter directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Castle.DynamicProxy;
using Hangfire;
using Hangfire.Common;
using Hangfire.Dashboard;
using Hangfire.FluentNHibernateStorage;
using Hangfire.InMemory;
using Hangfire.Server;
using Hangfire.SqlServer;
using Hangfire.States;
using Hangfire.Storage;
using Prirenor.DA;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Scheduler.Framework;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Settings;
using Prirenor.UtilCommon.Scheduler.VOs;
using Xunit;

// Hangfire's configuration, the settings and the service locator are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prirenor.SchedulerFramework.Tests
{
    /// <summary>
    /// The scheduler framework start (043) as the scheduler service runs it: the DI module registers
    /// the framework, the service locator hands out the HangfireInitiator, and Initialize sets the
    /// storage, the job activator and the job filters. No database server runs here; the SQL Server
    /// storage is built without touching its database, and Hangfire's in-memory storage runs the filters.
    /// </summary>
    public class SchedulerFrameworkTests : IDisposable
    {
        /// <summary>
        /// Only the form of these connection strings matters here; the storage is built from them
        /// without opening a connection.
        /// </summary>
        private const string SqlDsn = "Data Source=dbhost;Initial Catalog=BPM;User ID=app;Password=";
        /// <summary>
        /// The Oracle theory appends "sch" to this string so that the scheduler connection can be
        /// told apart from the main one.
        /// </summary>
        private const string OracleDsn = "Data Source=orcl;User ID=app;Password=";

        /// <summary>
        /// A new container per test instance, disposed in Dispose.
        /// </summary>
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();

        /// <summary>
        /// The module must register before the locator hands anything out. The AppConfigFile source
        /// makes the Hashtables given to Configure take effect; the settings tests show that the
        /// CommandLine source ignores them.
        /// </summary>
        public SchedulerFrameworkTests()
        {
            new SchedulerFrameworkModule().Configure(_injector);
            ServiceLocatorInstance.Instance.Injector = _injector;
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
        }

        public void Dispose()
        {
            // Back to Hangfire's own filters, as a fresh process has them.
            foreach (var filter in GlobalJobFilters.Filters.Where(f => f.Instance is HangfireCustomJobFilter).ToList())
                GlobalJobFilters.Filters.Remove(filter.Instance);
            // Initialize removes AutomaticRetryAttribute. It is added back only when missing, so a
            // test that never ran Initialize does not end up with two.
            if (!GlobalJobFilters.Filters.Any(f => f.Instance is AutomaticRetryAttribute))
                GlobalJobFilters.Filters.Add(new AutomaticRetryAttribute());
            CSettingsFactory.Clean();
            CConfiguration.Reset();
            _injector.Dispose();
        }

        /// <summary>
        /// CConfiguration is reset after the new settings are in place, so it reads them again
        /// instead of keeping values from an earlier test.
        /// </summary>
        private static void Configure(Hashtable settings)
        {
            CSettingsFactory.Initialize(settings);
            CConfiguration.Reset();
        }

        /// <summary>
        /// Resolved through the static service locator set in the constructor, the same way the
        /// scheduler service gets it.
        /// </summary>
        private static IHangfireInitiator Initiator => GlobalLazyComponentForLegacyCode<IHangfireInitiator>.Service;

        [Fact]
        public void StartConfiguresStorageActivatorAndFilters()
        {
            Configure(new Hashtable { { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", SqlDsn }, { "SchedulerDBConnection", SqlDsn } });

            Initiator.Initialize();
            // A second start must not add a second custom filter; the Single check below relies on
            // Initialize having run twice.
            Initiator.Initialize();

            Assert.IsType<SqlServerStorage>(JobStorage.Current);
            // Jobs are built by the Prirenor container.
            Assert.IsType<WrapperHangfireSchExecution>(JobActivator.Current.ActivateJob(typeof(IWrapperSchedulerExecution)));
            // Hangfire's automatic retry is replaced by the custom filter, once however often the start runs.
            Assert.DoesNotContain(GlobalJobFilters.Filters, f => f.Instance is AutomaticRetryAttribute);
            Assert.Single(GlobalJobFilters.Filters, f => f.Instance is HangfireCustomJobFilter);
        }

        [Theory]
        [InlineData(OracleDsn + "sch", OracleDsn + "sch")]
        // No scheduler connection: the main database's (its scheduler-queue pool).
        [InlineData(null, "data source=orcl;user id=app")]
        public void OracleUsesTheNHibernateStorage(string schedulerConnection, string expected)
        {
            // The Oracle provider selects the FluentNHibernate storage; SchedulerDBConnection is
            // set only when the row supplies one.
            var settings = new Hashtable { { "PROVIDERTYPE", "Oracle" }, { "DSNDB", OracleDsn } };
            if (schedulerConnection != null) settings["SchedulerDBConnection"] = schedulerConnection;
            Configure(settings);

            Initiator.Initialize();

            var storage = Assert.IsType<FluentNHibernateJobStorage>(JobStorage.Current);
            // The match ignores case because the expected text for the row without a scheduler
            // connection is written in lower case.
            Assert.Contains(expected, storage.NameOrConnectionString, StringComparison.OrdinalIgnoreCase);
            // The storage must not change the database schema.
            Assert.False(storage.Options.UpdateSchema);
        }

        [Fact]
        public void UnknownProviderWithoutConnectionFails()
        {
            // An empty table leaves the default configuration in force.
            Configure(new Hashtable());

            // No DSNDB: the default configuration has the Unknown provider and no connection, and 068
            // has no data provider to derive the scheduler-queue connection from (a NullReferenceException).
            Assert.ThrowsAny<Exception>(() => Initiator.Initialize());
        }

        [Fact]
        public void StartFailsWhenHangfireHasNoRetryFilterToReplace()
        {
            Configure(new Hashtable { { "UseSchedulerWithRedis", "true" } });
            // Removes Hangfire's default retry filter, so Initialize finds nothing to replace and
            // throws an Exception that names the attribute.
            GlobalJobFilters.Filters.Remove(GlobalJobFilters.Filters.First(f => f.Instance is AutomaticRetryAttribute).Instance);

            var error = Assert.Throws<Exception>(() => Initiator.Initialize());
            Assert.Contains("automaticRetryAttribute", error.Message);
        }

        public interface IJobSink
        {
            void Run(BaseJob job);
        }

        [Fact]
        public void CustomFilterQueuesByPriorityAndRetriesAsTheJobSays()
        {
            Configure(new Hashtable { { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", SqlDsn }, { "UseSchedulerWithRedis", "true" } });
            Initiator.Initialize();
            // InMemoryStorage replaces the storage Initialize set, while the filters Initialize
            // installed stay in place and act on the jobs stored here.
            using (var storage = new InMemoryStorage())
            {
                JobStorage.Current = storage;
                var scheduler = GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service;
                // Priority 1 sends the job to the queue "1_high". NumberOfRetries 1 allows exactly
                // one retry: the first failure is turned into Scheduled and the second stays
                // Failed.
                var job = new BaseJob { Priority = 1, NumberOfRetries = 1, RetryInterval = 5 };

                string id = scheduler.EnqueueJob<IJobSink>(s => s.Run(job));

                Assert.Equal("Enqueued", scheduler.GetBackgroundJobState(id));
                using (var connection = storage.GetConnection())
                {
                    Assert.Equal("1_high", connection.GetStateData(id).Data["Queue"]);
                    // Job parameters are stored as JSON, so the culture name comes back in quotes.
                    Assert.Equal("\"en-US\"", connection.GetJobParameter(id, "CurrentCulture"));
                }

                // A client over the same storage. ChangeState runs the state election filters, so
                // the custom filter sees each FailedState.
                var client = new BackgroundJobClient(storage);
                client.ChangeState(id, new FailedState(new InvalidOperationException("boom")));
                Assert.Equal("Scheduled", scheduler.GetBackgroundJobState(id));

                client.ChangeState(id, new FailedState(new InvalidOperationException("boom")));
                Assert.Equal("Failed", scheduler.GetBackgroundJobState(id));
            }
        }

        public interface ITextSink
        {
            void Run(string text);
        }

        [Fact]
        public void CustomFilterEnqueuesAJobWithOnePlainArgument()
        {
            Configure(new Hashtable { { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", SqlDsn }, { "UseSchedulerWithRedis", "true" } });
            Initiator.Initialize();
            using (var storage = new InMemoryStorage())
            {
                JobStorage.Current = storage;
                var scheduler = GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service;

                // The job argument is a plain string with no BaseJob, and the filter must still
                // let it be enqueued.
                string id = scheduler.EnqueueJob<ITextSink>(s => s.Run("report"));

                Assert.Equal("Enqueued", scheduler.GetBackgroundJobState(id));
            }
        }

        [Fact]
        public void DashboardThatCanChangeJobsNeedsAnAuthenticatedUser()
        {
            using (var storage = new InMemoryStorage())
            {
                // Builds an OWIN dashboard context; "server.User" is the OWIN environment key for
                // the request's principal, left out for an anonymous request.
                DashboardContext Request(bool readOnly, IPrincipal user)
                {
                    var env = new Dictionary<string, object>();
                    if (user != null) env["server.User"] = user;
                    return new OwinDashboardContext(storage, new DashboardOptions { IsReadOnlyFunc = c => readOnly }, env);
                }
                var filter = new HangfireAuthFilter();

                // A read-only dashboard is open to anyone, a dashboard that can change jobs
                // refuses a request without a user, and a GenericIdentity with a name counts as
                // authenticated.
                Assert.True(filter.Authorize(Request(true, null)));
                Assert.False(filter.Authorize(Request(false, null)));
                Assert.True(filter.Authorize(Request(false, new GenericPrincipal(new GenericIdentity("admin"), new string[0]))));
            }
        }

        /// <summary>
        /// Answers every call made on the proxied IStorageConnection. It returns Lock as the
        /// result, so acquiring the distributed lock hands back that object, or it throws
        /// Hangfire's lock timeout when Lock is null, the way a lock held elsewhere would.
        /// </summary>
        private class LockInterceptor : IInterceptor
        {
            public IDisposable Lock;

            public void Intercept(IInvocation invocation)
            {
                if (Lock == null) throw new DistributedLockTimeoutException("busy");
                invocation.ReturnValue = Lock;
            }
        }

        /// <summary>
        /// Records its disposal so the test can see that the lock was released.
        /// </summary>
        private class Released : IDisposable
        {
            public bool Disposed;
            public void Dispose() => Disposed = true;
        }

        [Fact]
        public void SingletonFilterRunsAJobOnlyUnderItsLock()
        {
            // The filter is read from the attributes of SetRecurringSingletonJob; Single requires
            // that method to carry exactly one IServerFilter.
            var filter = (IServerFilter)typeof(WrapperHangfireSchExecution).GetMethod(nameof(WrapperHangfireSchExecution.SetRecurringSingletonJob))
                .GetCustomAttributes(false).Single(a => a is IServerFilter);
            var interceptor = new LockInterceptor { Lock = new Released() };
            // A Castle proxy with no target sends every interface call to the interceptor.
            var connection = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IStorageConnection>(interceptor);
            var job = new BackgroundJob("1", Job.FromExpression<IJobSink>(s => s.Run(null)), DateTime.UtcNow);
            // Each call builds a fresh context, so a Canceled flag never carries over from one run
            // to the next.
            PerformingContext Performing() => new PerformingContext(new PerformContext(null, connection, job, new JobCancellationToken(false)));

            var held = Performing();
            filter.OnPerforming(held);
            Assert.False(held.Canceled);
            // OnPerformed disposes the lock that OnPerforming took.
            filter.OnPerformed(new PerformedContext(held, null, false, null));
            Assert.True(((Released)interceptor.Lock).Disposed);

            interceptor.Lock = null;
            var busy = Performing();
            // With the lock busy, OnPerforming cancels the job instead of throwing.
            filter.OnPerforming(busy);
            Assert.True(busy.Canceled);
            Assert.Throws<InvalidOperationException>(() => filter.OnPerformed(new PerformedContext(busy, null, false, null)));
        }
    }
}
