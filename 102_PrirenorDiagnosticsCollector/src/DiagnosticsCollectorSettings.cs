/*
 * Holds the collector's process-wide configuration in static fields, filled by the static
 * constructor from the application's appSettings and exposed through static properties.
 * LoadSettings reads each key and falls back to a default when the key is missing or empty. It
 * derives some values from others: the source id and tracker kind depend on whether the host
 * process is an ASP.NET worker, and several switches are ANDed with DiagnosticsEnabled, so that
 * flag is read before them. Some sections keep a value that is already set, so calling
 * LoadSettings again with another collection replaces earlier values only in part.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace Prirenor.Diagnostics.Collector
{
	public class DiagnosticsCollectorSettings
	{
		#region Readonly Variables
		/// <summary>
		/// Runs before the first use of any static member, so every property already holds loaded
		/// values without an explicit call.
		/// </summary>
		static DiagnosticsCollectorSettings()
		{
			LoadSettings(ConfigurationManager.AppSettings);
		}

		#endregion

		/// <summary>
		/// Each section reads its keys on its own. SettingsServicePort, LoggingTime and
		/// LoggingSizeLimit use Parse, so non-numeric text there throws FormatException; during the
		/// static constructor that leaves the type unusable.
		/// </summary>
		public static void LoadSettings(NameValueCollection loadedSettings)
		{
			// Line-break bytes used as record separators by the storages; on Windows this is CR
			// LF, two bytes.
			breakBytes = System.Text.Encoding.UTF8.GetBytes(Environment.NewLine);

			machinename = Environment.MachineName;

			scaleset = Environment.GetEnvironmentVariable("PrirenorLBCloud");

			// Takes the first IPv4 address of the host, or an empty string when it has none.
			ipaddress = Dns.GetHostAddresses(Dns.GetHostName()).Where(addr => addr.AddressFamily == AddressFamily.InterNetwork).Count() > 0 ? Dns.GetHostAddresses(Dns.GetHostName()).Where(addr => addr.AddressFamily == AddressFamily.InterNetwork).ElementAt(0).ToString() : string.Empty;

			runningonweb = RunningOnWeb();

			// Web workers are identified by WebClusterID and other hosts by SchedulerClusterID;
			// without the key the process id is used, so each process reports its own id.
			if ((runningonweb))
				sourceid = loadedSettings["WebClusterID"] != null ? loadedSettings["WebClusterID"] : Process.GetCurrentProcess().Id.ToString();
			else
				sourceid = loadedSettings["SchedulerClusterID"] != null ? loadedSettings["SchedulerClusterID"] : Process.GetCurrentProcess().Id.ToString();


			// An empty or missing TargetIndex falls back to "prirenor_evt", which also feeds the
			// blob container name further down.
			string temptargetindex = loadedSettings["TargetIndex"];
			if (!string.IsNullOrEmpty(temptargetindex))
				targetindex = temptargetindex;
			else
				targetindex = "prirenor_evt";

			#region DiagnosticsEnabled

			// Read only while still false, so once diagnostics are enabled, by configuration or
			// through the property setter, a later load cannot turn them off. An unparsable value
			// leaves the field false, because TryParse writes false on failure.
			if (diagnosticsEnabled == false)
			{
				string strDiagnosticsEnabled = loadedSettings["DiagnosticsEnabled"];
				if (!string.IsNullOrEmpty(strDiagnosticsEnabled))
					bool.TryParse(strDiagnosticsEnabled, out diagnosticsEnabled);
			}
			#endregion

			#region DefaultSerializerType
			// Kept when already set; otherwise it is read, defaulted to JSON and upper-cased, so a
			// configured "json" is stored as "JSON".
			if (string.IsNullOrEmpty(defaultSerializerType))
				defaultSerializerType = loadedSettings["DefaultSerializerType"];
			if (string.IsNullOrEmpty(defaultSerializerType))
			{
				defaultSerializerType = "JSON";
			}
			defaultSerializerType = defaultSerializerType.ToUpper();
			#endregion

			#region DefaultStorageType

			// Kept when already set; unlike the serializer type it is stored with its configured
			// casing.
			if (string.IsNullOrEmpty(defaultStorageType))
			{
				defaultStorageType = loadedSettings["DefaultStorageType"];
				if (string.IsNullOrEmpty(defaultStorageType))
				{
					defaultStorageType = "FILESYSTEM";
				}
			}

			#endregion

			#region Storage Name

			diagnosticsStorageName = loadedSettings["DiagnosticsStorageName"];
			if (string.IsNullOrEmpty(diagnosticsStorageName))
				diagnosticsStorageName = string.Empty;

			// Falls back to the storage name, then to a prefix in the temp folder ending in the
			// machine name and a dash; callers append suffixes to this prefix, as ServerListener's
			// trace file does.
			filesystempath = loadedSettings["FileSystemPath"];
			if (string.IsNullOrEmpty(filesystempath))
			{
				if (!string.IsNullOrEmpty(diagnosticsStorageName))
					filesystempath = diagnosticsStorageName;
				else
					filesystempath = System.IO.Path.GetTempPath() + "\\" + machinename + "-";
			}

			#endregion

			#region RaiseSettingsService
			// On by default outside a web worker and overridable by the key; it is then forced off
			// when diagnostics are disabled. An unparsable key value yields false.
			raiseSettingsService = !runningonweb;

			if (loadedSettings["RaiseSettingsService"] != null)
				bool.TryParse(loadedSettings["RaiseSettingsService"], out raiseSettingsService);

			raiseSettingsService &= diagnosticsEnabled;
			#endregion

			#region SettingsServicePort
			// Port for the settings TCP service; 7754 when the key is absent or empty.
			settingsServicePort = (string.IsNullOrEmpty(loadedSettings["SettingsServicePort"]) ? 7754 : int.Parse(loadedSettings["SettingsServicePort"]));
			#endregion

			#region EventHubParams
			eventHubConnection = loadedSettings["EventHubConnection"];
			senderKeyName = loadedSettings["EventHubSenderKeyName"];
			senderKey = loadedSettings["EventHubSenderKey"];
			eventHubNamespace = loadedSettings["EventHubNamespace"];
			// A missing TTL is 0, and an unparsable one also becomes 0 through TryParse.
			if (string.IsNullOrEmpty(loadedSettings["EventHubTtl"]))
				eventHubTtl = 0;
			else
				double.TryParse(loadedSettings["EventHubTtl"], out eventHubTtl);

			#endregion

			#region AnalyticsParams
			facetFlowBaseUrl = loadedSettings["FacetFlowBaseUrl"];
			facetFlowKey = loadedSettings["FacetFlowKey"];
			#endregion

			#region Diagnostics Backup Parameters
			// The defaults are 60 for LoggingTime and 25 MB (26,214,400 bytes) for
			// LoggingSizeLimit; a value that is present but empty or non-numeric makes Parse
			// throw.
			loggingTime = (loadedSettings["LoggingTime"] != null ? int.Parse(loadedSettings["LoggingTime"]) : 60);

			loggingSizeLimit = 1024 * 1024 * 25;
			if (loadedSettings["LoggingSizeLimit"] != null)
				loggingSizeLimit = long.Parse(loadedSettings["LoggingSizeLimit"]);
			#endregion

			#region Diagnostic Tracker
			// An explicit value is upper-cased; otherwise the tracker kind follows the host: WEB
			// inside a web worker, STANDALONE elsewhere.
			diagnosticTracker = loadedSettings["DiagnosticTracker"];
			if (string.IsNullOrEmpty(diagnosticTracker))
			{
				if (runningonweb)
					diagnosticTracker = "WEB";
				else
					diagnosticTracker = "STANDALONE";
			}
			else
				diagnosticTracker = diagnosticTracker.ToUpper();
			#endregion

			#region Performance Counters
			// Reset before parsing, so a reload without the key turns counters off; the result is
			// also gated by diagnosticsEnabled.
			useperformancecounters = false;
			string strUsePerformanceCounters = loadedSettings["UsePerformanceCounters"];
			if (!string.IsNullOrEmpty(strUsePerformanceCounters))
				bool.TryParse(strUsePerformanceCounters, out useperformancecounters);

			useperformancecounters &= diagnosticsEnabled;
			#endregion

			#region BlobStorage parameters
			BlobStorageAccountConnection = loadedSettings["BlobStorageAccount"];

			// Must run after targetindex is set, since the TargetIndex property is the fallback
			// source. The name is normalized by ValidateBlobContainerName, which throws on names
			// it cannot accept; e.g. the default "prirenor_evt" becomes "prirenorevt".
			if (string.IsNullOrEmpty(loadedSettings["TargetBlobContainerName"]))
				targetblobcontainername = ValidateBlobContainerName(DiagnosticsCollectorSettings.TargetIndex);
			else
				targetblobcontainername = ValidateBlobContainerName(loadedSettings["TargetBlobContainerName"]);
			#endregion
			
			#region Settings Folder
			diagnosticsettingsfolder = loadedSettings["DiagnosticSettingsFolder"];
			if (string.IsNullOrEmpty(diagnosticsettingsfolder))
				diagnosticsettingsfolder = System.IO.Path.GetTempPath();
			#endregion

			#region OMSParameters
			// The workspace id and key are taken from settings only while either one is still
			// empty, and only as a pair: if either key is missing, all three values are cleared.
			// The log name is then set unconditionally, so the cleared value is replaced.
			if (string.IsNullOrEmpty(DiagnosticsCollectorSettings.OMSWorkspaceId) || string.IsNullOrEmpty(DiagnosticsCollectorSettings.OMSSharedKey))
			{
				if (string.IsNullOrEmpty(loadedSettings["OMSWorkspaceId"]) || string.IsNullOrEmpty(loadedSettings["OMSSharedKey"]))
				{
					DiagnosticsCollectorSettings.OMSSharedKey = DiagnosticsCollectorSettings.OMSWorkspaceId = DiagnosticsCollectorSettings.OMSLogName = string.Empty;
				}
				else
				{
					DiagnosticsCollectorSettings.OMSWorkspaceId = loadedSettings["OMSWorkspaceId"];
					DiagnosticsCollectorSettings.OMSSharedKey = loadedSettings["OMSSharedKey"];
				}
			}

			DiagnosticsCollectorSettings.OMSLogName = string.IsNullOrEmpty(loadedSettings["OMSLogName"]) ? "PrirenorDiagnostics" : loadedSettings["OMSLogName"];
			#endregion

			#region Redis cache connection
			// The port defaults to 6380 and SSL to true when the key is missing or unparsable.
			// TryParse writes into the field first, which is why the fallback assignment follows
			// it.
			DiagnosticsCollectorSettings.redispassword = loadedSettings["RedisPassword"];
			DiagnosticsCollectorSettings.redishost = loadedSettings["RedisHost"];
			string redisport = loadedSettings["RedisPort"];
			if (string.IsNullOrEmpty(redisport) || !int.TryParse(redisport, out DiagnosticsCollectorSettings.redisport))
				DiagnosticsCollectorSettings.redisport = 6380;
			string redisUseSsl = loadedSettings["RedisUseSSL"];
			if (string.IsNullOrEmpty(redisUseSsl) || !bool.TryParse(redisUseSsl, out DiagnosticsCollectorSettings.redisusessl))
				DiagnosticsCollectorSettings.redisusessl = true;
			#endregion

			#region Avoid tracking exceptions
			// A missing or unparsable value means false.
			string avoidTrackingExceptions = loadedSettings["AvoidTrackingExceptions"];
			if (string.IsNullOrEmpty(avoidTrackingExceptions) || !bool.TryParse(avoidTrackingExceptions, out DiagnosticsCollectorSettings.avoidtrackingexceptions))
				DiagnosticsCollectorSettings.avoidtrackingexceptions = false;
			#endregion
		}

		private static byte[] breakBytes = null;

		private static string machinename;
		private static string sourceid;
		/// <summary>
		/// LoadSettings never sets this; it stays null until ProjectName is assigned.
		/// </summary>
		private static string projectname;
		private static string scaleset;
		private static string ipaddress;

		private static bool diagnosticsEnabled;
		private static string defaultSerializerType;
		private static string defaultStorageType;
		private static string diagnosticsStorageName;

		private static bool raiseSettingsService;
		private static int settingsServicePort;

		//Diagnostics Storage Settings
		private static int loggingTime;
		private static long loggingSizeLimit;

		//Diagnostic Tracker
		private static string diagnosticTracker;

		//Analytics
		private static string facetFlowKey;
		private static string facetFlowBaseUrl;

		//EventHub Sender
		private static string eventHubConnection;
		private static string eventHubNamespace;
		private static double eventHubTtl;
		private static string senderKey;
		private static string senderKeyName;

		//Performance Counters
		private static bool useperformancecounters = false;

		//Diagnostic Settings Folder
		private static string diagnosticsettingsfolder = string.Empty;

		//Redis cache connection
		private static string redispassword;
		private static string redishost;
		private static int redisport;
		private static bool redisusessl;

		//Index for any type of storage
		private static string targetindex;

		//File System Parameters
		private static string filesystempath;

		//Blob Storage Parameters
		private static string targetblobcontainername;

		//OMS Parameters
		private static string omsworkspaceid;
		private static string omssharedkey;
		private static string omslogname;

		//Function to retrieve settings programatically
		public static Func<string> GetSettings { get; set; }

		//Default event settings 
		public static string DefaultDiagnosticsSettings { get; set; }

		//Running on web
		private static bool runningonweb;

		//Avoid tracking exceptions
		private static bool avoidtrackingexceptions;

		#region Properties

		/// <summary>
		/// The bytes for fast serialization
		/// </summary>
		public static byte[] BreakBytes
		{
			get { return DiagnosticsCollectorSettings.breakBytes; }
		}

		/// <summary>
		/// Name of the current Machine
		/// </summary>
		public static string MachineName
		{
			get { return DiagnosticsCollectorSettings.machinename; }
		}

		/// <summary>
		/// Source Idenifier, it identifies the source of an Event: a WEB Cluster service or a Background Scheduler
		/// </summary>
		public static string SourceID
		{
			get { return DiagnosticsCollectorSettings.sourceid; }
		}

		/// <summary>
		/// The setter reinitializes TrackingContextProvider, so a runtime toggle, as
		/// EventLoggingFilter makes, reaches it; LoadSettings writes the field directly and does
		/// not trigger that.
		/// </summary>
		public static bool DiagnosticsEnabled
		{
			get { return diagnosticsEnabled; }
			set
			{
				diagnosticsEnabled = value;
				TrackingContextProvider.InitializeProvider();
			}
		}

		public static string DefaultSerializerType
		{
			get { return defaultSerializerType; }
		}

		public static string DefaultStorageType
		{
			get { return defaultStorageType; }
			set { defaultStorageType = value; }
		}

		public static string DiagnosticsStorageName
		{
			get { return diagnosticsStorageName; }
		}

		public static bool RaiseSettingsService
		{
			get { return raiseSettingsService; }
		}

		public static int SettingsServicePort
		{
			get { return settingsServicePort; }
		}

		public static int LoggingTime
		{
			get { return loggingTime; }
		}

		public static long LoggingSizeLimit
		{
			get { return loggingSizeLimit; }
		}

		public static string DiagnosticTracker
		{
			get { return diagnosticTracker; }
		}

		public static string FacetFlowKey
		{
			get { return facetFlowKey; }
		}

		public static string FacetFlowBaseUrl
		{
			get { return facetFlowBaseUrl; }
		}

		public static string EventHubConnection
		{
			get { return eventHubConnection; }
		}

		public static string EventHubNamespace
		{
			get { return eventHubNamespace; }
		}

		public static double EventHubTtl
		{
			get { return eventHubTtl; }
		}

		public static string SenderKey
		{
			get { return senderKey; }
		}

		public static string SenderKeyName
		{
			get { return senderKeyName; }
		}

		public static bool UsePerformanceCounters
		{
			get { return useperformancecounters; }
		}

		/// <summary>
		/// EventLoggingFilter reads and writes its settings file in this folder, so a change
		/// affects only filters created afterwards, such as after Restart.
		/// </summary>
		public static string DiagnosticSettingsFolder
		{
			get { return diagnosticsettingsfolder; }
			set { diagnosticsettingsfolder = value; }
		}

		public static string RedisPassword
		{
			get { return redispassword; }
		}

		public static string RedisHost
		{
			get { return redishost; }
		}

		public static int RedisPort
		{
			get { return redisport; }
		}

		public static bool RedisUseSSL
		{
			get { return redisusessl; }
		}

		/// <summary>
		/// Changing this later does not recompute TargetBlobContainerName, which was derived from
		/// the value at load time.
		/// </summary>
		public static string TargetIndex
		{
			get { return targetindex; }
			set { targetindex = value; }
		}

		/// <summary>
		/// Holds the raw BlobStorageAccount setting and has no default.
		/// </summary>
		public static string BlobStorageAccountConnection { get; set; }

		public static string FileSystemPath
		{
			get { return filesystempath; }
		}

		public static string TargetBlobContainerName
		{
			get { return targetblobcontainername; }
		}

		public static bool IsRunningOnWeb
		{
			get { return runningonweb; }
		}

		public static bool AvoidTrackingExceptions
		{
			get { return avoidtrackingexceptions; }
		}

		public static string OMSWorkspaceId
		{
			get { return omsworkspaceid; }
			set { omsworkspaceid = value; }
		}

		public static string OMSSharedKey
		{
			get { return omssharedkey; }
			set { omssharedkey = value; }
		}

		public static string OMSLogName
		{
			get { return omslogname; }
			set { omslogname = value; }
		}
		#endregion

		#region Auxiliar Properties
		public static string ProjectName
		{
			get { return DiagnosticsCollectorSettings.projectname; }
			set { projectname = value; }
		}

		public static string ScaleSet
		{
			get { return scaleset; }
		}

		public static string IPAddress
		{
			get { return ipaddress; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// True only for the ASP.NET worker process names w3wp and aspnet_wp, compared without
		/// extension and case-insensitively.
		/// </summary>
		private static bool RunningOnWeb()
		{
			var currentprocess = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
			return (String.Equals(currentprocess, "w3wp", StringComparison.InvariantCultureIgnoreCase) ||
					String.Equals(currentprocess, "aspnet_wp", StringComparison.InvariantCultureIgnoreCase));
		}

		//From: https://msdn.microsoft.com/en-us/library/dd135715.aspx
		private static string ValidateBlobContainerName(string blobContainerName)
		{
			// Null or empty input throws before any filtering.
			if (string.IsNullOrEmpty(blobContainerName))
				throw new Exception("A blob container needs a not null string with lenght grater than two characters");

			StringBuilder exceptionMessages = new StringBuilder();
			StringBuilder containerNameWithOnlyLetters = new StringBuilder();

			// Drops every character that is not a letter, digit or dash, then lower-cases the
			// rest, so "My_Index.2" becomes "myindex2".
			for (int i = 0; i < blobContainerName.Length; i++)
			{
				if (Char.IsLetterOrDigit(blobContainerName[i]) || blobContainerName[i] == '-')
				{
					containerNameWithOnlyLetters.Append(blobContainerName[i]);
				}
			}

			string checkedBlobContainer = containerNameWithOnlyLetters.ToString().ToLower();

			// Every failed check appends a line, and all of them are thrown together in one
			// message.
			if (checkedBlobContainer.Length < 3 || checkedBlobContainer.Length > 63)
			{
				exceptionMessages.AppendLine("The blob container name should have a lenght between 3 and 63 characters");
			}

			// Since only letters, digits and dashes remain, this rejects names that start with a
			// dash, e.g. "-logs".
			if (!Char.IsLetter(checkedBlobContainer[0]) && !Char.IsNumber(checkedBlobContainer[0]))
			{
				exceptionMessages.AppendLine("The target blob container should start with a letter or number");
			}

			// Filtering can itself produce consecutive dashes, e.g. "a-_-b" becomes "a--b" and is
			// rejected.
			if (checkedBlobContainer.IndexOf("--") != -1)
			{
				exceptionMessages.AppendLine("In the target blob container every dash (-) character must be immediately preceded and followed by a letter or number; consecutive dashes are not permitted in container names");
			}

			if (exceptionMessages.Length > 0)
			{
				exceptionMessages.AppendLine("If no blob container name has been specified the TargetIndex configuration will be used.");

				throw new Exception(exceptionMessages.ToString());
			}

			// Returns the filtered, lower-cased name rather than the input.
			return checkedBlobContainer;
		}
		#endregion
	}
}
