using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Timers;
using Vision.Settings;
using Vision.Trace.Formatters;
using Vision.Trace.DA;
using Vision.DA;
using System.IO;

namespace Vision.Trace
{
    /// <summary>
    /// Administra las trazas del sistema, sus listeners y su configuración
    /// </summary>
    public sealed class TraceManager
    {
        #region Variables
        /// <summary>
        /// The placeholders are the application context and the date text, giving one file per
        /// context per day.
        /// </summary>
        private const string m_sPathFile = "BATrace_{0}_{1}.log";
        /// <summary>
        /// The enum values of these bounds split categories in GetSpecificSettings. Values below
        /// EntityManager count as execution, values from EntityManager up to but not including
        /// Process count as common, and the rest count as configuration.
        /// </summary>
        internal const PrireNorTraces lowerBoundary = PrireNorTraces.EntityManager;
        internal const PrireNorTraces upperBoundary = PrireNorTraces.Process;

        /// <summary>
        /// This lock guards only the lazy creation of listeners.
        /// </summary>
        internal static readonly object critSec = new object();
        private static readonly object tracesLock = new object();
        private static ePrireNorApplication m_eApplicationContext = ePrireNorApplication.Unknown;
        /// <summary>
        /// Static field initialisers run in textual order, so this list is built before any
        /// instance is created.
        /// </summary>
        internal static List<string> m_aRegisteredTraces = GetRegisteredTraces();

        private static TraceManager m_oGlobalManager;
        private List<Tracer> m_aoTraces;
        private List<TraceListener> m_aoListeners;
        private IFormatter m_oFormatter;
        private ITraceSourceManager m_oTraceSourceManager;
        /// <summary>
        /// The timer is static, but each TraceManager constructor replaces it. Stand-alone managers
        /// reset it too.
        /// </summary>
        private static Timer tracesTimer;
        #endregion

        #region Properties
        internal static List<string> RegisteredTraces
        {
            get
            {
                return m_aRegisteredTraces;
            }
        }

        /// <summary>
        /// The lazy singleton has no lock. Its constructor also reads the application context.
        /// </summary>
        private static TraceManager Instance
        {
            get
            {
                if (m_oGlobalManager == null)
                {
                    m_oGlobalManager = new TraceManager();
                }
                return m_oGlobalManager;
            }
        }

        private List<Tracer> Traces
        {
            get
            {
                if (m_aoTraces == null)
                {
                    m_aoTraces = new List<Tracer>();
                }
                return m_aoTraces;
            }
        }

        /// <summary>
        /// Listeners donde se escriben las trazas
        /// </summary>
        public List<TraceListener> Listeners
        {
            get
            {
                if (m_aoListeners == null)
                {
                    // Double-checked creation ensures that concurrent first writes produce only
                    // one listener list.
                    lock (critSec)
                    {
                        if (m_aoListeners == null)
                        {
                            m_aoListeners = new List<TraceListener>();
                            string sPath = "";

                            // Desktop contexts and Unknown write to the home trace folder. Web and
                            // Scheduler write to the project trace folder.
                            if (m_eApplicationContext == ePrireNorApplication.Studio || m_eApplicationContext == ePrireNorApplication.ManagementConsole || m_eApplicationContext == ePrireNorApplication.ServerOperationsService || m_eApplicationContext == ePrireNorApplication.Unknown)
                            {
                                sPath = CPathManager.PrireNorPaths.HomeTrace;
                            }
                            else if (m_eApplicationContext == ePrireNorApplication.Web || m_eApplicationContext == ePrireNorApplication.Scheduler)
                            {
                                sPath = CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Trace);
                            }

                            // The date parts are not zero-padded. For example, year Y, month 3 and
                            // day 7 give "Y37", and the suffix changes only when the list is
                            // rebuilt, not at midnight.
                            sPath = CPathManager.CombinePath(sPath, string.Format(m_sPathFile, m_eApplicationContext, DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString()));
                            TraceListener oListener = new TextWriterTraceListener(sPath);

                            // The header is written only when the file does not exist yet, so
                            // appending to the same day's file does not repeat it.
                            if (!File.Exists(sPath))
                            {
                                oListener.WriteLine(Formatter.GetHeader());
                            }
                            m_aoListeners.Add(oListener);
                        }
                    }
                }
                return m_aoListeners;
            }
        }

        internal IFormatter Formatter
        {
            get
            {
                return m_oFormatter;
            }
        }

        /// <summary>
        /// Contexto de la aplicación que escribe las trazas
        /// </summary>
        public static ePrireNorApplication ApplicationContext
        {
            get
            {
                return m_eApplicationContext;
            }
        }
        #endregion

        #region Constructors
        private TraceManager()
        {
            m_oFormatter = new TextFormatter();

            // An explicit ChangeApplicationContext made before first use takes precedence over the
            // setting.
            if (m_eApplicationContext == ePrireNorApplication.Unknown)
            {
                m_eApplicationContext = CAppSettings.PrireNorApplicationContext;
            }

            // The context must be resolved first, because the source choice depends on it.
            m_oTraceSourceManager = GetTraceSourceManager();

            // This is 300000 ms, or 5 minutes. Each tick drops the cached tracers, so levels are
            // re-read from the source on the next GetTrace.
            tracesTimer = new Timer(300000);
            tracesTimer.AutoReset = true;
            tracesTimer.Elapsed += new ElapsedEventHandler(TraceTimer_OnTimedEvent);
            tracesTimer.Enabled = true;
        }
        #endregion

        #region Private methods
        private Tracer GetTraceInternal(string eTraceType)
        {
            // Keys must match an enum name with underscores turned into dots. Any other key
            // throws.
            if (!RegisteredTraces.Contains(eTraceType))
            {
                throw new ArgumentException(string.Format("Trace type '{0}' is not registered", eTraceType));
            }

            // These two keys are stored with an underscore before the last part, so GetParentKey
            // gives them the parent "Connectors.Interfaces" rather than
            // "Connectors.Interfaces.Soap".
            if (eTraceType.Equals("Connectors.Interfaces.Soap.Request"))
            {
                eTraceType = "Connectors.Interfaces.Soap_Request";
            }
            if (eTraceType.Equals("Connectors.Interfaces.Soap.Response"))
            {
                eTraceType = "Connectors.Interfaces.Soap_Response";
            }

            // Tracers are cached per key, so repeated calls return the same instance until the
            // cache is cleared.
            Tracer oTrace;
            lock (tracesLock)
            {
                for (int i = 0; i < Traces.Count; i++)
                {
                    if (Traces[i].m_eTraceType == eTraceType)
                    {
                        return Traces[i];
                    }
                }

                // The level comes from the trace source for this key at creation time. Later
                // configuration changes apply only after the cache is cleared.
                TraceSwitch oSwitch = null;
                TraceSettingsObject oSettings = m_oTraceSourceManager.GetTraceRowType(eTraceType);
                oSwitch = new TraceSwitch(eTraceType.ToString(), eTraceType.ToString());
                oSwitch.Level = oSettings.Level;

                // The parent is looked up only among tracers already cached, so it is null if the
                // parent has not been requested yet.
                oTrace = new Tracer(eTraceType, GetParentTrace(eTraceType), oSwitch);
                Traces.Add(oTrace);
            }
            // Setting the manager updates shared InternalTrace state. The tracer is already in the
            // cache at this point.
            oTrace.Manager = this;
            return oTrace;
        }

        private void RemoveTraceInternal(Tracer oTrace)
        {
            lock (tracesLock)
            {
                Traces.Remove(oTrace);
            }
        }

        /// <summary>
        /// Timer callbacks run on a pool thread, so clearing takes the same lock as GetTraceInternal
        /// iterating the list.
        /// </summary>
        private static void TraceTimer_OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Unlike CleanTraces, this clears the cache without disposing the tracers, so the
            // session is left running.
            lock (tracesLock)
            {
                Instance.Traces.Clear();
            }
        }

        private static ITraceSourceManager GetTraceSourceManager()
        {
            if (m_eApplicationContext == ePrireNorApplication.Studio || m_eApplicationContext == ePrireNorApplication.ManagementConsole || m_eApplicationContext == ePrireNorApplication.ServerOperationsService || m_eApplicationContext == ePrireNorApplication.Unknown)
            {
                return new TraceFileManager();
            }
            if (m_eApplicationContext == ePrireNorApplication.Web || m_eApplicationContext == ePrireNorApplication.Scheduler)
            {
                return new TraceDAManager(new CConfiguration());
            }
            // Any other context returns null, and later source calls through Instance would then
            // fail.
            return null;
        }

        /// <summary>
        /// This produces the same dotted form as GetTrace(PrireNorTraces), for example
        /// Workflow_Assignment becomes "Workflow.Assignment".
        /// </summary>
        private static List<string> GetRegisteredTraces()
        {
            List<string> aTraces = new List<string>();
            string[] asNames = Enum.GetNames(typeof(PrireNorTraces));

            foreach (string sName in asNames)
            {
                aTraces.Add(sName.Replace('_', '.'));
            }
            return aTraces;
        }
        #endregion

        #region Internal methods
        internal Tracer GetParentTrace(string sKey)
        {
            string sParentKey = GetParentKey(sKey);

            // Top-level keys have no dot and return an empty parent key, so no lookup is done for
            // them.
            if (sParentKey != string.Empty)
            {
                for (int i = 0; i < Traces.Count; i++)
                {
                    if (Traces[i].m_eTraceType == sParentKey)
                    {
                        return Traces[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The parent key is everything before the last dot. For example, "Organization.WTS" gives
        /// "Organization", and "Render" gives an empty string.
        /// </summary>
        internal static string GetParentKey(string sKey)
        {
            string sParentKey = string.Empty;
            int iIndex = sKey.LastIndexOf(".");

            if (iIndex != -1 && iIndex < sKey.Length)
            {
                sParentKey = sKey.Substring(0, iIndex);
            }
            return sParentKey;
        }

        /// <summary>
        /// This works because TraceLevel grows with verbosity. A configured Info (3) enables
        /// Warning (2) but not Verbose (4).
        /// </summary>
        internal static bool IsLevelEnabled(TraceLevel oLevelTrace, TraceLevel oLevelToValidate)
        {
            return oLevelTrace >= oLevelToValidate;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Cambia el contexto de la aplicación y reinicia las trazas
        /// </summary>
        public static void ChangeApplicationContext(ePrireNorApplication ePrireNorApplicationContext, bool bDropListeners)
        {
            // The context is changed before the source is rebuilt, because GetTraceSourceManager
            // reads it.
            m_eApplicationContext = ePrireNorApplicationContext;
            Instance.m_oTraceSourceManager = GetTraceSourceManager();
            // Cached tracers are disposed, which ends the shared session, so new tracers will use
            // the new source's levels.
            CleanTraces();

            // Listeners are closed only when requested. Otherwise the old file stays open under
            // the old context's name.
            if (bDropListeners && Instance.m_aoListeners != null)
            {
                foreach (TraceListener oListener in Instance.m_aoListeners)
                {
                    oListener.Flush();
                    oListener.Close();
                }
                // A null list makes the next Listeners access create a file path for the new
                // context.
                Instance.m_aoListeners = null;
            }
        }

        /// <summary>
        /// Crea la configuración de trazas por defecto
        /// </summary>
        public static TraceVO CreateDefaultTrace()
        {
            // The default configuration sets every category to Info and is created under id 0.
            TraceVO oTrace = new TraceVO(0, TraceConfiguration.GetDefaultConfiguration(TraceLevel.Info));
            return CreateTrace(oTrace);
        }

        public static TraceVO CreateTrace(TraceVO oTrace)
        {
            return Instance.m_oTraceSourceManager.CreateTrace(oTrace);
        }

        public static Tracer GetTrace(PrireNorTraces traceType)
        {
            // Underscores in the enum name become dots to form the registered key.
            string sKey = traceType.ToString().Replace('_', '.');
            return Instance.GetTraceInternal(sKey);
        }

        public static Tracer GetTrace(string sKey)
        {
            return Instance.GetTraceInternal(sKey);
        }

        public static void RemoveTrace(Tracer oTrace)
        {
            Instance.RemoveTraceInternal(oTrace);
        }

        /// <summary>
        /// Crea una traza independiente con sus propios listeners
        /// </summary>
        public static Tracer GetStandAloneTrace(string sKey, TraceSwitch oSwitch, List<TraceListener> listeners)
        {
            // A separate manager is built, but its constructor still resets the shared static
            // timer and may set the context.
            TraceManager oManager = new TraceManager();
            oManager.m_aoListeners = listeners;

            Tracer oTrace = new Tracer(sKey, null, oSwitch);
            // Assigning the manager changes the shared InternalTrace manager, so later writes from
            // other tracers also go through this manager.
            oTrace.Manager = oManager;
            return oTrace;
        }

        public static void CleanTraces()
        {
            lock (tracesLock)
            {
                if (Instance.m_aoTraces != null)
                {
                    foreach (Tracer oTrace in Instance.m_aoTraces)
                    {
                        oTrace.Dispose();
                    }
                }
                // The list is set to null instead of cleared, so the Traces getter builds a new one on
                // next use.
                Instance.m_aoTraces = null;
            }
        }

        /// <summary>
        /// Obtiene la configuración de las trazas del grupo indicado
        /// </summary>
        public static List<TraceSettingsObject> GetSpecificSettings(TraceVO oTrace, TraceSet traceSet)
        {
            List<TraceSettingsObject> aExecution = new List<TraceSettingsObject>();
            List<TraceSettingsObject> aCommon = new List<TraceSettingsObject>();
            List<TraceSettingsObject> aConfiguration = new List<TraceSettingsObject>();

            foreach (TraceSettingsObject oSettings in oTrace.Settings.TraceSettings)
            {
                // The stored dotted names are converted back to enum names. A name that matches no
                // member makes Enum.Parse throw.
                PrireNorTraces eTrace = (PrireNorTraces)Enum.Parse(typeof(PrireNorTraces), oSettings.TraceName.Replace('.', '_'));

                // Categories are grouped by enum value against the two bounds, not by name.
                if (eTrace < lowerBoundary)
                {
                    aExecution.Add(oSettings);
                }
                else if (eTrace >= lowerBoundary && eTrace < upperBoundary)
                {
                    aCommon.Add(oSettings);
                }
                else
                {
                    aConfiguration.Add(oSettings);
                }
            }

            // Common categories are appended to both Execution and Configuration, so they appear
            // in either group.
            switch (traceSet)
            {
                case TraceSet.Execution:
                    aExecution.AddRange(aCommon);
                    return aExecution;
                case TraceSet.Common:
                    return aCommon;
                case TraceSet.Configuration:
                    aConfiguration.AddRange(aCommon);
                    return aConfiguration;
                case TraceSet.All:
                default:
                    // All, and any unknown value, returns the stored list itself rather than a
                    // copy.
                    return oTrace.Settings.TraceSettings;
            }
        }

        public static TraceVO GetTraceVO()
        {
            TraceVO oTrace = null;
            oTrace = Instance.m_oTraceSourceManager.GetTrace();
            return oTrace;
        }

        public static TraceVO ModifyTrace(int iIdTrace, TraceVO oTrace)
        {
            TraceVO oResult = null;
            oResult = Instance.m_oTraceSourceManager.ModifyTrace(iIdTrace, oTrace);
            // Cached tracers are dropped after saving, so the new levels apply on the next
            // GetTrace.
            CleanTraces();
            return oResult;
        }
        #endregion
    }

    /// <summary>
    /// Define las trazas del Sistema PrireNor
    /// </summary>
    public enum PrireNorTraces
    {
        /// <summary>
        /// Nivel 1xxxxx Workflow
        /// Nivel 2xxxxx Render
        /// Nivel 3xxxxx Business Rules
        /// Nivel 4xxxxx planificador
        /// </summary>
        #region Trazas Comunes

        /// <summary>
        /// [VisionBase, Transversal] Workflow
        /// </summary>
        Workflow = 1000,

        /// <summary>
        /// [VisionBase, Transversal] Assignment 
        /// </summary>
        Workflow_Assignment,
        
        /// <summary>
        /// [VisionBase, Transversal] Interfaces
        /// </summary>
        Workflow_Interfaces,
        
        /// <summary>
        /// [Vision.Management.Common.DocumentTemplates]Document Templates
        /// </summary>
        Workflow_DocumentTemplates,
        
        /// <summary>
        /// [Transversal] Connectors
        /// </summary>
        Connectors,
        
        /// <summary>
        /// [PrireNor.Process.Integration.Common] Business Process Interface service
        /// </summary>
        Connectors_Interfaces = 1500,
        
        /// <summary>
        /// [PrireNor.Process.Integration.Services] Business Process Interface service request
        /// </summary>
        Connectors_Interfaces_Request,
        
        /// <summary>
        ///  [PrireNor.Process.Integration.Common] Business Process Interface service request transformed by mapping
        /// </summary>
        Connectors_Interfaces_RequestTransformed,

         
        /// <summary>
        /// [PrireNor.Process.Integration.Services] Business Process Interface service response 
        /// </summary>
        Connectors_Interfaces_Response,

        /// <summary>
        /// [PrireNor.Process.Integration.Services] Business Process Interface service response tranformed by mapping
        /// </summary>
        Connectors_Interfaces_ResponseTransformed,
        
        /// <summary>
        /// [PrireNor.Connectors.Providers.Interfaces.Soap] Soap proxy call request
        /// </summary>
        Connectors_Interfaces_Soap_Request,
        
        /// <summary>
        /// [PrireNor.Connectors.Providers.Interfaces.Soap] Soap proxy call response 
        /// </summary>
        Connectors_Interfaces_Soap_Response,

        /// <summary>
        /// [VisionBase, Transversal] Variable assignments by mapping trace level.
        /// </summary>
        Connectors_Interfaces_requestMapping,

        /// <summary>
        /// [VisionBase, Transversal] Variable assignments by mapping trace level.
        /// </summary>
        Connectors_Interfaces_responseMapping,

        Connectors_SAP,
        Connectors_SAP_Import,
        Connectors_SAP_ImportTransformed,
        Connectors_SAP_Export,
        Connectors_SAP_ExportTransformed,


        /// <summary>
        /// [Render, Transversal] Render
        /// </summary>
        Render = 2000,
        
        /// <summary>
        /// [Vision.Presentation.WorkPortal.Forms] Forms
        /// </summary>
        Render_Forms,
        
        /// <summary>
        /// [PrireNor.Rules.Common] Rule
        /// </summary>
        Rules = 3000,
        
        /// <summary>
        /// [PrireNor.Rules.Common] Rules Custom
        /// </summary>
        Rules_Custom,
        
        /// <summary>
        /// [VisionBase,Transversal] Schedulers
        /// </summary>
        Scheduler = 4000,
        
        /// <summary>
        /// [VisionBase,Transversal] Replication Definitions (Application Settings)
        /// </summary>
        Replication = 4100,

        #endregion Trazas Comunes

        /// <summary>
        /// Trazas Vision.EntityManagement.Templates (Vision 20)
        /// </summary>
        #region Trazas Vision.EntityManagement.Templates(Vision 20)
        /// <summary>
        /// [VisionBase] Entity Manager
        /// </summary>
        EntityManager = 200000,

        /// <summary>
        /// [VisionBase] Entity Manager Model Driven
        /// </summary>
        EntityManager_MD,
        #endregion Trazas Vision.EntityManagement.Templates(Vision 20)

        /// <summary>
        /// Trazas Vision.Management (Vision 30)        
        /// Nivel 3xxxxx Process
        /// Nivel 4xxxxx Entity
        /// Nivel 5xxxxx Expressions
        /// Nivel 6xxxxx Forms
        /// Nivel 7xxxxx Organization
        /// Nivel 8xxxxx LDAP
        /// Nivel 9xxxxx Systems
        /// </summary>
        #region Trazas Vision.Management (Vision 30)

        /// <summary>
        /// [VisionBase] LDAP 
        /// </summary>
        LDAP = 5000,

        /// <summary>
        /// [PrireNor.Management.ProcessML] Process and Activities Configuration
        /// </summary>
        Process = 300000,
        
        /// <summary>
        /// [VisionBase] Process Templates
        /// </summary>
        Process_Template,
        
        /// <summary>
        /// [VisionBase] Process Entities
        /// </summary>
        Process_Attributes,
        
        /// <summary>
        /// [Vision.Management.Common.BusinessRules] Process Rules
        /// </summary>
        Process_BusinessRules,
        
        /// <summary>
        /// [VisionBase] Entity
        /// </summary>
        Entity = 301000,

        /// <summary>
        /// [VisionBase] Entity Attributes
        /// </summary>
        Entity_Attributes,
        
        /// <summary>
        /// [VisionBase] Entity Query
        /// </summary>
        Entity_Query,
        
        /// <summary>
        /// [VisionBase] Entity Manager
        /// </summary>
        Entity_EntityManager,
        
        /// <summary>
        /// [VisionBase] Entity Manager Model Driven
        /// </summary>
        Entity_EntityManagerMD,
        
        /// <summary>
        /// [Vision.Management.ExpressionService, VisionBase...] Expressions 
        /// </summary>
        Expressions = 302000,
        
        /// <summary>
        /// [VisionBase] Forms
        /// </summary>
        Forms = 303000,
        
        /// <summary>
        /// [VisionBase] Vision Organization, users, workteams, etc.
        /// </summary>
        Organization = 304000,
        
        /// <summary>
        /// [VisionBase] WorkTeam
        /// </summary>
        Organization_WTS,
        
        /// <summary>
        /// [VisionBase] Positions
        /// </summary>
        Organization_Position,
        
        /// <summary>
        /// [VisionBase] Localizations
        /// </summary>
        Organization_Location,
        
        /// <summary>
        /// [VisionBase] Areas
        /// </summary>
        Organization_Area,
        
        /// <summary>
        /// [VisionBase] Roles
        /// </summary>
        Organization_Role,
        
        /// <summary>
        /// [VisionBase] Skills
        /// </summary>
        Organization_Skill,
        
        /// <summary>
        /// [VisionBase] User Properties
        /// </summary>
        Organization_UserProperties,
        
        /// <summary>
        /// [VisionBase] User Groups
        /// </summary>
        Organization_UserGroup,
        
        /// <summary>
        /// [VisionBase] Work calendar
        /// </summary>
        Organization_HollidaySchema,
        
        /// <summary>
        /// [VisionBase] PrireNor entities wrappers forms templates
        /// </summary>
        Systems = 305000,
        
        /// <summary>
        /// [VisionBase] Providers
        /// </summary>
        Systems_Provider,
        
        /// <summary>
        /// [VisionBase] Web Interfaces
        /// </summary>
        Systems_Interface,
        
        /// <summary>
        /// [VisionBase] Analysis trace level
        /// </summary>
        Analysis = 306000,
        
        /// <summary>
        /// [VisionBase] Anlysis dimension trace level
        /// </summary>
        Analysis_Dimension,
        
        /// <summary>
        /// [VisionBase] Workportal trace level
        /// </summary>
        Workportal = 307000,
        
        /// <summary>
        /// [VisionBase] Localization tool trace level
        /// </summary>
        Workportal_Localization,

        /// <summary>
        /// [VisionBase] Security trace level
        /// </summary>
        Security = 308000,

        /// <summary>
        /// [VisionBase] Authentication trace level
        /// </summary>
        Security_Authentication,

        /// <summary>
        /// [VisionBase] Authorization trace level
        /// </summary>
        Security_Authorization,

        /// <summary>
        /// [VisionBase] LDAP trace level
        /// </summary>
        Security_LDAP,

        /// <summary>
        /// [VisionBase] Execute trace level
        /// </summary>
        Execute = 309000,

        /// <summary>
        /// [VisionBase] Wizard trace level from metadata for smart classes
        /// </summary>
        Execute_Wizard,

        #endregion

        /// <summary>
        /// Trazas Vision.Management.ManagementConsole, nuevo sphere (>V.3.2)
        /// Nivel 4xxxx ManagementConsole
        /// </summary>
        #region Trazas Vision.Management.ManagementConsole, nuevo sphere (>V3.2)
        
        /// <summary>
        /// [VisionBase] Management Console
        /// </summary>
        ManagementConsole = 400000,
        #endregion

        /// <summary>
        /// Trazas ServerOperationsService, trace levels for class libraries used in the PrireNor Services Console application
        /// Nivel 5xxxx ServerOperationsService
        /// </summary>
        #region Trazas ServerOperationsService, trace levels for class libraries used in the PrireNor Services Console application

        ServerOperationsService = 500000,

        Cache = 501000,
        #endregion

        /// <summary>
        /// Trazas FormsMigrator Utility
        /// Nivel 6xxxxx FormsMigrator
        /// </summary>
        #region Trazas FormsMigrator Utility
        /// <summary>
        /// [FormsMigrator]
        /// </summary>
        FormsMigration = 600000,
        #endregion

        /// <summary>
        /// Trazas para el IAP Metadata y Service
        /// Nivel 7xxxxx Metadata
        /// </summary>
        #region Trazas Metadata, ServerAgent and StartUp

        /// <summary>
        /// [Metadata]
        /// </summary>
        Metadata = 700000,

        /// <summary>
        /// [StartUp]
        /// </summary>
        StartUp,

        /// <summary>
        /// [Traces Service]
        /// </summary>
        TracesService,

        #endregion

    }//Fin enum PrireNorTraces

    /// <summary>
    /// These values select the groups built in TraceManager.GetSpecificSettings.
    /// </summary>
    public enum TraceSet
    {
        Execution = 0,
        Common = 1,
        Configuration = 2,
        All = 3
    } 
}
