/*
 * Base for timed diagnostic events that carry machine, thread and timing data plus free-form tags.
 * The public constructor calls OnStart, which stamps the start and pushes the event onto the
 * current tracking context. Dispose calls OnFinish, which stamps the end, derives TimeBA and
 * leaves the context, which may queue the event. Static handlers tag the current event on
 * first-chance and unhandled exceptions and record them on the context. DiagnoseException later
 * looks up those records to build an Error control event and puts it straight on EventQueue. Most
 * steps are skipped while DiagnosticsSettings.DiagnosticsEnabled is false.
 */
using Prirenor.Diagnostics.Collector.Serializers.Objects;
using Prirenor.UtilCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.Diagnostics.Collector
{
    [Serializable]
    public abstract class DiagnosticEvent : IDisposable
    {
        private bool isDisposed = false;
        /// <summary>
        /// Runs once before the type is first used. A failure is written to the event log instead
        /// of rethrown, so the type still initializes without the exception hooks.
        /// </summary>
        static DiagnosticEvent()
        {
            try
            {
                if (!DiagnosticsSettings.AvoidTrackingExceptions)
                {
                    AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
                    AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                }
            }
            catch (Exception e)
            {
                // For a type initializer failure whose source mentions this library, only the
                // inner exception's message is logged; anything else logs its message and stack
                // trace.
                if (e.GetType() == typeof(TypeInitializationException) && e.Source.Contains("Prirenor.Diagnostics"))
                {
                    UtilCommons.WriteWarningInEventLog(nameof(DiagnosticEvent), "Error: " + e.InnerException.Message);
                }
                else
                {
                    UtilCommons.WriteWarningInEventLog(nameof(DiagnosticEvent), "message:" + e.Message + " StackTrace:" + e.StackTrace);
                }
            }
        }
        
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception)
            {
                Exception exception = (Exception)e.ExceptionObject;
                // ThreadAbortException is ignored, and so are exceptions whose type name ends in
                // AuthenticationException or whose inner chain holds a CValidationException.
                if (e.ExceptionObject is System.Threading.ThreadAbortException)
                {
                    return;
                }
                // Current can be null here when a context exists but its event stack is empty.
                if (Current != null && !exception.GetType().Name.EndsWith("AuthenticationException") && !ContainsValidationException(exception))
                {
                    Current.Define("@UnhandledException", exception.ToString());
                }
            }
        }

        private static void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            string exceptionName = e.Exception.GetType().Name;
            // This handler runs for every throw in the AppDomain, caught or not, so listed kinds
            // return before any lookup.
            if (e.Exception is System.Threading.ThreadAbortException || e.Exception is System.InvalidCastException || e.Exception is MissingMethodException || exceptionName.EndsWith("BABeanUtilsException") || exceptionName.EndsWith("NoViableAltException"))
            {
                return;
            }
            // Acts only with a context. Each new exception overwrites the @FirstChanceException
            // tag, so the last one wins. The exception is recorded with the event's own tag
            // dictionary instance, so tags added later also appear in the record.
            if (TrackingContextProvider.GetCurrentContext() != null && Current != null && !ContainsValidationException(e.Exception))
            {
                Current.Define("@FirstChanceException",e.Exception.ToString());
                TrackingContextProvider.GetCurrentContext().TrackException(e.Exception, Current.Tags);
            }
        }
        /// <summary>
        /// Walks the InnerException chain recursively and compares only the type-name suffix, so a
        /// type from any namespace matches.
        /// </summary>
        private static bool ContainsValidationException(Exception e)
        {
            return e.GetType().Name.EndsWith("CValidationException") || (e.InnerException != null && ContainsValidationException(e.InnerException));
            
        }
        #region properties
        /// <summary>
        /// Gets the current event.
        /// </summary>
        /// <value>
        /// The current.
        /// </value>
        public static DiagnosticEvent Current
        {
            // Returns the top of the context's event stack, or null when no root exists or the
            // stack is empty. Without any context it returns a fresh ControlEvent named "" that is
            // never queued, so tags defined on it are discarded.
            get
            {
                ITrackingContext context = TrackingContextProvider.GetCurrentContext();
                if (context!=null)
                {
                    return context.GetCurrentEvent();
                }
                return new ControlEvent("");
            }
        }
        public string SourceID
        {
            get
            {
                // Not stored on the event; read from settings at each access.
                return DiagnosticsSettings.SourceID;
            }
        }
        public string ThreadID
        {
            get;
            protected internal set;
        }
        public string EventType
        {
            get;
            protected internal set;
        }

        /// <summary>
        /// Stack depth at Enter: a root event is 0 and its child is 1. GetTracingInfo indents each
        /// trace line by this many tabs.
        /// </summary>
        [JsonIgnore]
        internal int Level
        {
            get;
            set;
        }
        public string Machine
        {
            get;
            protected internal set;
        }
        public string ProjectName
        {
            get;
            protected internal set;
        }
        public string PrirenorLBCloud
        {
            get;
            protected internal set;
        }
        public string IPAddress
        {
            get;
            protected internal set;
        }
        /// <summary>
        /// Excluded from JSON, where TotalTime carries the duration instead.
        /// </summary>
        [JsonIgnore]
        public DateTime StartTime
        {
            get;
            protected internal set;
        }
        [JsonIgnore]
        public DateTime EndTime
        {
            get;
            protected internal set;
        }

        public SourceType SourceType
        {
            get;
            protected internal set;
        }

        /// <summary>
        /// Time spent in the event itself, equal to TotalTime minus TimeDB and TimeExternal. It is
        /// set when the event finishes and recomputed by the context's Leave.
        /// </summary>
        public double TimeBA
        {
            get;
            protected internal set;
        }

        public double TimeDB
        {
            get;
            protected internal set;
        }

        /// <summary>
        /// Unlike TimeDB, this has a public setter, so callers can add external time directly.
        /// </summary>
        public double TimeExternal
        {
            get;
            set;
        }


        /// <summary>
        /// Milliseconds between start and end, for example 10:00:00.000 to 10:00:01.250 gives 1250.
        /// Before EndTime is set it is DateTime.MinValue, so the result is a large negative number.
        /// </summary>
        public double TotalTime
        {
            get {
                return EndTime.Subtract(StartTime).TotalMilliseconds;
            }
        }


        public string TargetIndex
        {
            get
            {
                return DiagnosticsSettings.TargetIndex;
            }
        }

        List<string> collectlist = new List<string>();

        /// <summary>
        /// Assigning replaces the dictionary, so a tracked exception that captured the old instance
        /// keeps the old tags.
        /// </summary>
        public Dictionary<string, object> Tags
        {
            get {
                return tags;
            }
            set
            {
                tags = value;
            }
        }
        private Dictionary<string, object> tags = new Dictionary<string, object>();
        
        #endregion
        #region Event logic
        /// <summary>
        /// With diagnostics off, only EventType is set, and the event is never timed or entered.
        /// Otherwise the virtual OnStart runs from the constructor and reaches subclass overrides
        /// before their constructor bodies run.
        /// </summary>
        public DiagnosticEvent(string name)
        {
            EventType = name;
            if (!DiagnosticsSettings.DiagnosticsEnabled)
            {
                return;
            }
            OnStart();
        }


        /// <summary>
        /// Parameterless path used by subclasses such as ControlEvent. It fills the same fields as
        /// OnStart but accepts a missing context and never calls Enter, so the event is not pushed
        /// onto any stack.
        /// </summary>
        internal DiagnosticEvent()
        {
            if (!DiagnosticsSettings.DiagnosticsEnabled)
            {
                return;
            }
            ThreadID = Thread.CurrentThread.ManagedThreadId.ToString();
            Context = TrackingContextProvider.GetCurrentContext();
            if (Context != null)
            {
                this.SourceType=Context.SourceType;
            }
            StartTime = DateTime.Now;
            Machine = DiagnosticsSettings.MachineName;
            ProjectName = DiagnosticsSettings.ProjectName;
            PrirenorLBCloud = DiagnosticsSettings.ScaleSet;
            IPAddress = DiagnosticsSettings.IPAddress;
        }

        protected virtual void OnStart()
        {
            ThreadID = Thread.CurrentThread.ManagedThreadId.ToString();
            StartTime = DateTime.Now;
            Machine = DiagnosticsSettings.MachineName;
            ProjectName = DiagnosticsSettings.ProjectName;
            PrirenorLBCloud = DiagnosticsSettings.ScaleSet;
            IPAddress = DiagnosticsSettings.IPAddress;
            Context = TrackingContextProvider.GetCurrentContext();
            // OnStart dereferences the context, so a current tracking context must exist whenever
            // diagnostics are enabled and this runs.
            this.SourceType = Context.SourceType;
            // Enter sets Level, records the event in the root's trace, copies the parent's tags
            // and pushes this event.
            Context.Enter(this);
        }

        protected virtual void OnFinish()
        {
            if (!DiagnosticsSettings.DiagnosticsEnabled)
            {
                return;
            }
            // Example: TotalTime 500, TimeDB 120 and TimeExternal 80 give TimeBA 300. Clearing
            // Context afterwards means a second finish re-stamps times but does not call Leave
            // again.
            EndTime = DateTime.Now;
            TimeBA = TotalTime - TimeExternal - TimeDB;
            Context?.Leave(this);
            Context = null;
        }
        #region Context
        [NonSerialized]
        internal ITrackingContext Context;

        /// <summary>
        /// Gets a value indicating whether this instance is control event
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is control event; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsControlEvent { get; }
        #endregion

        #region IDisposable

        /// <summary>
        /// Defines the specified tag name.
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <param name="tagValue">The tag value.</param>
        public DiagnosticEvent Define(string tagName, object tagValue)
        {
            // Adds or overwrites, so the last value for a name wins, and the method returns this
            // instance for chaining.
            if (!tags.ContainsKey(tagName))
            {
                tags.Add(tagName, tagValue);
            }
            else
            {
                tags[tagName] = tagValue;
            }
            return this;
        }

        internal DiagnosticEvent DefineRange(Dictionary<string, Object> dictionary)
        {
            foreach(var key in dictionary.Keys)
            {
                if(key != "@FirstChanceException")
                    Tags.Add(key, dictionary[key]);
            }

            return this;
        }
        /// <summary>
        /// Finishes this instance.
        /// </summary>
        public void Dispose()
        {
            // With diagnostics off, OnFinish is skipped entirely.
            if (!DiagnosticsSettings.DiagnosticsEnabled)
            {
                return;
            }
            OnFinish();
        }

        public void Close()
        {
            Dispose();
        }
        #endregion


        /// <summary>
        /// Matches the current root's tracked exceptions by reference. With no match, it retries
        /// with the inner exception, so a wrapper thrown later resolves to its tracked cause.
        /// Returns null when there is no context or nothing matches down the chain.
        /// </summary>
        private static TrackedException GetTrackedException(Exception e)
        {
            var context = Prirenor.Diagnostics.Collector.TrackingContextProvider.GetCurrentContext();
            if (context == null)
            {
                return null;
            }
            foreach(var exception in context.GetTrackedExceptions())
            {
                if (exception.Exception == e)
                    return exception;
            }
            if(e.InnerException != null)
            {
                return GetTrackedException(e.InnerException);
            }
            return null;
        }

        /// <summary>
        /// ErrorData gets the matched exception's text, possibly an inner one, plus the tags
        /// captured when it was first thrown. Untracked exceptions get ex.ToString() only. The
        /// event goes straight onto EventQueue, so the loggability filter is never applied.
        /// </summary>
        public static void DiagnoseException(Exception ex)
        {
            var exception = GetTrackedException(ex);
            ControlEvent ev = new ControlEvent("Error");
            if (exception != null)
            {
                ev.Define("ErrorData",exception.Exception.ToString()).DefineRange(exception.Tags);
            }
            else
            {
                ev.Define("ErrorData", ex.ToString());
            }
            if (DiagnosticsSettings.DiagnosticsEnabled)
            {
                EventQueue.Enqueue(ev);
            }
              
        }

        /// <summary>
        /// Same path without any lookup: the message becomes ErrorData.
        /// </summary>
        public static void DiagnoseException(string errorMessage)
        {
            ControlEvent ev = new ControlEvent("Error");
            ev.Define("ErrorData", errorMessage);
            if (DiagnosticsSettings.DiagnosticsEnabled)
            {
                EventQueue.Enqueue(ev);
            }

        }


        #region fluent
        /// <summary>
        /// Defines the specified tag and returns this instance.
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        public DiagnosticEvent this[string tagName, object tagValue]
        {
            // A getter with a side effect: reading ev["k", v] defines tag k and returns the event
            // for chaining.
            get {
                Define(tagName, tagValue);
                return this;
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // JsonIgnore members such as Level, StartTime and EndTime are left out of this text.
            return JsonConvert.SerializeObject(this);
        }


        /// <summary>
        /// Returns one compact JSON object followed by a comma. Time holds the time of day only,
        /// e.g. 14:03:07:042. TimeBA is reported as "Prirenor".
        /// </summary>
        public string GetTracingObject()
        {
            JObject el = new JObject();
            // Uses the start time on a 24-hour clock, so the date is not shown.
            el["Time"] = StartTime.ToString("HH:mm:ss:fff");
            el["Event"] = EventType;
            el["Info"] = JObject.FromObject(this.tags);
            JObject times = new JObject();
            // The values are those computed at finish; for an event still open TotalTime is
            // negative.
            times.Add("Total", TotalTime);
            times.Add("DB", TimeDB);
            times.Add("Prirenor", TimeBA);
            times.Add("External", TimeExternal);
            el["Times"] = times;

            StringBuilder tags = new StringBuilder();
            tags.Append(el.ToString(Formatting.None)).Append(",");
            return tags.ToString();
        }
    }
}
