using Prirenor.Settings;
using LanguageExt;
using System.Diagnostics;
using System;
namespace PrireNor.Defs
{
    using Prirenor.Trace;

    /// <summary>
    /// Maintains the stand alone Trace for application interfaces which are in the same file.
    /// </summary>
    public class StandAloneTraceManager
    {
        #region Variable Header

        /// <summary>
        /// Immutable LanguageExt map from trace name to its tracer. Additions return a new map, so
        /// the field has to be reassigned after every change.
        /// </summary>
        private HashMap<string, Tracer> _tracers;
        internal static readonly object CriticalSec = new object();
        private static readonly string[] HeaderTemplate = new[]
                                             {
                                                 "#Software: {0} {1}",
                                                 "#Version: {2}",
                                                 "#Platform: {3}",
                                                 "#OSVersion: {4}",
                                                 "#Machine: {5}",
                                                 "#ProcessorCount: {6}",
                                                 "#User Name: {7}",
                                                 "#Domain: {8}",
                                                 "",
                                                 "#Fields: date time session level module submodule message" // Part of the current headers
                                             };

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StandAloneTraceManager"/> class.
        /// </summary>
        private StandAloneTraceManager()
        {
            // Starts with the default, empty map. Tracers are only added on demand by
            // GetStandAloneTrace.
            _tracers = default(HashMap<string, Tracer>);
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static StandAloneTraceManager Instance { get; set; } = new StandAloneTraceManager();
        #endregion

        #region Methods

        /// <summary>
        /// Get the header this way not to use the db version and avoid possible call recursions.
        /// </summary>
        /// <returns> 
        /// Header information.
        /// </returns>
        private static string GetHeader()
        {
            // Fills HeaderTemplate placeholders {0} to {8} in order. The argument list must stay
            // aligned with the template lines, or the header shifts or string.Format throws a
            // FormatException.
            var hints = string.Format(
                string.Join(Environment.NewLine, HeaderTemplate),
                "Prirenor", CAppSettings.PrireNorApplicationContext, "11.2.5.1148",
                "CLR " + Environment.Version,
                Environment.OSVersion,
                Environment.MachineName,
                Environment.ProcessorCount,
                Environment.UserName,
                Environment.UserDomainName
                );
            return hints;
        }

        /// <summary>
        /// Gets the workflow interfaces listener.
        /// </summary>
        /// <returns></returns>
        private static TraceListener GetWorkflowInterfacesListener()
        {
            // Every stand-alone trace writes through the WorkflowInterface trace's listener, so
            // they all share one output.
            return TraceManager.GetTrace(PrireNorTraces.Workflow_Interfaces).Manager.ConfiguredListener;
        }


        /// <summary>
        /// Gets the stand alone trace.
        /// </summary>
        /// <returns>
        /// Trace to be configured.
        /// </returns>
        public Tracer GetStandAloneTrace(string traceName)
        {
            // Takes a local copy of the map. Because the map is immutable, lookups here aren't
            // affected by a later reassignment of the field.
            var traces = _tracers;

            Tracer trace = null;

            //The trace has already been read
            if (traces.ContainsKey(traceName))
            {
                trace = traces[traceName];
            }

            //lets create a new instance of the trace
            else
            {
                // A trace with no app setting, or an empty one, falls back to level Off.
                const string traceLevel = "Off";

                //lets see if the trace is configured in the web.config
                var stringTrace = UtilServer.ReadAppSettings(traceName);

                var currentTraceLevel = string.IsNullOrEmpty(stringTrace) ? traceLevel : stringTrace;

                // Enum.Parse is case-sensitive and throws on any value that isn't a TraceLevel
                // name, for example "Verbose" works but "verbose" throws.
                trace = TraceManager.GetDefaultStandAloneTrace(traceName, traceName, (TraceLevel)Enum.Parse(typeof(TraceLevel), currentTraceLevel));
                trace.Manager.ConfiguredListener = GetWorkflowInterfacesListener();

                // Stores the new tracer so later calls with the same name reuse it instead of
                // building another.
                _tracers = traces.AddOrUpdate(traceName, trace);
            }

            return trace;

        }

        #endregion
    }
}
