/*
 * Keeps a per-event-type on/off switch and minimum duration that decide whether a DiagnosticEvent
 * is logged, backed by a JSON settings document. Construction calls Initialize, which, when
 * diagnostics are enabled, makes sure a settings file exists unless a GetSettings delegate
 * supplies the content, then loads it into a concurrent map. UpdateFilterSettings applies a JSON
 * change, such as one from SettingsListener, and rewrites the file on a background task. Restart
 * swaps the shared Default instance for a freshly loaded one.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Prirenor.UtilCommon.FileUtil;
using System.Threading.Tasks;
using Prirenor.Diagnostics.Collector.Properties;

namespace Prirenor.Diagnostics.Collector
{
	public class EventLoggingFilter
	{
		#region Properties
		/// <summary>
		/// Keyed by event type name; entries are replaced on load and edited in place on update.
		/// </summary>
		private ConcurrentDictionary<string, EventLoggingInfo> loggingfilter = new ConcurrentDictionary<string, EventLoggingInfo>();

		/// <summary>
		/// Created during type initialization, so DiagnosticsEnabled and the settings folder must
		/// already be in place when the type is first used.
		/// </summary>
		private static EventLoggingFilter _default = new EventLoggingFilter();

		public static EventLoggingFilter Default
		{
			get { return _default; }
		}
		#endregion

		#region Constructors
		public EventLoggingFilter()
		{
			this.Initialize();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Gets the logging filters in serialized format (JSON)
		/// </summary>
		/// <returns></returns>
		public JObject GetFilterSettings()
		{
			// The events object is the map serialized with its EventLoggingInfo values.
			return new JObject() { 
				{"diagnosticsenabled", DiagnosticsCollectorSettings.DiagnosticsEnabled},
				{"events", JObject.FromObject(this.loggingfilter)}
			};
		}

		/// <summary>
		/// Updates the filter settings from JSON
		/// </summary>
		/// <param name="settingsObject"></param>
		public void UpdateFilterSettings(JObject settingsObject)
		{
			//Only if diagnostics are enabled you can set anything here.
			if (!DiagnosticsCollectorSettings.DiagnosticsEnabled)
				return;

			// Applied before the events, so a request that disables diagnostics still updates the
			// map in memory, but the background write then returns early and nothing is saved;
			// later updates are ignored until diagnostics are enabled again.
			DiagnosticsCollectorSettings.DiagnosticsEnabled = settingsObject.Value<bool>("diagnosticsenabled");
			JObject filtersiondata = settingsObject.Value<JObject>("events");
			foreach (var evnt in filtersiondata.Properties())
			{
				//If the event is not registered already, create the info.
				if (!this.loggingfilter.ContainsKey(evnt.Name))
				{
					// An unknown event is added enabled with threshold -1, and both values are
					// then overwritten from the request.
					EventLoggingInfo newnf = new EventLoggingInfo() { EventName = evnt.Name, LoggingEnabled = true, Threshold = -1 };
					this.loggingfilter.AddOrUpdate(evnt.Name, newnf, (k, v) => v);
				}
				this.loggingfilter[evnt.Name].LoggingEnabled = evnt.Value["enabled"].Value<bool>();
				this.loggingfilter[evnt.Name].Threshold = evnt.Value["threshold"].Value<double>();
			}
			// The file is written on a thread-pool task; the request returns without waiting for
			// it.
			Task.Factory.StartNew(() => this.UpdateSettingsFile());
		}

		/// <summary>
		/// Restarts the internal settings (after a change via FTP)
		/// </summary>
		public static void Restart()
		{
			// Holders of the old instance keep its map; only later reads of Default see the
			// reloaded settings.
			_default = new EventLoggingFilter();
		}

		/// <summary>
		/// Loads the Settings file (when it is present).
		/// Creates a new one when it doesn't exists
		/// </summary>
		private void LoadSettingsFile()
		{
			//Only if diagnostics are enabled you can set anything here.
			if (!DiagnosticsCollectorSettings.DiagnosticsEnabled)
				return;

			string settingscontent;

			//If the delegate to get content is defined, use it
			if (DiagnosticsCollectorSettings.GetSettings != null)
				settingscontent = DiagnosticsCollectorSettings.GetSettings();
			//Else load by default from the well defined location
			else
				settingscontent = FileManager.ReadAllText(Path.Combine(DiagnosticsCollectorSettings.DiagnosticSettingsFolder, "PrirenorDiagSettings.json"), Encoding.ASCII);

			//Try to load the file if it is well defined and has the dates. Restore a backup if it does not.
			JObject settingsObject = null;
			// Content that is not valid JSON falls back to the OnErrorDiagSettings resource.
			try { settingsObject = JObject.Parse(settingscontent); }
			catch { settingsObject = JObject.Parse(Resources.OnErrorDiagSettings); }

			// The loaded document can switch diagnostics off, which also reinitializes
			// TrackingContextProvider through the property setter.
			DiagnosticsCollectorSettings.DiagnosticsEnabled = settingsObject.Value<bool>("diagnosticsenabled");

			JObject filtersiondata = settingsObject.Value<JObject>("events");
			foreach (var evnt in filtersiondata.Properties())
			{
				string eventname = evnt.Name;
				bool enabled = evnt.Value["enabled"].Value<bool>();
				double threshold = evnt.Value["threshold"].Value<double>();
				string displayname = eventname;
				// displayname is optional and defaults to the event name.
				if (evnt.Value["displayname"] != null)
					displayname = evnt.Value["displayname"].Value<string>();
				EventLoggingInfo neweventinfo = new EventLoggingInfo() { EventName = eventname, LoggingEnabled = enabled, Threshold = threshold, DisplayName = displayname };
				// A loaded entry overwrites any existing entry with the same name.
				this.loggingfilter.AddOrUpdate(eventname, neweventinfo, (k, v) => neweventinfo);
			}
		}

		/// <summary>
		/// Creates the Settings file
		/// </summary>
		private void CreateSettingsFile()
		{
			//Only if diagnostics are enabled you can set anything here.
			if (!DiagnosticsCollectorSettings.DiagnosticsEnabled)
				return;

			// Writes DefaultDiagnosticsSettings unchanged, overwriting any existing file.
			StreamWriter configWriter = new StreamWriter(Path.Combine(DiagnosticsCollectorSettings.DiagnosticSettingsFolder, "PrirenorDiagSettings.json"), false, Encoding.ASCII);
			configWriter.Write(DiagnosticsCollectorSettings.DefaultDiagnosticsSettings);
			configWriter.Close();
		}

		/// <summary>
		/// Updates the Settings file
		/// </summary>
		private void UpdateSettingsFile()
		{
			//Only if diagnostics are enabled you can set anything here.
			if (!DiagnosticsCollectorSettings.DiagnosticsEnabled)
				return;

			StreamWriter configWriter = new StreamWriter(FileManager.PathCombine(DiagnosticsCollectorSettings.DiagnosticSettingsFolder, "PrirenorDiagSettings.json"), false);
			configWriter.Write(GetFilterSettings().ToString());
			configWriter.Close();
		}

		/// <summary>
		/// Initialize everything needed to start reading the settings file and evaluate the logging process 
		/// </summary>
		public void Initialize()
		{
			//Only if diagnostics are enabled you can set anything here.
			if (!DiagnosticsCollectorSettings.DiagnosticsEnabled)
				return;

			//If the delegate to get content is NOT defined, use the FILE by default
			if (DiagnosticsCollectorSettings.GetSettings == null)
			{
				//Verify that the settings file exist, otherwise create it
				if (!FileManager.Exists(FileManager.PathCombine(DiagnosticsCollectorSettings.DiagnosticSettingsFolder, "PrirenorDiagSettings.json")))
					CreateSettingsFile();
			}

			//In any case, load the settings file
			this.LoadSettingsFile();
		}

		/// <summary>
		/// Unregistered event types are always logged. Registered ones need logging enabled and a
		/// TotalTime of at least the threshold; e.g. a threshold of 200 lets 200 through but not
		/// 199.5, and -1 passes every non-negative time.
		/// </summary>
		public bool IsLoggeable(DiagnosticEvent evt)
		{
			if (this.loggingfilter.ContainsKey(evt.EventType))
			{
				EventLoggingInfo eventconfig = this.loggingfilter[evt.EventType];
				if (!eventconfig.LoggingEnabled)
					return false;
				else
					return evt.TotalTime >= eventconfig.Threshold;
			}
			return true;
		}

		#endregion
	}
}
