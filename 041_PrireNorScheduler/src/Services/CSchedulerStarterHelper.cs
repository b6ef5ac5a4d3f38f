using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using PrireNor.Authentication.Service;
using PrireNor.BL;
using PrireNor.Commons.Logger;
using PrireNor.Commons.Logger.EventLogCore;
using PrireNor.Defs;
using PrireNor.Scheduler.AsynchExecutionJobs;
using PrireNor.Util;
using PrireNor.Util.Catalog;
using Prirenor.DA;
using Prirenor.DependencyInjector;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Injection.Applications;
using Prirenor.Metadata;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Settings;

namespace PrireNor.Scheduler.Services
{
    /// <summary>
    /// This class must be the only single instance for at current use case
    /// </summary>
    public class CSchedulerStarterHelper
    {
        /// <summary>
        /// Indicates whether the app is in startup process
        /// </summary>
        bool bStarting = false;

        /// <summary>
        /// Indicates whether the app has been successfully started or not
        /// </summary>
        bool bStarted = false;

        #region VJS Resolve Dependencies
        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);
        #endregion

        #region Public methods

        /// <summary>
        /// Initial settings
        /// </summary>
        /// <returns>PrirenorSchedulerApplication</returns>
        public PrirenorSchedulerApplication Run()
        {
            PrirenorSchedulerApplication application = null;

            // Any failure below is logged and rethrown as a CSchedulerException, so callers see a
            // single exception type; bStarting is reset in finally whether start-up succeeds or
            // not.
            try
            {
                bStarting = true;

                // Load the SAP assembly
                LoadSapAssemblies();

                // Load vjsnativ.dll explicitly to resolve a possible dependecy from a COM.
                LoadVjsNativComDll();

                // Initialize the injector
                try
                {
                    // The second argument is passed as false; the injector has to exist before the
                    // steps below, which resolve services through ServiceLocator.
                    application = ApplicationFactory.
                        Instance.BuildApplication(new PrirenorSchedulerApplicationBuilder(new CConfiguration()), false);
                }
                catch (Exception injectionException)
                {
                    // Written straight to the event log rather than through IEventLogService,
                    // because that service comes from the injector that just failed to build.
                    EventLogUtilCommons.WriteError("PrireNorSchedulers",
                        string.Format("Fatal! DependencyInjection failed during load time. {0}\n{1}",
                            injectionException.Message, injectionException.StackTrace));
                    // The bare throw keeps the original stack trace; the outer catch then wraps
                    // the exception as a startup error.
                    throw;
                }

                // Activate the license file cache
                CatalogHelper.EnableCatalog3();

                // Load configuration settings
                LoadSettings();

                //Validate Delete Temporary files for all process 
                VerifyDeleteTemoraryFilesFlag();

                // Generate entities, forms, etc (classes metadata)
                GenerateClasses();

                // Start workflow engine
                initializeWFE();

                // Register the rules assembly
                loadRuleAssembly();

                // Load all entities metadata
                loadAllEntitiesMetadata();

                // Validate the database version
                ValidateDBVersion();

                // Everything is fine
                bStarted = true;

                // Reached only after every step has finished without throwing, so bStarted is true
                // only for a fully started scheduler.
                return application;
            }
            catch (Exception ex)
            {
                bStarted = false;

                // Register error log
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("Prirenor Scheduler StartUp",
                    UtilServer.ExtractException(ex));

                throw new CSchedulerException(BaseApplicationException.ENumberError.ePrireNorSchedulerStartingError,
                    "Prirenor Scheduler startup error", ex);
            }
            finally
            {
                bStarting = false;
            }
        }

        /// <summary>
        /// Runs the same sequence as Run, but without the assembly redirect, the native DLL
        /// loading, building the injector or enabling the catalog; the caller must already have an
        /// injector in place.
        /// </summary>
        public void RunWOInjector()
        {
            try
            {
                bStarting = true;

                // Load configuration settings
                LoadSettings();

                //Validate Delete Temporary files for all process 
                VerifyDeleteTemoraryFilesFlag();

                // Generate entities, forms, etc (classes metadata)
                GenerateClasses();

                // Start workflow engine
                initializeWFE();

                // Register the rules assembly
                loadRuleAssembly();

                // Load all entities metadata
                loadAllEntitiesMetadata();

                // Validate the database version
                ValidateDBVersion();

                // Everything is fine
                bStarted = true;

                return;
            }
            catch (Exception ex)
            {
                bStarted = false;

                // Register error log
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("Prirenor Scheduler StartUp",
                    UtilServer.ExtractException(ex));

                throw new CSchedulerException(BaseApplicationException.ENumberError.ePrireNorSchedulerStartingError,
                    "Prirenor Scheduler startup error", ex);
            }
            finally
            {
                bStarting = false;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Loads configuration settings
        /// </summary>
        void LoadSettings()
        {
            // The configuration object is always disposed in finally, even when loading the
            // settings throws.
            IBLConfiguration blConfiguration = null;

            try
            {
                // The settings factory is cleared before loading, so a second start reloads the
                // settings instead of keeping stale values.
                blConfiguration = new CBLConfiguration();

                // Clean the settings factory
                CSettingsFactory.Clean();

                // Gets all configuration properties
                blConfiguration.LoadSettingsForScheduler(UtilServer.GetSchedulerServiceName());
            }
            finally
            {
                if (blConfiguration != null)
                {
                    blConfiguration.Dispose();
                    blConfiguration = null;
                }
            }
        }

        /// <summary>
        /// Create DB access classes
        /// </summary>
        void GenerateClasses()
        {
            CBLClassGenerator.GetAssembly();
        }

        /// <summary>
        /// Starts the workflow engine
        /// </summary>
        void initializeWFE()
        {
            IBLWFES workflowActivation = new CBLWFES();
            workflowActivation.startWFE();
        }

        /// <summary>
        /// Creates the rules assembly
        /// </summary>
        void loadRuleAssembly()
        {
            IBLRule rulesGenerator = new CBLRule();
            rulesGenerator.createRuleAssembly();
        }

        /// <summary>
        /// Loads all entities entity metadata
        /// </summary>
        void loadAllEntitiesMetadata()
        {
            IBLEntity blEntity = new CBLEntity();
            blEntity.loadAllEntitiesMetadata();
        }

        /// <summary>
        /// Verify if the temporary files are to be deleted.
        /// </summary>
        void VerifyDeleteTemoraryFilesFlag()
        {
            IBLWFES blWfes = new CBLWFES();

            blWfes.VerifyDeleteTemoraryFilesFlag();
        }

        /// <summary>
        /// Force vjsnativ.dll loading to resolve a possible dependency from a COM.
        /// </summary>
        public static void LoadVjsNativComDll()
        {
            // A 64-bit process needs the Framework64 folder; a 32-bit process uses the plain
            // Framework folder.
            string platform = Environment.Is64BitProcess ? "64" : string.Empty;
            string frameworkValue = string.Format("Framework{0}", platform);

            // Folder of the .Net Framework 2.0 runtime
            string frameworkVersion =
                Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System),
                    @"..\Microsoft.NET", frameworkValue, @"v2.0.50727"));

            // Force the dll loading
            LoadLibrary(Path.Combine(frameworkVersion, "vjsnativ.dll"));
            // Each LoadLibrary return value is ignored, so a missing DLL does not stop start-up.
            LoadLibrary(Path.Combine(frameworkVersion, "vjslib.dll"));
        }

        /// <summary>
        ///  Overrides the assembly name when needed
        /// </summary>
        /// <param name="shortName"></param>
        /// <param name="targetVersion"></param>
        /// <param name="publicKeyToken"></param>
        static void RedirectAssembly(string shortName, Version targetVersion, string publicKeyToken)
        {
            // Declared before it is assigned so the delegate can refer to itself and unsubscribe
            // once it has loaded the assembly.
            ResolveEventHandler handler = null;

            handler = delegate(object sender, ResolveEventArgs args)
            {
                // Use latest strong name & version when trying to load SDK assemblies
                var requestedAssembly = new AssemblyName(args.Name);

                // Returning null lets other AssemblyResolve handlers, or the normal failure, deal
                // with every assembly except shortName.
                if (requestedAssembly.Name != shortName)
                {
                    // Check if we have a specific assembly to fix
                    return null;
                }

                requestedAssembly.Version = targetVersion;
                // The token is parsed through a placeholder assembly name, because AssemblyName
                // converts a hex token string into bytes.
                requestedAssembly.SetPublicKeyToken(
                    new AssemblyName("x, PublicKeyToken=" + publicKeyToken).GetPublicKeyToken());
                requestedAssembly.CultureInfo = CultureInfo.InvariantCulture;

                Assembly loadedAssembly;

                // If the request already names exactly the target identity, redirecting cannot
                // help; throwing here keeps the handler from loading the same name again.
                if (args.Name != requestedAssembly.FullName)
                {
                    try
                    {
                        // Load the assembly
                        loadedAssembly = Assembly.Load(requestedAssembly);
                    }
                    catch (Exception)
                    {
                        //Try to load Stub
                        string stubPath = Path.Combine(Path.GetDirectoryName(typeof(CSchedulerStarterHelper).Assembly.Location) + @"\Stubs",
                         "StubSAPConnector.dll");

                        // When the redirected load fails and no stub file exists, null is returned
                        // and the handler stays subscribed.
                        if (!File.Exists(stubPath))
                            return null;

                        loadedAssembly = Assembly.LoadFrom(stubPath);
                    }
                }
                else
                {
                    throw new FileNotFoundException();
                }

                // The handler unsubscribes only after a successful load, so later requests for
                // other assemblies no longer pass through it.
                AppDomain.CurrentDomain.AssemblyResolve -= handler;

                return loadedAssembly;
            };

            // Tell the Assembly hook in our override
            AppDomain.CurrentDomain.AssemblyResolve += handler;
        }

        /// <summary>
        /// Redirect to SAP nco assembly
        /// </summary>
        public static void LoadSapAssemblies()
        {
            // The setting must have the form "version|publicKeyToken"; a missing value, or one
            // without exactly two parts, falls back to the built-in defaults. An invalid version
            // string makes new Version throw.
            string[] sapDllVersion = (CSettingsFactory.Settings["SAPDllVersion"] == null) ? 
                                        new string[] { } : 
                                        CSettingsFactory.Settings["SAPDllVersion"].Split('|');
            if (sapDllVersion.Length == 2)
            {
                Version version = new Version(sapDllVersion[0]);
                RedirectAssembly("sapnco", version, sapDllVersion[1]);
            }
            else
            {
                Version version = new Version("3.0.0.42");
                RedirectAssembly("sapnco", version, "50436dca5c7f7d23");
            }
        }

        /// <summary>
        /// Validates the database version. If the version is not supported, throws an exception.
        /// </summary>
        void ValidateDBVersion()
        {
            string strErrorDesc;

            // Start-up fails on an unsupported database, because the exception propagates out of
            // Run, which wraps it as a startup error.
            if (!CDatabaseVersions.IsDbVersionSupported(out strErrorDesc))
            {
                throw new CDatabaseVersionException(BaseApplicationException.ENumberError.eErrorDbVersionNotMatch, strErrorDesc);
            }
        }

        #endregion

    }
}
