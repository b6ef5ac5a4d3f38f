using System.Collections.Generic;
using System.Diagnostics;

namespace Vision.Trace
{
    /// <summary>
    /// Writes the tracers' formatted messages to the listeners of the current TraceManager,
    /// in place of System.Diagnostics.Trace. Every write holds one global lock and flushes.
    /// </summary>
    internal static class InternalTrace
    {
        private static readonly object critSec = new object();

        /// <summary>
        /// Source trace manager, shared by every tracer.
        /// </summary>
        internal static TraceManager TraceManager { get; set; }

        /// <summary>
        /// Listening only means a TraceManager has been assigned.
        /// </summary>
        internal static bool IsListening
        {
            get { return TraceManager != null; }
        }

        /// <summary>
        /// Writes a message to the listeners in TraceManager.Listeners.
        /// </summary>
        internal static void Write(object value)
        {
            lock (critSec)
            {
                foreach (TraceListener oListener in Listeners)
                {
                    oListener.Write(value);
                    oListener.Flush();
                }
            }
        }

        /// <summary>
        /// Writes a message to the listeners if a condition is met.
        /// </summary>
        internal static void WriteIf(bool condition, string message)
        {
            if (condition)
            {
                Write(message);
            }
        }

        /// <summary>
        /// Writes a line to the listeners in TraceManager.Listeners.
        /// </summary>
        internal static void WriteLine(object value)
        {
            lock (critSec)
            {
                foreach (TraceListener oListener in Listeners)
                {
                    oListener.WriteLine(value);
                    oListener.Flush();
                }
            }
        }

        /// <summary>
        /// Writes a line to the listeners if a condition is met.
        /// </summary>
        internal static void WriteLineIf(bool condition, string message)
        {
            if (condition)
            {
                WriteLine(message);
            }
        }

        private static List<TraceListener> Listeners
        {
            get { return TraceManager.Listeners; }
        }
    }
}
