namespace Prirenor.Diagnostics.Collector
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using Prirenor.Diagnostics.Collector.Database;
    using Prirenor.Settings;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// This class is used to Store general Diagnostics settings
    /// </summary>
    public class DiagnosticsSettings
    {
        /// <summary>
        /// Initializes static members of the <see cref="DiagnosticsSettings"/> class.
        /// </summary>
        static DiagnosticsSettings()
        {
            // First, we must verify if the diagnostic data collection has been disabled by the application
            if ((!CSettingsFactory.GetBoolean("DiagnosticsEnabled", true)))
            {
                // When diagnostics are turned off globally, settings are never loaded, and every
                // storage-specific property keeps its default.
                DiagnosticsEnabled = false;
                ErrorLogsEnabled = false;
            }
            else
            {
                // Get current process name
                string currentProcess = Process.GetCurrentProcess().ProcessName;

                // Check if is a website
                if (currentProcess.Equals("w3wp", StringComparison.OrdinalIgnoreCase) ||
                    currentProcess.Equals("PrireNor.Scheduler.Services", StringComparison.OrdinalIgnoreCase) ||
                    currentProcess.Equals("IISEXPress", StringComparison.OrdinalIgnoreCase))
                {
                    // Exists DSNDB? (Database configured)
                    if (CSettingsFactory.GetValue<string>("DSNDB", null) != null)
                    {
                        // Running in a website, we need to retrieve the persisted settings.
                        Load();
                    }
                    else
                    {
                        DiagnosticsEnabled = false;
                        ErrorLogsEnabled = false;
                    }
                }
                else
                {
                    // All applications which are not the Prirenor Scheduler service will have the diagnostics disabled
                    DiagnosticsEnabled = false;
                    ErrorLogsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the diagnostics are enabled.
        /// </summary>
        public static bool DiagnosticsEnabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether the error log is enabled.
        /// </summary>
        public static bool ErrorLogsEnabled { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the performance counters is enabled.
        /// </summary>
        public static bool PerformanceCountersEnabled { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the performance warnings is enabled.
        /// </summary>
        public static bool PerformanceWarningsEnabled { get; internal set; }

        /// <summary>
        /// Gets or sets the settings last load time.
        /// </summary>
        public static long LastSettingsLoad { get; set; }

        /// <summary>
        /// Gets or sets the settings last update time.
        /// </summary>
        public static long LastSettingsUpdate { get; set; }

        /// <summary>
        /// Gets a value indicating whether to avoid diagnostic exception tracking
        /// </summary>
        public static bool AvoidTrackingExceptions { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a web site is running 
        /// </summary>
        public static bool IsRunningOnWeb { get; private set; }

        /// <summary>
        /// Gets index to use to target.
        /// </summary>
        public static string TargetIndex { get; internal set; }

        /// <summary>
        /// Gets or sets the default diagnostics settings serialized as json
        /// </summary>
        public static string DefaultDiagnosticsSettings { get; set; }

        /// <summary>
        /// Gets or sets type of serializer type to use for sending diagnostic information to the targeted storage service
        /// </summary>
        public static string SerializerType { get; set; }

        /// <summary>
        /// Gets or sets type of diagnostic storage
        /// </summary>
        public static string StorageType { get; set; }

        /// <summary>
        /// Gets name of the diagnostics storage to use
        /// </summary>
        public static string StorageName { get; private set; }

        /// <summary>
        /// Gets the name of the diagnostic tracker to use
        /// </summary>
        public static string Tracker { get; private set; }

        /// <summary>
        /// Gets the diagnostics warnings path
        /// </summary>
        public static string WarningsFolder { get; private set; }

        /// <summary>
        /// Gets the error logs folder path
        /// </summary>
        public static string ErrorLogsFolderPath
        {
            get
            {
                // This is read from the settings on every access, so a change to UploadPath moves
                // the SQLite error database right away.
                return CSettingsFactory.Settings["UploadPath"];
            }
        }

        /// <summary>
        /// Gets a value indicating an user configured instance of diagnostics settings
        /// </summary>
        internal static UserSettings UserSettings { get; private set; }

        /// <summary>
        /// Gets the break text.
        /// </summary>
        public static byte[] BreakBytes { get; private set; }

        /// <summary>
        /// Gets the machine name.
        /// </summary>
        public static string MachineName { get; private set; }

        /// <summary>
        /// Gets the source type.
        /// </summary>
        public static SourceType SourceType { get; private set; }

        /// <summary>
        /// Gets the source id, node (web cluster id or scheduler clusterid) identifier.
        /// </summary>
        public static string SourceID { get; private set; }

        /// <summary>
        /// Gets or sets the name of the project for back office or cloud solutions.
        /// </summary>
        public static string ProjectName { get; set; }

        /// <summary>
        /// Gets scaleset if it's in Cloud.
        /// </summary>
        public static string ScaleSet { get; private set; }

        /// <summary>
        /// Gets the ip address.
        /// </summary>
        public static string IPAddress { get; private set; }

        /// <summary>
        /// Gets the logging time.
        /// </summary>
        public static int LoggingTime { get; private set; }

        /// <summary>
        /// Gets the logging size limit.
        /// </summary>
        public static long LoggingSizeLimit { get; private set; }

        /// <summary>
        /// Gets the unique source type prefix.
        /// </summary>
        public static string SourceTypePrefix
        {
            get
            {
                // Identify the source type prefix to be used
                if (SourceType == SourceType.WebApplication)
                {
                    return "WEB";
                }
                else if (SourceType == SourceType.Scheduler)
                {
                    return "SCH";
                }
                else
                {
                    // Other source types use the first three characters of their enum name. This
                    // requires every name to have at least three characters, or Substring throws.
                    return SourceType.ToString().Substring(0, 3);
                }
            }
        }

        /// <summary>
        /// Gets the diagnostics file system local root path for storing Text Log and Error Log files
        /// </summary>
        public static string FileSystemPath { get; private set; }

        /// <summary>
        /// Gets the Event Hub Connection string
        /// </summary>
        public static string EventHubConnection { get; private set; }

        /// <summary>
        /// Gets the Event Hub Namespace.
        /// </summary>
        public static string EventHubNamespace { get; private set; }

        /// <summary>
        /// Gets the Event Hub Time to live.
        /// </summary>
        public static double EventHubTtl { get; private set; }

        /// <summary>
        /// Gets the key for send to event hub.
        /// </summary>
        public static string EventHubSenderKey { get; private set; }

        /// <summary>
        /// Gets the Name key for send to event hub.
        /// </summary>
        public static string EventHubSenderKeyName { get; private set; }

        /// <summary>
        /// Gets Redis password
        /// </summary>
        public static string RedisPassword { get; private set; }

        /// <summary>
        /// Gets Redis Host address.
        /// </summary>
        public static string RedisHost { get; private set; }

        /// <summary>
        /// Gets Redis port.
        /// </summary>
        public static int RedisPort { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the Redis server uses SSL. If Redis exposes the service through "azure port forwarding" you may have to disable this option.
        /// </summary>
        public static bool RedisUseSSL { get; private set; }

        /// <summary>
        /// Gets or sets the Blob storage account connection string. Should contain the connection to the container used to store diagnostic data.
        /// </summary>
        public static string BlobStorageAccountConnection { get; set; }

        /// <summary>
        /// Gets the blob container name that stores diagnostics-related data in a blob storage account.
        /// </summary>
        public static string TargetBlobContainerName { get; private set; }

        /// <summary>
        /// Gets or sets the workspace id for OMS.
        /// </summary>
        public static string OMSWorkspaceId { get; set; }

        /// <summary>
        /// Gets or sets the shared access key id for OMS Workspace.
        /// </summary>
        public static string OMSSharedKey { get; set; }

        /// <summary>
        /// Gets or sets the name of the log for the diagnostics.
        /// </summary>
        public static string OMSLogName { get; set; }

        /// <summary>
        /// Gets or sets the refresh time for processing records from the Log folder-file in the filesystem.
        /// </summary>
        public static double LogMaintenanceTime { get; set; } = 1440;

        /// <summary>
        /// Gets or sets the default log retention time in minutes. Indicates how long Diagnostics events will be be kept in the file system in minutes.
        /// </summary>
        public static double LogRetentionTime { get; set; } = 10080;

        /// <summary>
        /// Lock used while the settings are being loaded
        /// </summary>
        public static object LoadingLock = new object();

        /// <summary>
        /// a value indicating whether the web or scheduler application diagnostics is being run
        /// </summary>
        /// <returns>is running web</returns>
        private static bool RunningOnWeb()
        {
            // Get current process name
            string currentProcess = Process.GetCurrentProcess().ProcessName;

            // Only w3wp and aspnet_wp count as web here. The static constructor's check also
            // accepts IIS Express and the scheduler, so under IIS Express this returns false.
            return (string.Equals(currentProcess, "w3wp", StringComparison.InvariantCultureIgnoreCase) || string.Equals(currentProcess, "aspnet_wp", StringComparison.InvariantCultureIgnoreCase));
        }

        private static string ValidateBlobContainerName(string blobContainerName)
        {
            // A null or empty name throws at once, before the character checks run.
            if (string.IsNullOrEmpty(blobContainerName))
            {
                throw new Exception("A blob container needs a not null string with lenght grater than two characters");
            }

            StringBuilder validationErrors = new StringBuilder();
            StringBuilder targetBlobCleaned = new StringBuilder();

            // Remove all non alphanumeric characters
            for (int i = 0; i < blobContainerName.Length; ++i)
            {
                // Only letters, digits and '-' are kept and everything else is dropped. Example:
                // "My_Proj.01" becomes "myproj01".
                if (char.IsLetterOrDigit(blobContainerName[i]) || blobContainerName[i] == '-')
                {
                    targetBlobCleaned.Append(blobContainerName[i]);
                }
            }

            // Container names must be lowercase, so the name is lowered after cleaning. ToLower
            // uses the current culture.
            string finalContainerName = targetBlobCleaned.ToString().ToLower();

            // Check for name length length between 3 and 63 characters
            if (finalContainerName.Length < 3 || finalContainerName.Length > 63)
            {
                validationErrors.AppendLine("The blob container name should have a lenght between 3 and 63 characters");
            }

            // Verify character
            if (!char.IsLetter(finalContainerName[0]) && !char.IsNumber(finalContainerName[0]))
            {
                validationErrors.AppendLine("The target blob container should start with a letter or number");
            }

            if (finalContainerName.IndexOf("--") != -1)
            {
                validationErrors.AppendLine("In the target blob container every dash (-) character must be immediately preceded and followed by a letter or number; consecutive dashes are not permitted in container names");
            }

            // All rule failures are gathered and reported together in one exception.
            if (validationErrors.Length > 0)
            {
                validationErrors.AppendLine("If no blob container name has been specified the TargetIndex configuration will be used.");
                throw new Exception(validationErrors.ToString());
            }

            return finalContainerName;
        }

        /// <summary>
        /// Loads Diagnostic settings from the SettingsFactory into the static references.
        /// </summary>
        internal static void Load()
        {
            // Load can be called again from SynchronizeSettings. The lock stops two reloads from
            // interleaving the static fields.
            lock (LoadingLock)
            {
                // First, we mark as disabled to all the operations like flushes or maintenance jobs
                DiagnosticsEnabled = false;

                // This must run first because UserSettings is read at the end. If the catalog read
                // fails, UserSettings keeps its earlier value, which may be null on the very first
                // load.
                LoadSettingsFromDatabase();

                // This must run before LoadGeneralSettings because the default Tracker depends on
                // IsRunningOnWeb.
                LoadInfrastructureSettings();

                LoadGeneralSettings();

                // Retrieve settings according to a specific storage service
                StorageName = CSettingsFactory.GetValue("DiagnosticsStorageName", string.Empty);

                LoadLoggingSettings();

                // The switch is case-sensitive. An unknown or differently cased value falls back
                // to the file system.
                switch (StorageType)
                {
                    case "FILESYSTEM":
                        LoadFileSystemSettings();
                        break;
                    case "APPENDBLOB":
                        LoadBlobStorageSettings();
                        break;
                    case "EVENTHUB":
                        LoadEventHubSettings();
                        break;
                    case "OMS":
                        LoadOMSSettings();
                        break;
                    case "REDIS":
                        LoadRedisSettings();
                        break;
                    default:
                        LoadFileSystemSettings();
                        break;
                }

                // Apply global setting combined with userwise settings for diagnostics
                DiagnosticsEnabled = CSettingsFactory.GetBoolean("DiagnosticsEnabled", true) & (UserSettings != null && UserSettings.DiagnosticsEnabled);
                ErrorLogsEnabled = CSettingsFactory.GetBoolean("DiagnosticsErrorLogsEnabled", true) & (UserSettings != null && UserSettings.ErrorLogsEnabled);
                PerformanceWarningsEnabled = CSettingsFactory.GetBoolean("DiagnosticsPerfWarningsEnabled", true) & (UserSettings != null && UserSettings.PerformanceWarningsEnabled);
                PerformanceCountersEnabled = CSettingsFactory.GetBoolean("DiagnosticsPerfCountersEnabled", true) & (UserSettings != null && UserSettings.PerformanceCountersEnabled);

                // Start needed background tasks
                PrirenorDiagnostics.StartBackgroundServices();

                // This time is compared with catalog update times in SynchronizeSettings to decide
                // whether to reload.
                LastSettingsLoad = DateTime.UtcNow.Ticks;
            }
        }

        /// <summary>
        /// Load general settings.
        /// </summary>
        private static void LoadGeneralSettings()
        {
            // Retrieve common configuration settings
            TargetIndex = CSettingsFactory.GetValue("TargetIndex", "prirenor_evt");
            SerializerType = CSettingsFactory.GetValue("DefaultSerializerType", "JSON").ToUpper();
            // Cloud hosts default to append-blob storage and others to the file system.
            StorageType = CSettingsFactory.GetValue("DefaultStorageType", PrirenorDiagnostics.IsCloud() ? "APPENDBLOB" : "FILESYSTEM");
            Tracker = CSettingsFactory.GetValue("DiagnosticTracker", IsRunningOnWeb ? "WEB" : "STANDALONE");
            Tracker = Tracker.ToUpper();

            // Force to refresh tracking content using current DiagnosticSettings.Tracker valueSource
            TrackingContextProvider.InitializeProvider(false);

            // This must run after the provider is re-initialised so it picks up the Tracker just
            // set.
            SourceType = TrackingContextProvider.GetCurrentContext().SourceType;

            PerformanceCountersEnabled = CSettingsFactory.GetBoolean("UsePerformanceCounters", false);

            // If global diagnostics flag is false, there is no reason to enable PerformanceCounters
            PerformanceCountersEnabled &= DiagnosticsEnabled;

            ProjectName = CSettingsFactory.GetValue("CloudCustomerProjectName", string.Empty);
        }

        /// <summary>
        /// Load loggin settings.
        /// </summary>
        private static void LoadLoggingSettings()
        {
            LoggingTime = CSettingsFactory.GetValue("LoggingTime", 60);
            // The default of 26214400 bytes is 25 MiB.
            LoggingSizeLimit = CSettingsFactory.GetValue("LoggingSizeLimit", 26214400L);
        }

        /// <summary>
        /// Load infrastructure settings.
        /// </summary>
        private static void LoadInfrastructureSettings()
        {
            // Retrieve service settings shared across all storage services. i.e. Azure role
            BreakBytes = Encoding.UTF8.GetBytes(Environment.NewLine);
            MachineName = Environment.MachineName;

            // Check if we are in the Cloud - INTERNAL USE ONLY.
            ScaleSet = Environment.GetEnvironmentVariable("PrirenorLBCloud");

            // Check the IP address
            IPAddress = Dns.GetHostAddresses(Dns.GetHostName()).Where(a => a.AddressFamily == AddressFamily.InterNetwork).Count() > 0 ? Dns.GetHostAddresses(Dns.GetHostName()).Where(a => a.AddressFamily == AddressFamily.InterNetwork).ElementAt(0).ToString() : string.Empty;

            IsRunningOnWeb = RunningOnWeb();

            // Check source type is a web... otherwise we are running on a scheduler
            if (IsRunningOnWeb)
            {
                // If no cluster id is configured, the process id is used, which changes whenever
                // the process restarts.
                SourceID = System.Configuration.ConfigurationManager.AppSettings["WebClusterID"] != null ? System.Configuration.ConfigurationManager.AppSettings["WebClusterID"] : Process.GetCurrentProcess().Id.ToString();
            }
            else
            {
                SourceID = System.Configuration.ConfigurationManager.AppSettings["SchedulerClusterID"] != null ? System.Configuration.ConfigurationManager.AppSettings["SchedulerClusterID"] : Process.GetCurrentProcess().Id.ToString();
            }
        }

        /// <summary>
        /// Load eventhub settings.
        /// </summary>
        private static void LoadEventHubSettings()
        {
            EventHubConnection = CSettingsFactory.GetValue("EventHubConnection", string.Empty);

            EventHubSenderKeyName = CSettingsFactory.GetValue("EventHubSenderKeyName", string.Empty);

            EventHubSenderKey = CSettingsFactory.GetValue("EventHubSenderKey", string.Empty);

            EventHubNamespace = CSettingsFactory.GetValue("EventHubNamespace", string.Empty);

            EventHubTtl = CSettingsFactory.GetValue("EventHubTtl", (double)0);
        }

        /// <summary>
        /// Load filesystem settings.
        /// </summary>
        private static void LoadFileSystemSettings()
        {
            // The current values act as defaults, so a reload without these settings keeps
            // whatever was loaded before.
            LogRetentionTime = CSettingsFactory.GetValue("DiagnosticsLogsRetentionTime", LogRetentionTime);

            LogMaintenanceTime = CSettingsFactory.GetValue("DiagnosticsMaintenanceTime", LogMaintenanceTime);

            FileSystemPath = CSettingsFactory.GetValue("FileSystemPath", string.Empty);

            string diagnosticsPath = Path.Combine(ErrorLogsFolderPath, "Diagnostics");
            string warningsPath = Path.Combine(diagnosticsPath, "Warnings");

            if (string.IsNullOrEmpty(FileSystemPath))
            {
                if (!string.IsNullOrEmpty(StorageName))
                {
                    FileSystemPath = StorageName;
                }
                else
                {
                    // If there is no specified diagnostics path, then we will use the following path: RootPath/Uploads/Diagnostics/{MachineName}
                    FileSystemPath = Path.Combine(diagnosticsPath, MachineName);
                }
            }

            // Only the Diagnostics and Warnings folders are created here. FileSystemPath is not.
            if (!Directory.Exists(diagnosticsPath))
            {
                Directory.CreateDirectory(diagnosticsPath);
            }

            if (!Directory.Exists(warningsPath))
            {
                Directory.CreateDirectory(warningsPath);
            }

            // WarningsFolder is always the uploads Warnings folder, whatever FileSystemPath is set
            // to.
            WarningsFolder = warningsPath;
        }

        /// <summary>
        /// Load blobstorage settings.
        /// </summary>
        private static void LoadBlobStorageSettings()
        {
            // Retrieve blob settings, including target blob, account, keys and others.
            BlobStorageAccountConnection = CSettingsFactory.GetValue("DiagnosticsBlobStorageAccount", string.Empty);
            string prefix = DatabaseHelper.GetEnvironmentPrefix();
            string projectName = string.Empty;
            if (string.IsNullOrEmpty(ProjectName))
            {
                projectName = "DEFAULT";
            }
            else
            {
                projectName = ProjectName;
            }

            // With no environment prefix, the project name is dropped and TargetIndex becomes the
            // default container. Otherwise it is project-prefix, for example "DEFAULT-dev".
            if (string.IsNullOrEmpty(prefix))
            {
                projectName = TargetIndex;
            }
            else
            {
                projectName = projectName + "-" + prefix;
            }

            TargetBlobContainerName = CSettingsFactory.GetValue("DiagnosticsTargetBlobContainerName", projectName);
            // The configured or default name is cleaned and checked, and an invalid name throws
            // out of Load.
            TargetBlobContainerName = ValidateBlobContainerName(TargetBlobContainerName);
        }

        /// <summary>
        /// Load OMS settings.
        /// </summary>
        private static void LoadOMSSettings()
        {
            OMSWorkspaceId = CSettingsFactory.GetValue("OMSWorkspaceId", string.Empty);
            OMSSharedKey = CSettingsFactory.GetValue("OMSSharedKey", string.Empty);

            if (string.IsNullOrEmpty(OMSWorkspaceId) || string.IsNullOrEmpty(OMSSharedKey))
            {
                /* If we have not configured articles for send log to OMS, we clear all to use remote diagnostics without OMS.
                 * Let assume that if we configured OMSWorkspaceId but we haven't OMSSharedKey, is a configuration error and we shouldn't send any logs
                 * */
                string empty = string.Empty;
                OMSSharedKey = empty;
                OMSWorkspaceId = empty;
                OMSLogName = empty;
            }

            OMSLogName = CSettingsFactory.GetValue("OMSLogName", "PrirenorDiagnostics");
        }

        /// <summary>
        /// Load Redis cache settings.
        /// </summary>
        private static void LoadRedisSettings()
        {
            RedisPassword = CSettingsFactory.GetValue("RedisPassword", string.Empty);
            RedisHost = CSettingsFactory.GetValue("RedisHost", string.Empty);
            RedisPort = CSettingsFactory.GetValue("RedisPort", 6380);
            RedisUseSSL = CSettingsFactory.GetBoolean("RedisUseSSL", true);
            AvoidTrackingExceptions = CSettingsFactory.GetBoolean("AvoidTrackingExceptions", false);
        }

        /// <summary>
        /// Load settings from database.
        /// </summary>
        private static void LoadSettingsFromDatabase()
        {
            string currentSettings = string.Empty;

            // Check in the database if we have the settings already, if not generate the default one and store it
            DatabaseHelper.BeginTransaction();
            try
            {
                currentSettings = DatabaseHelper.QueryDiagnosticsSettings();
                if (string.IsNullOrEmpty(currentSettings))
                {
                    currentSettings = DatabaseHelper.CreateDiagnosticsSettings();
                }

                DatabaseHelper.Commit();

                // UserSettings is replaced only after a successful commit.
                UserSettings = new UserSettings(currentSettings);
            }
            catch (Exception e)
            {
                DatabaseHelper.Rollback();
                PrirenorDiagnostics.AttemptExceptionLog("Unable to load catalog-based diagnostics configuration" + "\n" +
                                "Encountered " + e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Load a settings change from the catalog
        /// </summary>
        /// <param name="updateTimeStampText">utc datetime ticks of an update in the catalog</param>
        internal static void SynchronizeSettings(string updateTimeStampText)
        {
            // The text must be invariant-format tick digits, or Parse throws.
            long updateTimeStamp = long.Parse(updateTimeStampText, CultureInfo.InvariantCulture);

            // A reload happens only when the catalog changed after this server last loaded, which
            // avoids reloading because of its own updates.
            if (updateTimeStamp > LastSettingsLoad)
            {
                // If a settings update has occured even when this server was up, reload the settings to align with the current global one
                Load();
            }
        }

        /// <summary>
        /// User settings where update from web
        /// </summary>
        /// <param name="settingsJson">settings in json format</param>
        internal static void Update(string settingsJson)
        {
            // Both stamps are set to the same moment, so this server's own update does not trigger
            // a reload through SynchronizeSettings.
            long timestamp = DateTime.UtcNow.Ticks;
            LastSettingsUpdate = timestamp;
            LastSettingsLoad = timestamp;

            JObject parsedUserSettings = JObject.Parse(settingsJson);
            UserSettings.UpdateUserSettings(parsedUserSettings, true);

            // Reassign direct properties
            ErrorLogsEnabled = UserSettings.ErrorLogsEnabled;
            PerformanceCountersEnabled = UserSettings.PerformanceCountersEnabled;
            PerformanceWarningsEnabled = UserSettings.PerformanceWarningsEnabled;

            // Background services are started before the flag is raised, so they exist by the time
            // diagnostics are enabled.
            if (UserSettings.DiagnosticsEnabled)
            {
                // Start not running background services just in case.
                PrirenorDiagnostics.StartBackgroundServices();
            }

            DiagnosticsEnabled = UserSettings.DiagnosticsEnabled;
        }

        /// <summary>
        /// Allows to override diagnostics tracker.
        /// </summary>
        /// <param name="trackerName">tracker name WEB or STANDALONE</param>
        public static void OverrideTracker(string trackerName)
        {
            Tracker = trackerName;

            // Force to refresh tracking content using current DiagnosticSettings.Tracker valueSource
            TrackingContextProvider.InitializeProvider(true);

            SourceType = TrackingContextProvider.GetCurrentContext().SourceType;
        }
    }
}
