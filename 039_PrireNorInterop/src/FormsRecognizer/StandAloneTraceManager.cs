/*
 * Keeps a process-wide cache of stand-alone tracers, one per trace name. Callers reach it through
 * the static Instance. On a miss, GetStandAloneTrace builds a tracer whose level comes from
 * application settings and stores it in the cache, and later calls return the cached tracer. Each
 * tracer writes through the listener already configured for the Workflow_Interfaces trace.
 */
using System;
using System.Diagnostics;
using System.Linq;
using PrireNor.Defs;
using Prirenor.Settings;
using Prirenor.Trace;
using SystemConfiguration = System.Configuration.ConfigurationManager;
using LanguageExt;

namespace PrireNor.Interop.FormsRecognizer
{
    public class StandAloneTraceManager
    {
        internal static readonly object CriticalSec = new object();
        /// <summary>
        /// Assigning a new instance through this setter replaces the whole tracer cache.
        /// </summary>
        public static StandAloneTraceManager Instance { get; set; } = new StandAloneTraceManager();

        /// <summary>
        /// This is a LanguageExt immutable map. An addition creates a new map, which is assigned
        /// back to this field; the old map is never modified.
        /// </summary>
        private HashMap<string, Tracer> _tracers;

        private StandAloneTraceManager()
        {
        }

        private static readonly string[] HeaderTemplate = {
            "#Software: {0} {1}",
            "#Version: {2}",
            "#Platform: {3}",
            "#OSVersion: {4}",
            "#Machine: {5}",
            "#ProcessorCount: {6}",
            "#User Name: {7}",
            "#Domain: {8}",
            "",
            "#Fields: date time session level module submodule message",
        };

        /// <summary>
        /// Joins the template lines with newlines and fills placeholders {0} to {8} from the
        /// arguments in order, so the argument order must match the template.
        /// </summary>
        private static string GetHeader()
        {
            var toFormat = string.Join(Environment.NewLine, HeaderTemplate);
            var format = string.Format(toFormat, "Prirenor", CAppSettings.PrireNorApplicationContext, "11.2.5.0649", $"CLR {Environment.Version}",
                Environment.OSVersion, Environment.MachineName, Environment.ProcessorCount, Environment.UserName,
                Environment.UserDomainName);
            return format;
        }

        private static TraceListener GetWorkflowInterfacesListener()
        {

            return TraceManager.GetTrace(PrireNorTraces.Workflow_Interfaces)
                .Manager.ConfiguredListener;

        }

        public Tracer GetStandAloneTrace(string traceName)
        {
            var traces = _tracers;
            if (traces.ContainsKey(traceName))
                return traces[traceName];

            // If the trace name has no setting, or an empty one, the level stays Off.
            string traceLevel = TraceLevel.Off.ToString();

            var levelSetting = UtilServer.ReadAppSettings(traceName);
            if (!string.IsNullOrEmpty(levelSetting))
                traceLevel = levelSetting;

            // Enum.Parse is case-sensitive and throws if the setting is neither a TraceLevel name
            // nor a number. For example, "Verbose" gives TraceLevel.Verbose, while "verbose"
            // fails.
            var trace = TraceManager.GetDefaultStandAloneTrace(traceName, traceName,
                (TraceLevel)Enum.Parse(typeof(TraceLevel), traceLevel));
            // Sharing the Workflow_Interfaces listener sends this trace's output to wherever that
            // trace is configured to write.
            trace.Manager.ConfiguredListener = GetWorkflowInterfacesListener();
            _tracers = traces.AddOrUpdate(traceName, trace);

            return trace;
        }
    }
}
