using System;
using System.Collections;
using Prirenor.DA;
using Prirenor.DataServices;
using Prirenor.Persistence.Exceptions;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.DataServices.Tests
{
    /// <summary>
    /// The data services (086) as the program calls them: a data context's facades build their
    /// queries and hand them to 033's persistence manager, which reaches the database provider
    /// (the Oracle stand-in, which cannot connect).
    /// </summary>
    public class DataServicesTests : IDisposable
    {
        public DataServicesTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", "Oracle" }, { "DSNDB", "Data Source=orcl;User ID=app;Password=pw" } });
            CConfiguration.Reset();
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
            CConfiguration.Reset();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        // The data services. The visible tasks of a workflow are queried on the TASK table
        // by their task type numbers, and the query reaches the provider.
        [Fact]
        public void Processes_VisibleTasksQuery_ReachesProvider()
        {
            var context = new Prirenor.DataServices.CustomDataContext();
            var ex = Assert.Throws<DatabaseOperationException>(() => context.Processes.GetVisibleTasksByWorkflow(7, true));
            Assert.Contains("FROM VWBA_TASK a", ex.Message);
            Assert.Contains("a.idTaskType IN (51,52,53,7,40,54)", ex.Message);
            Assert.Contains("a.tskIsAsynchTask = @tskIsAsynchTask", ex.Message);
        }

        // Error path: when the applications cannot be read, the deployment check fails instead of
        // answering that no package was applied.
        [Fact]
        public void Deployment_AppliedPackageCheck_FailsWhenDatabaseIsUnreachable()
        {
            var context = new Prirenor.DataServices.CustomDataContext();
            var ex = Assert.Throws<DatabaseOperationException>(() => context.Deployment.ExistsAnyAppliedPackage());
            Assert.Contains("FROM VWBA_APPLICATION a", ex.Message);
        }
    }
}
