/*
 * Keeps one shared manager that hands out Tracer objects by dotted trace name and caches them in
 * an immutable map, which is replaced on every change. A missing tracer is created with the level
 * read from a trace source manager chosen by application context. It is linked to its parent only
 * if that parent is already cached. The output listener is built lazily, for cloud or on-premises,
 * and can be dropped when the context changes. A repeating timer empties the cache so levels are
 * read again, and static helpers sort stored settings into execution, common and configuration
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Prirenor.DA;
using Prirenor.Settings;
using Prirenor.Trace.DA;
using Prirenor.Trace.Formatters;
using Prirenor.UtilCommon.Logger.CloudLog.Models;
using LanguageExt;
using static LanguageExt.Prelude;

namespace Prirenor.Trace
{
    public sealed class TraceManager
    {
        /// <summary>
        /// Guards only the lazy creation of the listener; cache updates and context changes take no
        /// lock.
        /// </summary>
        private static readonly Object CriticalSec = new Object();

        /// <summary>
        /// Volatile, so the unlocked first read in ConfiguredListener sees a listener that another
        /// thread has fully published.
        /// </summary>
        private volatile TraceListener listener;

        private ITraceSourceManager _traceSourceManager;

        /// <summary>
        /// Shared by all instances. The first constructor call reads it from settings while it is
        /// still Unknown, and afterwards only ChangeApplicationContext changes it. It selects the
        /// source manager, the trace folder and the listener's file name.
        /// </summary>
        public static ePrireNorApplication ApplicationContext { get; private set; } = ePrireNorApplication.Unknown;

        // Lower and upper boundaries of the traces in the enum that belong to the Configuration Panel traces.
        private const PrireNorTraces LowerBoundary = PrireNorTraces.EntityManager;
        /// <summary>
        /// Exclusive bound: in GetSpecificSettings, Process and every member after it count as
        /// configuration traces.
        /// </summary>
        private const PrireNorTraces UpperBoundary = PrireNorTraces.Process;
        /// <summary>
        /// Filled with the context name and the local yyyyMMdd date when the listener is built, for
        /// example BATrace_Web_&lt;yyyyMMdd&gt;.log.
        /// </summary>
        private const String TraceNameTemplate = "BATrace_{0}_{1}.log";
        /// <summary>
        /// Just the context name; BuildCloudTraceListener lower-cases it, so Web becomes web.
        /// </summary>
        private const string CloudFilePath = "{0}";

        static TraceManager()
        {
            // Instance is created before RegisteredTraces is filled. The constructor does not read
            // RegisteredTraces, and GetTraceInternal, which does, can run only after this static
            // constructor finishes.
            Instance = new TraceManager();
            RegisteredTraces = GetRegisteredTraces();
        }

        internal static List<String> RegisteredTraces { get; }

        /// <summary>
        /// Default implementation
        /// </summary>
        private TraceManager()
        {
            Formatter = Settings.KeysBranchByAbstraction.BranchByAbstraction.IsCloud() ? (IFormatter)new CloudTextFormatter() : new TextFormatter();
            Traces = HashMap<String, Tracer>();
            // Only the first construction reads the context from settings; stand-alone managers
            // built later keep the current context.
            if (ApplicationContext == ePrireNorApplication.Unknown)
            {
                ApplicationContext = CAppSettings.PrireNorApplicationContext;
            }

            // Must come after the context assignment above, because the manager type is picked
            // from ApplicationContext.
            _traceSourceManager = GetTraceSourceManager();

            // Fires every 300000 ms (five minutes) and repeats because AutoReset is true. The
            // handler is static and acts on the shared Instance, so every TraceManager built,
            // stand-alone ones included, adds another timer that clears the shared cache.
            var traceTimer = new System.Timers.Timer(300000) { AutoReset = true };
            traceTimer.Elapsed += TraceTimer_OnTimedEvent;
            traceTimer.Enabled = true;
        }

        private static TraceManager Instance { get; }

        /// <summary>
        /// Immutable map: AddOrUpdate, Remove and Clear return a new map, and assigning it back
        /// publishes the change.
        /// </summary>
        private HashMap<String, Tracer> Traces { get; set; }

        public TraceListener ConfiguredListener
        {
            get
            {
                // Double-checked locking: the unlocked read serves the common case, and the second
                // check inside the lock keeps two threads from building two listeners.
                if (listener != null)
                {
                    return listener;
                }

                lock (CriticalSec)
                {
                    if (listener != null)
                    {
                        return listener;
                    }

                    listener = Settings.KeysBranchByAbstraction.BranchByAbstraction.IsCloud() ? BuildCloudTraceListener() : BuildOnPremisesTraceListener();
                }

                return listener;
            }
            set
            {
                // Bypasses the lock; assigning null makes the next read build a new listener for
                // the current context.
                listener = value;
            }
        }

        internal IFormatter Formatter { get; }

        /// <summary>
        /// Change the Application Context.
        /// </summary>
        public static void ChangeApplicationContext(ePrireNorApplication prireNorApplicationContext, bool dropListeners)
        {
            ApplicationContext = prireNorApplicationContext;
            // The context is set first, so the new source manager and any listener rebuilt later
            // use it.
            Instance._traceSourceManager = GetTraceSourceManager();
            // Disposes the cached tracers, so the next GetTrace reads levels from the new source
            // manager.
            CleanTraces();
            // Reading ConfiguredListener builds a listener if none exists yet, and both builders
            // return a new object, so this branch runs whenever dropListeners is true.
            if (dropListeners && Instance.ConfiguredListener != null)
            {
                var listener = Instance.ConfiguredListener;
                listener.Flush();
                listener.Close();
                // Cleared so that the next read builds a listener whose file name uses the new
                // context.
                Instance.ConfiguredListener = null;
            }
        }

        /// <summary>
        /// Gets the tracer by type
        /// </summary>
        private Tracer GetTraceInternal(string traceType)
        {
            // Only names generated from the PrireNorTraces enum are accepted, with '_' turned into
            // '.'. Anything else throws.
            if (!RegisteredTraces.Contains(traceType))
            {
                throw new ArgumentException("Trace type '" + traceType + "' is not registered");
            }

            var tracer = TraceInternal(traceType);
            if (tracer != null)
            {
                return tracer;
            }

            // Registered names turn every '_' into '.', so these two names get their underscore
            // back before the second lookup, the settings read and caching. Their parent key then
            // becomes Connectors.Interfaces rather than Connectors.Interfaces.Soap.
            if (traceType.Equals("Connectors.Interfaces.Soap.Request"))
            {
                traceType = "Connectors.Interfaces.Soap_Request";
            }

            if (traceType.Equals("Connectors.Interfaces.Soap.Response"))
            {
                traceType = "Connectors.Interfaces.Soap_Response";
            }

            tracer = TraceInternal(traceType);
            if (tracer != null)
            {
                return tracer;
            }

            // Information about level of both the databases and the file are stored in the database.
            var traceSettings = _traceSourceManager.GetTraceRowType(traceType);
            var traceSwitch = new TraceSwitch(traceType, traceType)
            {
                Level = traceSettings.Level
            };
            // The parent comes only from the cache; an uncached parent is not created, and the
            // tracer then gets null. Example: Authentication.SessionRequest is linked to
            // Authentication only if that tracer was requested earlier and is still cached.
            var trace = new Tracer(traceType, GetParentTrace(traceType), traceSwitch);

            // Stored under the tracer's own m_eTraceType, or an empty string if that is null, so
            // the next request for the same name is served by the first lookup.
            Traces = Traces.AddOrUpdate(trace.m_eTraceType ?? string.Empty, trace);

            trace.Manager = this;
            return trace;
        }

        private Tracer TraceInternal(string traceType)
        {
            // A null or empty name, such as the parent key of a top-level trace, gives null, and
            // so does a missing key.
            return string.IsNullOrEmpty(traceType) ? (Tracer)null : Traces.Find(traceType).IfNoneUnsafe(() => null);
        }

        private Tracer GetParentTrace(string sKey)
        {
            var sParentKey = GetParentKey(sKey);
            return TraceInternal(sParentKey);
        }

        private void RemoveTraceInternal(Tracer tracer)
        {
            Traces = Traces.Remove(tracer.m_eTraceType);
        }

        /// <summary>
        /// Gets the GetParentKey using string manipultaion
        /// </summary>
        internal static string GetParentKey(string sKey)
        {
            // Example: Connectors.Interfaces.Soap gives Connectors.Interfaces, while Engine has no
            // dot and gives an empty string.
            var sParentKey = string.Empty;
            var dPosPunto = sKey.LastIndexOf(".", StringComparison.Ordinal);
            if (dPosPunto != -1 && dPosPunto < sKey.Length)
            {
                sParentKey = sKey.Substring(0, dPosPunto);
            }

            return sParentKey;
        }

        /// <summary>
        /// Validate is the debug level is enabled
        /// </summary>
        internal static bool IsLevelEnabled(TraceLevel traceLevel, TraceLevel levelToValidate)
        {
            // Uses TraceLevel's numeric order, from Off 0 to Verbose 4. A configured Info (3)
            // enables Warning (2) but not Verbose (4), and a configured Off passes only a request
            // for Off itself.
            return traceLevel >= levelToValidate;
        }

        /// <summary>
        /// Creates the trace with the specified configuration
        /// </summary>
        public static TraceVO CreateDefaultTrace()
        {
            // Builds a trace with id 0 and the default configuration at Info level; the source
            // manager for the current context handles it and returns the result.
            return (CreateTrace(new TraceVO(0, TraceConfiguration.GetDefaultConfiguration(TraceLevel.Info))));
        }

        /// <summary>
        /// Creates the trace with the specified configuration
        /// </summary>
        public static TraceVO CreateTrace(TraceVO oTrace)
        {
            return Instance._traceSourceManager.CreateTrace(oTrace);
        }

        /// <summary>
        /// Gets a trace object by type
        /// </summary>
        /// <param name="traceType">The PrireNorTraces enumeration element</param>
        public static Tracer GetTrace(PrireNorTraces traceType)
        {
            // Produces the form used in RegisteredTraces, for example
            // Authentication_SessionRequest becomes Authentication.SessionRequest.
            string trace = traceType.ToString().Replace('_', '.');
            return Instance.GetTraceInternal(trace);
        }

        /// <summary>
        /// Gets a trace object by type
        /// </summary>
        public static Tracer GetTrace(string sKey)
        {
            return Instance.GetTraceInternal(sKey);
        }

        /// <summary>
        /// Removes a trace class
        /// </summary>
        public static void RemoveTrace(Tracer oTrace)
        {
            // Only drops the cache entry; the tracer is not disposed here.
            Instance.RemoveTraceInternal(oTrace);
        }

        private static Tracer GetStandAloneTrace(string sKey, TraceSwitch oSwitch, TraceListener listener)
        {
            // A separate manager with the listener already set, so the lazy build is skipped. The
            // tracer has no parent, is not cached and is not checked against RegisteredTraces.
            var newTraceManager = new TraceManager { ConfiguredListener = listener };
            var newTrace = new Tracer(sKey, null, oSwitch) { Manager = newTraceManager };
            return newTrace;
        }

        /// <summary>
        /// Method to obtain a standalone Tracer with standard configuration
        /// </summary>
        public static Tracer GetDefaultStandAloneTrace(string traceKey, string traceName, TraceLevel level)
        {
            var appDirectoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Local date, so trace name Import gives Import_<yyyyMMdd>.log next to the executing
            // assembly.
            var timestamp = DateTime.Now.ToString("yyyyMMdd");
            var fullPath = Path.Combine(appDirectoryPath, traceName + "_" + timestamp + ".log");
            return GetDefaultStandAloneTraceInSpecificBasePath(traceKey, traceName, level, fullPath);
        }

        /// <summary>
        /// Method to obtain a standalone Tracer with the path that you want in the fullPath parameter
        /// </summary>
        public static Tracer GetDefaultStandAloneTraceInSpecificBasePath(
            string traceKey,
            string traceName,
            TraceLevel level,
            string fullPath)
        {
            // The switch is named after traceName while the tracer uses traceKey. No header line
            // is written, unlike in BuildOnPremisesTraceListener.
            var traceSwitch = new TraceSwitch(traceName, traceName) { Level = level };
            var listener = (TraceListener)new OnPremisesTraceListener(fullPath);
            return GetStandAloneTrace(traceKey, traceSwitch, listener);
        }

        public static void CleanTraces()
        {
            // Each cached tracer is disposed before the map is replaced, whereas the timer handler
            // clears the map without disposing.
            foreach (var tracer in Instance.Traces.Values)
            {
                tracer.Dispose();
            }

            Instance.Traces = HashMap<string, Tracer>();
        }

        /// <summary>
        /// Build TraceListener for cloud environment
        /// </summary>
        /// <returns>New TraceListener for cloud environment</returns>
        public TraceListener BuildCloudTraceListener()
        {
            var fileName = string.Format(CloudFilePath, ApplicationContext);
            fileName = fileName.ToLower();
            // Registers the file with CloudTraceListener before the listener for it is created.
            CloudTraceListener.AddTraceFiles(new TraceFile { Name = fileName });
            return new CloudTraceListener(fileName);
        }

        /// <summary>
        /// Build TraceListener for on premises
        /// </summary>
        /// <returns>New TraceListener</returns>
        public TraceListener BuildOnPremisesTraceListener()
        {
            var filePath = GetFilePathByAppContext();
            // The date is taken once here, so this listener keeps writing to the same file until
            // it is rebuilt.
            var fileName = string.Format(TraceNameTemplate, ApplicationContext, DateTime.Now.ToString("yyyyMMdd"));
            var fullFileName = CPathManager.CombinePath(filePath, fileName);

            TraceListener oListener = new OnPremisesTraceListener(fullFileName);

            // Don't add the header if the file exists.
            if (!File.Exists(fullFileName))
            {
                oListener.WriteLine(Formatter.GetHeader());
            }

            return oListener;
        }

        /// <summary>
        /// Gets the file path on premises depending of the application context
        /// </summary>
        /// <returns>The file path</returns>
        private static String GetFilePathByAppContext()
        {
            switch (ApplicationContext)
            {
                // Web and Scheduler write to the project's trace folder; every other context,
                // listed or not, uses HomeTrace.
                case ePrireNorApplication.Web:
                case ePrireNorApplication.Scheduler:
                    return CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Trace);
                case ePrireNorApplication.Studio:
                case ePrireNorApplication.ManagementConsole:
                case ePrireNorApplication.ServerOperationsService:
                case ePrireNorApplication.Unknown:
                    return CPathManager.PrireNorPaths.HomeTrace;
            }

            return CPathManager.PrireNorPaths.HomeTrace;
        }

        /// <summary>
        /// Gets the TraceSourceManager by App context
        /// </summary>
        /// <returns>The TraceSourceManager</returns>
        private static ITraceSourceManager GetTraceSourceManager()
        {
            // Web and Scheduler read trace levels through the database, the other listed contexts
            // use TraceFileManager, and any context not listed gets null.
            switch (ApplicationContext)
            {
                case ePrireNorApplication.Web:
                case ePrireNorApplication.Scheduler:
                    {
                        return new TraceDAManager(new CConfiguration());
                    }

                case ePrireNorApplication.Studio:
                case ePrireNorApplication.ManagementConsole:
                case ePrireNorApplication.ServerOperationsService:
                case ePrireNorApplication.Unknown:
                    {
                        return new TraceFileManager();
                    }
            }

            return null;
        }

        /// <summary>
        /// This method gets the list of every trace registered
        /// </summary>
        private static List<string> GetRegisteredTraces()
        {
            // Each enum name with '_' replaced by '.'; these are the only names GetTraceInternal
            // accepts.
            return Enum.GetNames(typeof(PrireNorTraces)).Select(traceName => traceName.Replace('_', '.'))
                .ToList();
        }

        /// <summary>
        /// Gets specific traces by TraceSet type
        /// </summary>
        public static List<TraceSettingsObject> GetSpecificSettings(TraceVO traceVO, TraceSet traceSet)
        {
            var executionSettings = new List<TraceSettingsObject>();
            var commonSettings = new List<TraceSettingsObject>();
            var configurationSettings = new List<TraceSettingsObject>();

            TraceSettingsObject sessionValidationTraceSettings = null;
            foreach (var traceSetting in traceVO.Settings.TraceSettings)
            {
                // The session validation entry is set aside rather than parsed; its name is
                // matched after dots are turned into underscores.
                if (traceSetting.TraceName
                    .Replace('.', '_')
                    .EndsWith("ValidateSessionResquest"))
                {
                    sessionValidationTraceSettings = traceSetting;
                    continue;
                }

                // Every other name must parse as a PrireNorTraces member once dots become
                // underscores; otherwise Enum.Parse throws ArgumentException.
                var biz = (PrireNorTraces)Enum.Parse(
                    typeof(PrireNorTraces),
                    traceSetting.TraceName.Replace('.', '_'));
                // Sorts by enum position: members before EntityManager are execution traces,
                // members from EntityManager up to but not including Process are common, and the
                // rest are configuration.
                if (biz < LowerBoundary)
                {
                    executionSettings.Add(traceSetting);
                }
                else if (biz >= LowerBoundary && biz < UpperBoundary)
                {
                    commonSettings.Add(traceSetting);
                }
                else
                {
                    configurationSettings.Add(traceSetting);
                }
            }

            // Runs before the switch and edits both traceVO's own list and executionSettings in
            // place, so the default case's full list also shows these edits.
            UpdateSessionValidationSettings(traceVO.Settings.TraceSettings, executionSettings, sessionValidationTraceSettings);
            switch (traceSet)
            {
                case TraceSet.Execution:
                    // Common settings go after the group's own, so an inserted Authentication root
                    // stays first.
                    executionSettings.AddRange(commonSettings);
                    return executionSettings;
                case TraceSet.Common:
                    return commonSettings;
                case TraceSet.Configuration:
                    configurationSettings.AddRange(commonSettings);
                    return configurationSettings;
                default:
                    return traceVO.Settings.TraceSettings;
            }
        }

        /// <summary>
        /// Handle the Session Validation node because it is a different type of trace.
        /// </summary>
        private static void UpdateSessionValidationSettings(List<TraceSettingsObject> traceSettings, List<TraceSettingsObject> executionSettings, TraceSettingsObject sessionValidationTraceSettings)
        {
            // Without a session validation entry nothing changes, and no Authentication root is
            // inserted.
            if (sessionValidationTraceSettings == null)
            {
                return;
            }

            // Order matters: the set-aside level is copied first, then the root is ensured, and
            // only then is the set-aside entry removed from the full list.
            MergeValueAuthentication_SessionRequest(traceSettings, executionSettings, sessionValidationTraceSettings);
            AddAuthenticationRoot(traceSettings, executionSettings);
            RemoveBadNode(traceSettings, sessionValidationTraceSettings);
        }

        private static void RemoveBadNode(List<TraceSettingsObject> traceSettings, TraceSettingsObject sessionValidationTraceSettings)
        {
            traceSettings.Remove(sessionValidationTraceSettings);
        }

        private static void AddAuthenticationRoot(List<TraceSettingsObject> traceSettings, List<TraceSettingsObject> executionSettings)
        {
            if (traceSettings.Find(x => x.TraceName.Replace('.', '_') == PrireNorTraces.Authentication.ToString()) == null)
            {
                // When no Authentication entry exists, one is inserted at the front with level
                // Off; the execution list gets the same check separately.
                traceSettings.Insert(0, new TraceSettingsObject(PrireNorTraces.Authentication.ToString(), TraceLevel.Off));
            }

            if (executionSettings.Find(x => x.TraceName.Replace('.', '_') == PrireNorTraces.Authentication.ToString()) == null)
            {
                executionSettings.Insert(0, new TraceSettingsObject(PrireNorTraces.Authentication.ToString(), TraceLevel.Off));
            }
        }

        private static void MergeValueAuthentication_SessionRequest(List<TraceSettingsObject> traceSettings, List<TraceSettingsObject> executionSettings, TraceSettingsObject sessionValidationTraceSettings)
        {
            // Copies the set-aside level onto the Authentication.SessionRequest entry in each
            // list; a list without that entry is left unchanged.
            var sessionValidationTraceUIEngine = executionSettings
                .Find(x => x.TraceName.Replace('.', '_') == PrireNorTraces.Authentication_SessionRequest.ToString());
            if (sessionValidationTraceUIEngine != null)
            {
                sessionValidationTraceUIEngine.Level = sessionValidationTraceSettings.Level;
            }

            var sessionValidationTraceDB = traceSettings
                .Find(x => x.TraceName.Replace('.', '_') == PrireNorTraces.Authentication_SessionRequest.ToString());
            if (sessionValidationTraceDB != null)
            {
                sessionValidationTraceDB.Level = sessionValidationTraceSettings.Level;
            }
        }

        private static void TraceTimer_OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            // Clears the cache without disposing; the next GetTrace creates each tracer again and
            // reads its level anew, so stored level changes take effect within five minutes.
            Instance.Traces = Instance.Traces.Clear();
        }

        /// <summary>
        /// Gets the trace vo represented by the current ApplicationContext
        /// </summary>
        public static TraceVO GetTraceVO()
        {
            return (Instance._traceSourceManager.GetTrace());
        }

        /// <summary>
        /// Gets the trace vo represented by the current ApplicationContext
        /// </summary>
        public static TraceVO GetTraceVO(bool validate)
        {
            return (Instance._traceSourceManager.GetTrace(validate));
        }

        /// <summary>
        /// Updates the trace information by the values specified in the traveVO
        /// </summary>
        public static TraceVO ModifyTrace(int iIdTrace, TraceVO traceVO)
        {
            traceVO = Instance._traceSourceManager.ModifyTrace(iIdTrace, traceVO);
            // The cache is disposed after saving, so the next GetTrace picks up the modified
            // levels.
            CleanTraces();
            return traceVO;
        }
    }
}
