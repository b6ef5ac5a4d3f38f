using System;
using System.Diagnostics;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// The modeler's error log: exceptions the screens catch are written to the trace listeners,
    /// with the user settings the session started with.
    /// </summary>
    public class LogManager : IDisposable
    {
        /// <summary>The user's style colour, culture, mode, visual style and working mode, as the
        /// main window records them at start.</summary>
        public string Color { get; set; }

        public string Culture { get; set; }

        public string Mode { get; set; }

        public string Style { get; set; }

        public string WorkingMode { get; set; }

        public void LogException(Exception ex)
        {
            if (ex == null)
            {
                return;
            }
            Trace.TraceError("[{0} {1} {2} {3} {4}] {5}", Culture, Mode, Style, Color, WorkingMode, ex);
        }

        public void Dispose()
        {
            Trace.Flush();
        }
    }
}
