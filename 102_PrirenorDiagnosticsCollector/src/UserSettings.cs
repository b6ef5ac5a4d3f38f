/*
 * Holds the diagnostics switches, per-event logging filters and performance counter definitions,
 * all parsed from a JSON settings object. The constructor parses a string and applies it.
 * UpdateUserSettings merges entries into concurrent dictionaries, keeping existing entries and
 * overwriting their fields, and optionally saves the JSON through DatabaseHelper. It then sets the
 * four switches. IsLoggeable is the filter TrackingRoot.Complete consults before queueing a closed
 * event.
 */
using Prirenor.Diagnostics.Collector.Counters;
using Prirenor.Diagnostics.Collector.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;

namespace Prirenor.Diagnostics.Collector
{
    public class UserSettings
    {
        public bool PerformanceWarningsEnabled { get; set; } = true;
        public bool ErrorLogsEnabled { get; set; } = true;
        public bool DiagnosticsEnabled { get; set; }
        public bool PerformanceCountersEnabled { get; set; }

        /// <summary>
        /// Keyed by event type name, compared case-sensitively.
        /// </summary>
        private ConcurrentDictionary<string, EventLoggingInfo> loggingfilter = new ConcurrentDictionary<string, EventLoggingInfo>();

        private ConcurrentDictionary<string, PerfCounterInfo> counters = new ConcurrentDictionary<string, PerfCounterInfo>();
        internal ConcurrentDictionary<string, PerfCounterInfo> Counters { get { return counters; } }

        public UserSettings(string filterSettings)
        {
            // Throws on invalid JSON, or when the Events or Counters object is missing, because
            // Properties is then called on null.
            UpdateUserSettings(JObject.Parse(filterSettings));
            PrirenorDiagnostics.AttemptInformationLog("Loaded diagnostics configuration from catalog store\n");
        }

        /// <summary>
        /// Reads the stored JSON fresh on each call but does not apply it.
        /// </summary>
        public JObject GetFilterSettings()
        {
            return JObject.Parse(DatabaseHelper.QueryDiagnosticsSettings());
        }

        /// <summary>
        /// Entries absent from the new object are kept, so a filter or counter stays configured
        /// until it is overwritten.
        /// </summary>
        public void UpdateUserSettings(JObject settingsObject, bool updateDatabase=false)
        {            
            foreach (var eventSetting in settingsObject.Value<JObject>("Events").Properties())
            {
                if (!loggingfilter.ContainsKey(eventSetting.Name))
                {
                    // A new filter starts enabled with threshold -1, then both values are
                    // overwritten from the JSON. The update delegate keeps any entry another
                    // thread added between the check and the add.
                    loggingfilter.AddOrUpdate(eventSetting.Name, new EventLoggingInfo() { EventName = eventSetting.Name, LoggingEnabled = true, Threshold = -1 }, (k, v) => v);
                }
                // Enabled and Threshold are required for every event, and a missing one throws.
                loggingfilter[eventSetting.Name].LoggingEnabled = eventSetting.Value["Enabled"].Value<bool>();
                loggingfilter[eventSetting.Name].Threshold = eventSetting.Value["Threshold"].Value<double>();
            }

            foreach (var counterSetting in settingsObject.Value<JObject>("Counters").Properties())
            {
                if (!counters.ContainsKey(counterSetting.Name))
                {
                    counters.AddOrUpdate(counterSetting.Name, new PerfCounterInfo() { Id = counterSetting.Name }, (k, v) => v);
                }
                counters[counterSetting.Name].Enabled = counterSetting.Value["Enabled"].Value<bool>();
                // Parsed case-insensitively; an unrecognized name leaves the previous value, which
                // is the enum default for a new counter.
                if (Enum.TryParse(counterSetting.Value["Instance"].Value<string>(), true, out PerfInstanceType instance))
                {
                    counters[counterSetting.Name].Instance = instance;
                }
                if (Enum.TryParse(counterSetting.Value["Scope"].Value<string>(), true, out PerfCounterScope scope))
                {
                    counters[counterSetting.Name].Scope = scope;
                }
                counters[counterSetting.Name].CounterCategory = counterSetting.Value["Category"].Value<string>();
                counters[counterSetting.Name].CounterName = counterSetting.Value["CounterName"].Value<string>();
                // CustomValue is read only for Custom instances, and only when present.
                if (counters[counterSetting.Name].Instance == PerfInstanceType.Custom)
                {
                    if(counterSetting.Value["CustomValue"] != null)
                    {
                        counters[counterSetting.Name].CustomInstanceValue = counterSetting.Value["CustomValue"].Value<string>();
                    }
                }
            }
            // Saving happens before the switches below are set, so a failed save leaves filters
            // and counters updated but the switches unchanged.
            if (updateDatabase)
            {
                UpdateUserSettingsOnDatabase(settingsObject.ToString());
            }
            // A missing switch reads as false, so the true initializers never survive
            // construction, which always runs an update.
            DiagnosticsEnabled = settingsObject.Value<bool>("DiagnosticsEnabled");
            ErrorLogsEnabled = settingsObject.Value<bool>("ErrorLogsEnabled");
            PerformanceCountersEnabled = settingsObject.Value<bool>("PerformanceCountersEnabled");
            PerformanceWarningsEnabled = settingsObject.Value<bool>("PerformanceWarningsEnabled");
        }

        private void UpdateUserSettingsOnDatabase(string settingsJson)
        {
            DatabaseHelper.UpdateDiagnosticsSettings(settingsJson);
            
            DatabaseHelper.InsertCacheCommand();

        }


        /// <summary>
        /// A configured event passes when it is enabled and its TotalTime is at least the
        /// threshold; -1 lets everything through. An unconfigured event needs more than 100 ms.
        /// Example: 100 ms passes a threshold of 100 but fails the default.
        /// </summary>
        public bool IsLoggeable(DiagnosticEvent evt)
        {
            if (loggingfilter.ContainsKey(evt.EventType))
            {
                var settings = loggingfilter[evt.EventType];
                if (!settings.LoggingEnabled)
                {
                    return false;
                }
                else
                {
                    return evt.TotalTime >= settings.Threshold;
                }
            }
            return evt.TotalTime > 100;
        }
    }

    /// <summary>
    /// JSON shape of one filter entry; EventName comes from the property key, so it is ignored in
    /// the body.
    /// </summary>
    public class EventLoggingInfo
    {
        [JsonIgnore]
        public string EventName { get; set; }

        [JsonProperty("Enabled")]        
        public bool LoggingEnabled { get; set; }

        [JsonProperty("Threshold")]
        public double Threshold { get; set; }

        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }
    }
}
