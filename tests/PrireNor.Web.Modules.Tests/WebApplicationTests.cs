/*
 * Builds the full web application in the constructor on a fixed settings table, then each test
 * resolves services from the service locator's container and checks what they return or how they
 * fail without a database. xUnit makes a new instance per test, so every test builds its own
 * application and disposes it in Dispose. The partial class shares this setup and the Service
 * helper with its other test methods.
 */
using System;
using System.Collections;
using System.IO;
using Prirenor.DependencyInjector;
using Prirenor.Injection;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;
using Prirenor.WarmUp.Loaders;
using Prirenor.WarmUp.Loaders.Factory;
using PrireNor.Authentication.Service;
using PrireNor.Configuration.Web.Cookies;
using PrireNor.Configuration.Web.Headers;
using PrireNor.Configuration.Web.Uri;
using PrireNor.Defs.Validations.Integrity;
using PrireNor.Defs.Validations.Url;
using PrireNor.UI;
using PrireNor.Util.MaintenanceWindow;
using PrireNor.Web.Modules;
using Xunit;

namespace PrireNor.Web.Modules.Tests
{
    /// <summary>
    /// The work portal's application as web/Global.asax builds it at the start: 059's application
    /// factory over 025's module list, on the database of the settings (no server runs here). The
    /// services the start and each request then ask the service locator for come from its container.
    /// </summary>
    [Collection("Settings")]
    public partial class WebApplicationTests : IDisposable
    {
        /// <summary>
        /// The two-second connect timeout bounds how long any test that reaches the database waits
        /// before its expected failure.
        /// </summary>
        private const string Dsn = "Data Source=127.0.0.1,1;Initial Catalog=Portal;User ID=portal;Password=portal;Connect Timeout=2";
        private readonly LorbeRiaApplication _application;

        public WebApplicationTests()
        {
            var table = new Hashtable { { "WorkingPath", Path.Combine(Path.GetTempPath(), "PrireNor.Web.Modules.Tests") }, { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", Dsn } };
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(table);
            // The Vision settings factory keeps its own static state, so it gets the same table;
            // code reading either factory then sees the same provider and connection string.
            Vision.Settings.CSettingsFactory.DefaultSettingsType = Vision.Settings.EAppSettingsSource.AppConfigFile;
            Vision.Settings.CSettingsFactory.Initialize(table);
            Vision.DA.CConfiguration.Reset();
            _application = ApplicationFactory.Instance.BuildApplication(new LorbeRiaApplicationBuilder(new Prirenor.DA.CConfiguration()));
        }

        public void Dispose()
        {
            // Disposing the application here lets the next test's constructor build a fresh one on
            // the same static settings.
            ApplicationFactory.Instance.DisposeApplication(_application);
        }

        /// <summary>
        /// A resolution failure propagates to the caller, which the maintenance window test relies
        /// on.
        /// </summary>
        private static T Service<T>() => (T)ServiceLocatorInstance.Instance.Injector.Resolve(typeof(T));

        [Fact]
        public void The_start_builds_the_application_and_its_database_check()
        {
            Assert.NotNull(_application.PolicyManager);
            Assert.NotNull(_application.AuthorizationManager);

            // The start's next step reads the build version from the database, which is not there.
            var error = Assert.ThrowsAny<Exception>(() => Service<IIntegrityServiceValidator>().ValidateDBBuildVersion());
            // The exception is matched by type name, so the test needs no reference to the
            // assembly that defines it.
            Assert.Equal("CDatabaseVersionException", error.GetType().Name);
        }

        [Fact]
        public void A_request_runs_on_the_services_of_the_application()
        {
            Assert.NotNull(Service<IUriService>());
            Assert.NotNull(Service<IHeaderManagerService>());
            Assert.NotNull(Service<ICookieManagerService>());
            Assert.NotNull(Service<IAuthenticationService>());
            var urls = Service<IUrlServiceValidatior>();

            // Legacy web services are gated unless the settings allow them; pages pass.
            Assert.False(urls.IsAllowedLegacyService("/WebServices/WorkflowEngineSOA.asmx"));
            // A path outside the legacy service set is allowed even though legacy services are
            // off.
            Assert.True(urls.IsAllowedLegacyService("/index.html"));
        }

        [Fact]
        public void The_warm_up_gets_each_of_its_loaders_from_the_application()
        {
            var loaders = Service<ILoadersFactory>();

            // A loader that the container cannot build, or that comes back null, fails this test.
            foreach (var name in LoaderType.AllActiveLoaders())
            {
                Assert.NotNull(loaders.GetInstance(name));
            }
        }

        [Fact]
        public void The_maintenance_window_manager_reads_the_environment_from_the_database()
        {
            var error = Assert.ThrowsAny<Exception>(() => Service<IMaintenanceWindowManager>());

            // The database error is wrapped by resolution exceptions, so the loop walks to the
            // innermost one before checking its type.
            while (error.InnerException != null)
            {
                error = error.InnerException;
            }
            Assert.IsType<System.Data.SqlClient.SqlException>(error);
        }
    }
}
