/*
 * Prepares the scheduler process for work by running a fixed sequence of startup steps, turning
 * any failure into a CSchedulerException. Run first registers an assembly resolve redirect for
 * sapnco and loads two native libraries. It then builds the injected application, sets the
 * scheduler context, enables the catalog and runs the shared steps: database version check,
 * settings load, temporary-file flag check, class and rule generation, workflow engine start, WSDL
 * path caching, entity metadata load, recovery of lost asynchronous workitems and creation of
 * RestartSch.bat. RunWOInjector runs only the shared steps. The last two steps log their own
 * errors and never abort startup.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.WFES.DA;
using PrireNor.Util.Catalog;
using PrireNor.WFES;
using Prirenor.DA;
using Prirenor.Settings;
using Prirenor.Trace;
using PrireNor.Cache;
using Prirenor.DependencyInjector;
using Prirenor.Injection;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.AsynchExecution
{
    public class CSchedulerStarterHelper
    {
        /// <summary>
        /// Event source for the direct EventLog write in Run's inner catch, which is used when
        /// building the application fails.
        /// </summary>
        public const string GenericSchedulerEventSource = "PrireNorSchedulers";
        /// <summary>
        /// Evaluated once when the type is initialised. It is true when the
        /// DisableAsynchCaseClosing setting reads 0, with 0 passed as the default.
        /// FixLostAsynchWorkitems reads it to decide whether to fix every unclosed workitem.
        /// </summary>
        static bool IS_MASTER_SCH = CSettingsFactory.Settings.GetValue<int>("DisableAsynchCaseClosing", 0) == 0;

        public PrirenorSchedulerApplication Run()
        {
            PrirenorSchedulerApplication wfeSchedulerFacade = null;

            try
            {
                //Build application
                try
                {
                    // Both loaders run before BuildApplication, so the sapnco resolve handler and
                    // the native libraries are already in place while the application is built.
                    LoadSapAssemblies();
                    LoadVjsNativComDll();

                    wfeSchedulerFacade = ApplicationFactory.Instance
                        .BuildApplication(new PrirenorSchedulerApplicationBuilder(new CConfiguration()), false);
                }
                catch (Exception ex)
                {
                    // Writes straight to the event log with the fixed source and ignores any
                    // failure of that write. It then rethrows, so the outer catch logs again and
                    // wraps the error.
                    try
                    {
                        EventLog.WriteEntry(GenericSchedulerEventSource,
                            "Fatal! DependencyInjection failed during load time. " + ex.Message + "\n" + ex.StackTrace);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    throw;
                }

                //Process Application
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteInformationInEventLog(UtilServer.GetSchedulerServiceName(), "Prirenor Scheduler starting procedures initiated.");
                // Throws when the database version is unsupported, which stops every later step.
                VerifyDBBuild();
                CAppSettings.PrireNorApplicationContext = ePrireNorApplication.Scheduler;
                TraceManager.ChangeApplicationContext(ePrireNorApplication.Scheduler, true);

                // Wait blocks until the catalog task ends. A fault in that task surfaces as an
                // AggregateException, which the outer catch wraps like any other startup error.
                CatalogHelper.EnableCatalog3Async().Wait();
                LoadSettings();
                VerifyDeleteTemoraryFilesFlag();
                GenerateClasses();
                initializeWFE();
                loadRuleAssembly();
                LoadWSDLExecutable();
                loadAllEntitiesMetadata();
                FixLostAsynchWorkitems();

                // The facade is returned only after every step has run.
                BuildRestartSchedulerExecutableFile();

                return wfeSchedulerFacade;
            }
            catch (Exception ex)
            {
                // Every startup failure reaches the caller as a CSchedulerException with
                // ERROR_AT_SCHEDULER_STARTUP, and the original exception is kept as the inner
                // exception.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("Prirenor Scheduler StartUp", UtilServer.ExtractException(ex));
                throw new CSchedulerException(BaseApplicationException.ENumberError.ERROR_AT_SCHEDULER_STARTUP, "Prirenor Scheduler startup error", ex);
            }
        }

        /// <summary>
        /// Runs the same steps as Run without building an application, setting the context or
        /// enabling the catalog. Its catch resolves the event log service through ServiceLocator,
        /// just as Run's outer catch does.
        /// </summary>
        public void RunWOInjector()
        {
            try
            {

                VerifyDBBuild();
                LoadSettings();                
                VerifyDeleteTemoraryFilesFlag();
                GenerateClasses();
                initializeWFE();
                loadRuleAssembly();
                LoadWSDLExecutable();
                loadAllEntitiesMetadata();
                FixLostAsynchWorkitems();

                BuildRestartSchedulerExecutableFile();
            }
            catch (Exception ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("Prirenor Scheduler StartUp", UtilServer.ExtractException(ex));
                throw new CSchedulerException(BaseApplicationException.ENumberError.ERROR_AT_SCHEDULER_STARTUP, "Prirenor Scheduler startup error", ex);
            }
        }


        /// <summary>
        /// LoadLibrary returns a zero handle on failure, and SetLastError keeps the cause available
        /// through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        static extern IntPtr LoadLibrary(string lpFileName);

        private void LoadSettings()
        {
            IBLConfiguration conf = null;
            try
            {
                conf = new CBLConfiguration();
                // Settings are cleared before loading, so the scheduler's settings replace
                // whatever was loaded earlier.
                CSettingsFactory.Clean();
                conf.LoadSettingsForScheduler(UtilServer.GetSchedulerServiceName());
            }
            finally
            {
                // conf is disposed in the finally block even when loading throws.
                conf?.Dispose(); conf = null;
            }
        }

        private void GenerateClasses()
        {
            PrireNor.BL.CBLClassGenerator.GetAssembly();
        }

        /// <summary>
        /// Initialize the WorkFlow Engine
        /// </summary>
        private void initializeWFE()
        {
            IBLWFES workflowFacade = new CBLWFES();
            workflowFacade.startWFE();
        }

        /// <summary>
        /// It creates the Rule assembly with the comparison rule classes
        /// </summary>
        private void loadRuleAssembly()
        {
            IBLRule workflowFacade = new CBLRule();
            workflowFacade.createRuleAssembly();
        }

        /// <summary>
        /// It creates the WSDLgenerator executable.
        /// </summary>
        private void LoadWSDLExecutable()
        {
            //Get the assemble path and store it in the global cache
            string executablePath = ServiceLocator.GlobalLazyComponentForLegacyCode<IWsdlUtil>.Service.GetOrCreateWsdlExecutablePath();
            // Stores the executable path in the global cache under the keys INTWSDLPAT and ALL,
            // where other code can look it up.
            CCacheManager.GlobalCache.Add("INTWSDLPAT", "ALL", executablePath);
        }

        /// <summary>
        /// Load all entities metadata
        /// </summary>
        private void loadAllEntitiesMetadata()
        {
            IBLEntity blEntity = new CBLEntity();
            blEntity.loadAllEntitiesMetadata();
        }

        /// <summary>
        /// Verifies the flag for deleting temporary files
        /// </summary>
        private void VerifyDeleteTemoraryFilesFlag()
        {
            IBLWFES workflowFacade = new CBLWFES();
            workflowFacade.VerifyDeleteTemoraryFilesFlag();
        }

        /// <summary>
        /// Update the states of the lost asynch workitems by some Id (ServiceName or Scheduler ID)
        /// </summary>
        private void FixLostAsynchWorkitems()
        {
            try
            {
                int ClusterId = CAsynchExecutionDA.ClusterId;

                // With a non-empty cluster id, only that id's workitems are fixed. With none, a
                // scheduler whose IS_MASTER_SCH is true fixes all unclosed workitems, and any
                // other scheduler does nothing.
                if (!UtilCommons.IsEmpty(ClusterId))
                {
                    CWorkflowManager.WfManager.FixLostAsynchExecutionsBy(ClusterId);
                }
                else if (IS_MASTER_SCH)
                {
                    //If the scheduler is the master will try to fix all unclosed Asyncworkitems started by restart (No Id)
                    CWorkflowManager.WfManager.FixLostAsynchExecutions();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so startup goes on.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), "ERROR - Try to Fix Lost AsynchWorkitems By Scheduler (RestartSch.bat): " + UtilServer.ExtractException(ex));
            }
        }

        /// <summary>
        /// Builds the restart scheduler executable file
        /// </summary>
        private void BuildRestartSchedulerExecutableFile()
        {
            string scriptFile = CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Scheduler);
            string projectPath = CPathManager.CombinePath(scriptFile, string.Empty);
            string path = Path.Combine(projectPath, "RestartSch.bat");
            // The file is created only when it is absent, so an existing file is never rewritten.
            if (!File.Exists(path))
            {
                try
                {
                    if (!File.Exists(path))
                    {
                        using (FileStream fileStream = File.Create(path))
                        {
                            // GetBytes emits no preamble, so the file holds just the two commands,
                            // with %1 being the batch file's first argument.
                            byte[] scriptText = new UTF8Encoding(true).GetBytes("net stop %1\n");

                            // Add some information to the file.
                            fileStream.Write(scriptText, 0, scriptText.Length);

                            scriptText = new UTF8Encoding(true).GetBytes("net start %1");
                            fileStream.Write(scriptText, 0, scriptText.Length);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged, and startup continues without the file.
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), "ERROR - Scheduler Restart File (RestartSch.bat): " + UtilServer.ExtractException(ex));
                }
            }
        }

        /// <summary>
        /// This method loads the ActiveX and COM-Library .DLL’s that vjc do not load automatically
        /// </summary>
        public static void LoadVjsNativComDll()
        {
            // For a 64-bit process the folder is Framework64, otherwise Framework. The path goes
            // up one level from the system folder, so C:\Windows\System32 gives
            // C:\Windows\Microsoft.NET\Framework64\v2.0.50727.
            string platform = Environment.Is64BitProcess ? "64" : string.Empty;
            string frameWorkFolder = string.Format("Framework{0}", platform);
            string fullPath = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"..\Microsoft.NET", frameWorkFolder, "v2.0.50727"));

            // The returned handles are not checked, so a missing library does not raise an
            // exception here.
            LoadLibrary(Path.Combine(fullPath, "vjsnativ.dll"));
            LoadLibrary(Path.Combine(fullPath, "vjslib.dll"));
        }

        private static void RedirectAssembly(string shortName, Version targetVersion, string publicKeyToken)
        {
            ResolveEventHandler handler = null;

            // The handler is assigned after it is declared so the lambda can refer to itself when
            // it unsubscribes.
            handler = (sender, args) =>
            {
                AssemblyName requestedAssembly = new AssemblyName(args.Name);
                // Requests for any other assembly return null and are left to other resolvers.
                if (requestedAssembly.Name != shortName)
                    return null;

                requestedAssembly.Version = targetVersion;
                // Parsing a dummy name that carries PublicKeyToken turns the hex token string into
                // the byte array SetPublicKeyToken needs.
                requestedAssembly.SetPublicKeyToken(new AssemblyName("x, PublicKeyToken=" + publicKeyToken).GetPublicKeyToken());
                requestedAssembly.CultureInfo = CultureInfo.InvariantCulture;

                Assembly loadedAssembly;

                // If the request already names the rewritten identity, redirecting cannot help, so
                // FileNotFoundException is thrown.
                if (args.Name != requestedAssembly.FullName)
                {
                    try
                    {
                        loadedAssembly = Assembly.Load(requestedAssembly);
                    }
                    catch (Exception)
                    {
                        // The fallback loads StubSAPConnector.dll from a Stubs folder beside this
                        // assembly. When that file is missing, null is returned and the handler
                        // stays subscribed.
                        string stubPath = Path.Combine(Path.GetDirectoryName(typeof(CSchedulerStarterHelper).Assembly.Location) + "\\Stubs", "StubSAPConnector.dll");
                        if (!File.Exists(stubPath))
                            return null;

                        loadedAssembly = Assembly.LoadFrom(stubPath);
                    }
                }
                else
                    throw new FileNotFoundException();

                // Remember: anonymous methods can be recursive if assigned to a variable.
                AppDomain.CurrentDomain.AssemblyResolve -= handler;

                // Unsubscribing happens only on this successful path, so the redirect takes effect
                // for at most one successful load.
                return loadedAssembly;
            };

            // Registers the handler with the current AppDomain; nothing happens until a resolve
            // request arrives.
            AppDomain.CurrentDomain.AssemblyResolve += handler;
        }

        public static void LoadSapAssemblies()
        {
            // A missing SAPDllVersion setting yields an empty array, which falls through to the
            // default.
            string[] sapDllSettings = CSettingsFactory.Settings["SAPDllVersion"] == null ? new string[] { } : CSettingsFactory.Settings["SAPDllVersion"].Split('|');

            if (sapDllSettings.Length == 2)
            {
                // new Version throws on a malformed string. Inside Run that exception is caught,
                // logged and rethrown.
                Version version = new Version(sapDllSettings[0]);
                RedirectAssembly("sapnco", version, sapDllSettings[1]);
            }
            else
            {
                Version version = new Version("3.0.0.42");

                // Redirect to v3.0.0.42
                RedirectAssembly("sapnco", version, "50436dca5c7f7d23");
            }
        }

        /// <summary>
        /// Verifies if the loaded database is supported by the current build.
        /// </summary>
        private void VerifyDBBuild()
        {
            // detailedMessage is passed as the exception's message when the version is rejected.
            if (!CDatabaseVersions.IsDbVersionSupported(out string detailedMessage))
            {
                throw new CDatabaseVersionException(BaseApplicationException.ENumberError.NO_SUPPORTED_DB_VERSION, detailedMessage);
            }
        }
    }
}
