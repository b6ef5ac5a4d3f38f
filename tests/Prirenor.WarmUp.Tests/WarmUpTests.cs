/*
 * Runs the start-up warm-up end to end. Each test builds the real container from the warm-up
 * module and a module of recording fakes, takes the main loader from its factory and runs it with
 * a throwaway HTTP server object. The constructor first resets the shared fake database, fills the
 * static settings and scripts the fakes; Factory then gives the service locator back to the fake
 * database. Results are read from the fakes' call logs, the recorded statements, the global cache
 * and the working folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using PrireNor.Cache;
using Prirenor.DependencyInjector;
using Prirenor.Injection.Applications;
using PrireNor.Configuration;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Interop.InterfaceConnectors;
using Prirenor.Injection.Registration;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.WarmUp.Loaders;
using Prirenor.WarmUp.Loaders.Factory;
using Xunit;

namespace Prirenor.WarmUp.Tests
{
    /// <summary>What the web host gets from the container: the loader factory.</summary>
    public class WarmUpHost : IApplication
    {
        public WarmUpHost(ILoadersFactory factory) { Factory = factory; }
        public ILoadersFactory Factory { get; }
    }

    /// <summary>The warm-up through 069's module and loader factory, with the services the loaders take answered by fakes
    /// and the database behind the SQL Server provider answered by FakeDatabase.</summary>
    [Collection("WarmUp")]
    public class WarmUpTests : IApplicationBuilder<WarmUpHost>
    {
        /// <summary>
        /// A fixed folder under the system temp path, shared by every test. It is the WorkingPath
        /// setting and also the folder the scripted wsdl path points into.
        /// </summary>
        private static readonly string WorkingPath = Path.Combine(Path.GetTempPath(), "Prirenor.WarmUp.Tests");

        private readonly FakeDatabase _db = FakeDatabase.Instance;
        private readonly Fake<IConfigurationManager> _configuration = new Fake<IConfigurationManager>();
        private readonly Fake<ICleanConnectorWebApp> _connector = new Fake<ICleanConnectorWebApp>();
        private readonly Fake<IResourceCatalog> _resources = new Fake<IResourceCatalog>();
        private readonly Fake<IWsdlUtil> _wsdl = new Fake<IWsdlUtil>();
        private readonly Fake<IEventLogService> _eventLog = new Fake<IEventLogService>();
        private readonly Dictionary<string, string> _settings;

        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test and each one
        /// starts from an empty statement log and freshly scripted fakes.
        /// </summary>
        public WarmUpTests()
        {
            _db.Reset();
            Directory.CreateDirectory(WorkingPath);
            _settings = new Dictionary<string, string>
            {
                { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", "Data Source=dbhost;Initial Catalog=BPM" },
                { "WorkingPath", WorkingPath }, { "IsLocally", "true" },
            };
            // Settings are static, so this replaces what FakeDatabase.Reset installed. It keeps
            // the provider and connection entries and adds WorkingPath and IsLocally.
            CSettingsFactory.Initialize(new Hashtable(_settings));
            // Read once here, as the web start has read them before the warm-up: the loaders run side by side.
            Assert.Equal("MSSqlClient", CSettingsFactory.Settings["PROVIDERTYPE"]);
            // The environment read hands back this same dictionary as its custom values, so a
            // loader that copies them into the settings leaves WorkingPath unchanged.
            _configuration.On("GetEnvironmentParams", args => new Prirenor.Metadata.Configuration.Environment.Environment { Customs = _settings });
            _wsdl.On("GetOrCreateWsdlExecutablePath", args => Path.Combine(WorkingPath, "wsdl.exe"));
            // Engine code that resolves these services through the service locator gets the
            // recording fakes instead of do-nothing proxies.
            _db.Services[typeof(IConfigurationManager)] = _configuration.Object;
            _db.Services[typeof(IEventLogService)] = _eventLog.Object;
        }

        /// <summary>
        /// The container is built from these two modules: the program's warm-up bindings, then the
        /// fake instances for the services the loaders take.
        /// </summary>
        public List<IModule> GetApplicationModules() => new List<IModule> { new WarmUpModule(), new FakesModule(this) };

        private sealed class FakesModule : IModule
        {
            private readonly WarmUpTests _t;
            public FakesModule(WarmUpTests t) { _t = t; }

            public void Configure(IBinder binder)
            {
                binder.RegisterInstance(_t._configuration.Object);
                binder.RegisterInstance(_t._connector.Object);
                binder.RegisterInstance(_t._resources.Object);
                binder.RegisterInstance(_t._wsdl.Object);
            }
        }

        /// <summary>
        /// Each call creates a new HttpContext whose response writes nowhere, so the loaders get a
        /// real HttpServerUtility without any web host.
        /// </summary>
        private static HttpServerUtility Server =>
            new HttpContext(new HttpRequest("Default.aspx", "http://localhost/Default.aspx", ""), new HttpResponse(TextWriter.Null)).Server;

        /// <summary>The container the program builds; the legacy service lookups then go to the fakes.</summary>
        private ILoadersFactory Factory()
        {
            // Order matters here. Building the application points the service locator at its own
            // container, so Locate must come after it or the engine's lookups would no longer
            // reach the fakes.
            var factory = ApplicationFactory.Instance.BuildApplication(this).Factory;
            _db.Locate();
            return factory;
        }

        private ILoader MainLoader() => Factory().GetInstance(LoaderType.MAIN);

        private void DeleteTemporaryFiles(string value) =>
            _db.Scalar = s => s.Sql.Contains("PrirenorInfo") && (string)s.Parameters["@key"] == "DeleteTemporaryFiles" ? value : null;

        [Fact]
        public void WarmUpLoadsSettingsWfesAndSoaAndPreloadsTheLanguages()
        {
            DeleteTemporaryFiles("False");

            Assert.True(MainLoader().LoadAsync(Server).Wait(TimeSpan.FromSeconds(30)));

            Assert.Contains("GetEnvironmentParams()", _configuration.Calls);
            Assert.Equal(WorkingPath, CSettingsFactory.Settings["WorkingPath"]);
            Assert.Contains("RegisterCleanEvent()", _connector.Calls);
            Assert.Equal(Path.Combine(WorkingPath, "wsdl.exe"), CCacheManager.GlobalCache.GetData("INTWSDLPAT", "ALL"));
            Assert.Contains(_db.Statements, s => s.Sql.Contains("PrirenorInfo"));
            Assert.DoesNotContain(_db.Statements, s => s.Sql.StartsWith("UPDATE"));
            // Language preloading can still be running after the load task has finished, so the
            // test polls the resource fake for up to ten seconds.
            Assert.True(SpinWait.SpinUntil(() => _resources.Calls.Contains("PreloadAllResources()"), TimeSpan.FromSeconds(10)));
        }
    
        [Fact]
        public void ASetDeleteTemporaryFilesFlagEmptiesTheTemporaryFolderAndIsSwitchedOff()
        {
            DeleteTemporaryFiles("True");
            string file = Path.Combine(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Temporary), "upload.tmp");
            File.WriteAllText(file, "x");

            Assert.True(MainLoader().LoadAsync(Server).Wait(TimeSpan.FromSeconds(30)));

            Assert.False(File.Exists(file));
            Assert.Contains(_db.Statements, s => s.Sql.StartsWith("UPDATE") && s.Sql.Contains("DeleteTemporaryFiles"));
        }

        /// <summary>
        /// The flag file is removed only when a REMOVE event carries both the component-library
        /// prefix and key, or both wildcards; a pair with only one of them keeps the file.
        /// </summary>
        [Theory]
        [InlineData("FLAG_FILE", "COMPONENT_LIBRARY_FLAG", true)]
        [InlineData("*", "*", true)]
        [InlineData("FLAG_FILE", "RUL", false)]
        [InlineData("RUL", "COMPONENT_LIBRARY_FLAG", false)]
        public void TheComponentLibraryFlagGoesOnlyWithItsRefreshEvent(string prefix, string key, bool deleted)
        {
            DeleteTemporaryFiles("False");
            Assert.True(MainLoader().LoadAsync(Server).Wait(TimeSpan.FromSeconds(30)));
            string flag = Path.Combine(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.ComponentLibrary), "componentlibrary.flag");
            File.WriteAllText(flag, "");

            // As CRemoteCache raises it when another server of the farm asks for a refresh.
            var refresh = (Action<string, string, string>)typeof(CRemoteCache).GetField("ApplicationRefreshEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // The event is a non-public static field, so the test reads it by reflection and
            // invokes it directly with an action, a prefix and a key.
            refresh("REMOVE", prefix, key);

            Assert.Equal(deleted, !File.Exists(flag));
        }

        [Fact]
        public void AFailingSynchronousLoaderIsLoggedAndTheWarmUpGoesOn()
        {
            DeleteTemporaryFiles("False");
            // Making the environment read throw breaks one loader. The warm-up still has to
            // complete, write an error entry to the event log and let the WSDL path loader fill
            // the cache.
            _configuration.On("GetEnvironmentParams", args => throw new InvalidOperationException("no environment"));

            Assert.True(MainLoader().LoadAsync(Server).Wait(TimeSpan.FromSeconds(30)));

            Assert.Contains(_eventLog.Calls, c => c.StartsWith("WriteEntryServiceInEventLog(PrireNor, ERROR Prirenor Application Load:") && c.EndsWith(", Error)"));
            Assert.Equal(Path.Combine(WorkingPath, "wsdl.exe"), CCacheManager.GlobalCache.GetData("INTWSDLPAT", "ALL"));
        }

        [Fact]
        public void LoadRunsTheLoadersInTurnAndAFailureEndsTheLoad()
        {
            DeleteTemporaryFiles("False");
            // Here the WSDL loader fails instead, and the synchronous Load passes the exception
            // out rather than logging it.
            _wsdl.On("GetOrCreateWsdlExecutablePath", args => throw new IOException("wsdl.exe is locked"));
            var main = MainLoader();

            Assert.ThrowsAny<Exception>(() => main.Load(Server));

            var status = main.Status();
            Assert.False(status.IsLoading);
            // After the failure, IsLoading is cleared and progress stays at 80, where the failing
            // loader stopped it.
            Assert.Equal(80, status.Progress);
        }
    }
}
