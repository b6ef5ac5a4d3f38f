using Prirenor.Diagnostics.Collector.Database;
using System;

namespace Prirenor.Diagnostics.Collector
{
    /// <summary>
    /// Uses the internal base constructor, so it is never pushed onto a context stack. It reaches
    /// the queue through Enqueue or DiagnoseException.
    /// </summary>
    public class ControlEvent : DiagnosticEvent
    {
        public ControlEvent(string name)
        {
            EventType = name;
            StartTime = DateTime.Now;
        }

        protected override void OnStart()
        {
        }
        /// <summary>
        /// Empty, so Dispose never touches a context and EndTime is never set here.
        /// </summary>
        protected override void OnFinish()
        {

        }

        /// <summary>
        /// Gets a value indicating whether this instance is control event
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is control event; otherwise, <c>false</c>.
        /// </value>
        public override bool IsControlEvent
        {
            get
            {
                return true;
            }
        }

        public void Enqueue()
        {
            if(DiagnosticsSettings.DiagnosticsEnabled)
                EventQueue.Enqueue(this);
        }
    }
}
