/*
 * Builds the web application's module list with LorbeRiaApplicationBuilder and composes it, or
 * single modules, into one SimpleInjectorImplementation per test. The tests check the list's size
 * and uniqueness, that contracts of the engine and the web service facades resolve, that the
 * composed licensing runtime grants nothing, how the blob storage factory passes its settings on,
 * and that DummyModule binds only in some application contexts. The constructor loads one settings
 * table into both settings factories before any module is built; Dispose resets the application
 * context that the DummyModule test changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prirenor.BlobStorage;
using Prirenor.DependencyInjector;
using Prirenor.Injection.Registration;
using Prirenor.Interfaces.Licensing;
using Prirenor.Interfaces.Licensing.Model;
using Prirenor.Settings;
using PrireNor.Interop.ServiceInvokator;
using PrireNor.Web.Modules;
using Xunit;

namespace PrireNor.Web.Modules.Tests
{
    /// <summary>
    /// The web application's module list, composed into 059's container the way
    /// ApplicationFactory.BuildApplication does (every module configures one injector).
    /// </summary>
    [Collection("Settings")]
    public class ModuleCompositionTests : IDisposable
    {
        /// <summary>
        /// The same connection string goes into the settings and into the configuration given to
        /// the builder.
        /// </summary>
        private const string Dsn = "Data Source=(local);Initial Catalog=Modules;Integrated Security=SSPI";

        public ModuleCompositionTests()
        {
            var table = new Hashtable { { "WorkingPath", Path.Combine(Path.GetTempPath(), "PrireNor.Web.Modules.Tests") }, { "IsLocally", "true" },
                { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", Dsn } };
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(table);
            // The default database configuration the builder passes to 001's module is read from Vision's settings.
            Vision.Settings.CSettingsFactory.DefaultSettingsType = Vision.Settings.EAppSettingsSource.AppConfigFile;
            Vision.Settings.CSettingsFactory.Initialize(table);
            // Runs after both settings factories hold this table, so whatever it rebuilds sees
            // these values.
            Vision.DA.CConfiguration.Reset();
        }

        public void Dispose()
        {
            // The DummyModule test sets this global; putting it back keeps later tests in the
            // collection independent of it.
            CAppSettings.PrireNorApplicationContext = ePrireNorApplication.Unknown;
        }

        /// <summary>
        /// Every call builds a new builder and a new list of module instances.
        /// </summary>
        private static List<IModule> Modules() => new LorbeRiaApplicationBuilder(new Prirenor.DA.CConfiguration("MSSqlClient", Dsn)).GetApplicationModules();

        /// <summary>
        /// All modules configure the same injector, in list order; a Configure that throws fails
        /// the calling test.
        /// </summary>
        private static SimpleInjectorImplementation Compose(IEnumerable<IModule> modules)
        {
            var injector = new SimpleInjectorImplementation();
            foreach (var module in modules)
            {
                module.Configure(injector);
            }

            return injector;
        }

        [Fact]
        public void GetApplicationModules_lists_each_module_once_new_on_every_call()
        {
            var modules = Modules();

            // 61 modules, each of a distinct type.
            Assert.Equal(61, modules.Count);
            Assert.Equal(modules.Count, modules.Select(m => m.GetType()).Distinct().Count());
            Assert.Contains(modules, m => m is Prirenor.Licensing.LicensingModule);
            Assert.Contains(modules, m => m is BlobStorageModule);
            Assert.Contains(modules, m => m is IntegrationServiceInvokatorModule);
            // A second call shares no instance with the first.
            Assert.DoesNotContain(Modules(), m => modules.Contains(m));
        }

        [Fact]
        public void Every_module_registers_into_one_container()
        {
            using (var injector = Compose(Modules()))
            {
                // Resolving after all modules have configured shows the composition completed and
                // this factory is bound.
                Assert.NotNull(injector.Resolve<IBlobStorageServiceFactory>());
            }
        }

        [Fact]
        public void Licence_runtime_of_the_composition_grants_nothing()
        {
            using (var injector = Compose(Modules()))
            {
                var runtime = injector.Resolve<ILicensingRuntime>();

                // No licence is returned, and the out value names UnauthorizedAccess.
                Assert.Null(runtime.GetLicense(out var licenseError));
                Assert.Equal(LicenseError.UnauthorizedAccess, licenseError);
                Assert.False(runtime.LicenseIsValid(out licenseError));
                Assert.NotNull(licenseError);
                Assert.False(runtime.CanAddNewUser());
                // The user limit counts as exceeded and a group of users gets zero licences, not
                // unlimited ones.
                Assert.True(runtime.HasLicensedUsersExcedeed());
                var group = runtime.CanAddGroupOfUsers();
                Assert.False(group.IsUnlimited);
                Assert.Equal(0, group.NumLicenses);
            }
        }

        [Fact]
        public void Blob_storage_factory_builds_the_azure_store_with_the_callers_settings()
        {
            // Only the blob storage module is composed here.
            using (var injector = Compose(new IModule[] { new BlobStorageModule() }))
            {
                var retry = new RetryPolicyConfiguration { RetryPolicyType = RetryPolicyType.NoRetry };
                // Each lambda answers one setting the factory asks for: empty connection string,
                // container files, no thread count, 4096-byte blocks and the retry policy above.
                var store = injector.Resolve<IBlobStorageServiceFactory>().GetInstance(
                    BlobStorageTypes.AzureFileStorage,
                    (ConnectionString) => string.Empty,
                    (ContainerName) => "files",
                    (ParallelThreads) => (int?)null,
                    (BlockSizeInBytes) => (int?)4096,
                    (RetryPolicyConfiguration) => retry);

                var azure = Assert.IsType<AzureBlobStorageService>(store);
                Assert.Equal("files", azure.ContainerName);
                Assert.Null(azure.ParallelThreads);
                Assert.Equal(4096, azure.BlockSizeInBytes);
                // The retry policy object is kept by reference, not replaced by another instance.
                Assert.Same(retry, azure.RetryPolicyConfiguration);
                // No connection string: the store is reported unavailable without reaching any server.
                Assert.False(store.IsBlobStorageAvailable());
            }
        }

        [Fact]
        public void Integration_service_invokator_is_bound_once_by_the_composition()
        {
            // The invokator takes the proxy generator (039's ProxyGeneratorModule) and the proxy settings.
            using (var injector = Compose(Modules()))
            {
                Assert.IsType<IntegrationServiceInvokator>(injector.Resolve<IIntegrationServiceInvokator>());
            }
        }

        /// <summary>
        /// The case, process, entity, action, multilanguage, Excel-update, report and data-mart
        /// facades and the SOA authorization are built by the composition, their contracts
        /// (case and case-state managers, case resources, processes, entity and action managers, the
        /// workflow engine query, SOA service definitions, the query facade, the action executors and
        /// entity templates) now implemented.
        /// </summary>
        [Theory]
        [InlineData("Rest.CaseHandler.Facade.ICaseHandlerFacade")]
        [InlineData("Rest.ProcessesHandler.Facade.IProcessesHandlerFacade")]
        [InlineData("Rest.ProcessesHandler.Facade.IProcessesDataHandlerFacade")]
        [InlineData("Rest.EntityHandler.Facade.IEntityHandlerFacade")]
        [InlineData("Rest.ActionHandler.Facade.IActionHandlerFacade")]
        [InlineData("Rest.MultilanguageHandler.Facade.IMultilanguageHandlerFacade")]
        [InlineData("Rest.EntityUpdateExcel.Facade.IEntityUpdateHandlerFacade")]
        [InlineData("Rest.ReportsHandler.IReportsHandlerFacade")]
        [InlineData("Rest.DataMartHandler.IDataMartHandlerFacade")]
        [InlineData("Util.SOAAuthorization.ISoaAuthorizationManager")]
        public void The_web_services_facades_are_built_by_the_composition(string facade)
        {
            // The Aspose licence resource is not in the tree: the first licensing run fails and is not retried.
            try { Prirenor.UtilCommon.Licenses.LicenseManager.Instance.LicenseDocumentGeneratorComponent(); } catch (AggregateException) { }
            // throwOnError is true, so a misspelt facade name fails here instead of yielding a
            // null type.
            var type = typeof(PrireNor.Web.Services.Util.SOAAuthorization.ISoaAuthorizationManager).Assembly.GetType("PrireNor.Web.Services." + facade, true);
            using (var injector = Compose(Modules()))
            {
                Assert.NotNull(injector.Resolve(type));
            }
        }

        // The contracts the engine's messaging, push and interface calls take are found by the
        // composition (they used to have no implementation).
        [Theory]
        [InlineData(typeof(PrireNor.WFES.Messaging.ISystemMessagesService))]
        [InlineData(typeof(PrireNor.Web.Interfaces.Interop.PushNotifications.IMessageFactory))]
        [InlineData(typeof(PrireNor.Web.Interfaces.Interop.IInteropSoapTraceFacade))]
        [InlineData(typeof(PrireNor.Web.Interfaces.Interop.Interfaces.IInterfaceErrorLogger))]
        [InlineData(typeof(PrireNor.Interop.EmailServices.IEmailProtocolFactory))]
        [InlineData(typeof(PrireNor.Interop.Utils.Helper.IHttpClientHelper))]
        [InlineData(typeof(Prirenor.Interfaces.Util.IFileUtil))]
        [InlineData(typeof(Prirenor.RulesAnalysis.Loaders.IObjNameLoader))]
        public void Engine_contracts_are_bound_by_the_composition(Type contract)
        {
            using (var injector = Compose(Modules()))
            {
                // Besides resolving, the object must implement the requested contract.
                Assert.IsAssignableFrom(contract, injector.Resolve(contract));
            }
        }

        [Theory]
        [InlineData(ePrireNorApplication.BPMONLINE, true)]
        [InlineData(ePrireNorApplication.DCMS, true)]
        [InlineData(ePrireNorApplication.Webservice, false)]
        public void DummyModule_binds_its_placeholders_only_in_the_bpm_online_and_dcms_contexts(ePrireNorApplication context, bool bound)
        {
            // Set before composing, since DummyModule consults the application context while
            // configuring.
            CAppSettings.PrireNorApplicationContext = context;
            using (var injector = Compose(new IModule[] { new DummyModule() }))
            {
                if (bound)
                {
                    var manager = injector.Resolve<Prirenor.MD.Persistence.IWorkSpaceManager>();
                    // The bound placeholder resolves but throws NotImplementedException when used.
                    Assert.Throws<NotImplementedException>(() => manager.AcceptChanges(null, null));
                }
                else
                {
                    // Outside BPMONLINE and DCMS nothing is bound, so resolving fails; any
                    // exception type is accepted.
                    Assert.ThrowsAny<Exception>(() => injector.Resolve<Prirenor.MD.Persistence.IWorkSpaceManager>());
                }
            }
        }
    }
}
