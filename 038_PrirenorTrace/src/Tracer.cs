using System;
using System.Diagnostics;
using Prirenor.Trace.Formatters;
using Prirenor.Trace.Resources;

namespace Prirenor.Trace
{
    /// <summary>
    /// Main class to log messages
    /// </summary>
    public sealed class Tracer : IDisposable
    {
        #region Inner Classes

        /// <summary>
        /// Process-wide session state shared by every Tracer.
        /// </summary>
        private sealed class SessionTrace
        {
            #region Attributes

            /// <summary>
            /// Created lazily without a lock, so two threads reading Instance at the same moment
            /// can each create a copy.
            /// </summary>
            private static SessionTrace m_oSessionTrace = null;
            /// <summary>
            /// Must equal m_sDefaultSessionName, including the trailing spaces; InSession compares
            /// the two.
            /// </summary>
            private string m_sSessionName = "None    ";

            #endregion Atributes

            #region Properties

            internal string SessionName
            {
                get { return m_sSessionName; }
            }

            internal bool InSession
            {
                get { return this.SessionName != m_sDefaultSessionName; }
            }

            #endregion Propiedades

            #region Constructors

            private SessionTrace()
            { }

            #endregion Constructors

            internal static SessionTrace Instance
            {
                get
                {
                    if (m_oSessionTrace == null)
                        m_oSessionTrace = new SessionTrace();

                    return m_oSessionTrace;
                }
            }

            /// <summary>
            /// Starts a session only when none is open. A second call keeps the current id.
            /// </summary>
            internal SessionTrace StartSession()
            {
                if (m_sSessionName == m_sDefaultSessionName)
                {
                    DateTime dStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    // Ticks are 100 ns, so dividing by 10000 gives milliseconds since local
                    // midnight. For example, 01:00:00.5 gives "3600500". Two sessions started in
                    // the same millisecond get the same id.
                    long iSeconds = (DateTime.Now.Ticks - dStart.Ticks) / 10000;
                    m_sSessionName = iSeconds.ToString();
                }

                // Returns the static instance, which is the same object as this.
                return m_oSessionTrace;
            }

            internal void EndSession()
            {
                m_sSessionName = m_sDefaultSessionName;
            }
        }

        #endregion Clases Internas

        #region Atributes

        TraceSwitch m_oSwitch;
        internal string m_eTraceType;
        /// <summary>
        /// Padded with spaces to keep the session column a fixed width; "None    " means no session
        /// is open.
        /// </summary>
        private const string m_sDefaultSessionName = "None    ";
        private Tracer m_oParent;
        private bool m_bDisposed = false;

        #endregion Atributes

        #region Properties

        /// <summary>
        /// Parent trace
        /// </summary>
        public Tracer ParentTrace
        {
            get { return m_oParent; }
        }

        
        /// <summary>
        /// The manager is shared by the whole process, so setting it here changes it for every
        /// Tracer.
        /// </summary>
        public TraceManager Manager
        {
            get { return InternalTraceFactory.Instance.TraceManager; }
            set { InternalTraceFactory.Instance.TraceManager = value; }
        }

        private string SessionName
        {
            get { return SessionTrace.Instance.SessionName; }
        }

        /// <summary>
        /// Check if tracer is in session
        /// </summary>
        private bool InSession
        {
            get { return SessionTrace.Instance.InSession; }
        }

        /// <summary>
        /// Check if the trace is listening
        /// </summary>
        public bool IsListening
        {
            // Both the factory and this tracer's switch must be on.
            get { return InternalTraceFactory.Instance.IsListening && this.Switch.Level != TraceLevel.Off; }
        }

        private TraceSwitch Switch
        {
            get { return m_oSwitch; }
        }

        /// <summary>
        /// Trace switch level
        /// </summary>
        public TraceLevel Level
        {
            get { return Switch.Level; }
        }

        /// <summary>
        /// Application ident level
        /// </summary>
        public int IndentLevel
        {
            // The indent lives on the shared formatter, so Begin and End from different tracers
            // change the same counter.
            get { return this.Manager.Formatter.IndentLevel; }
        }

        #endregion Propiedades

        #region Constructors

        internal Tracer(string sKey, Tracer oParent, TraceSwitch oSwitch)
        {
            // The switch is required because Level, IsListening and every log call read it.
            if (oSwitch == null) throw new ArgumentException();

            m_eTraceType = sKey;
            m_oSwitch = oSwitch;
            m_oParent = oParent;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Logs the current stack trace as a warning
        /// </summary>
        /// <param name="condition">Assert condition</param>
        public void Assert(bool condition)
        {
            // The stack is logged only when the condition is false.
            if (!condition && IsListening && this.IsLevelEnabled(TraceLevel.Warning))
            {
                // Passing true asks for file and line info, which needs the pdb files to be
                // present.
                StackTrace sstrack = new StackTrace(true);

                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    sstrack.ToString(),
                    TraceLevel.Warning));
            }
        }

        /// <summary>
        /// Logs a message with the current stack trace as a warning
        /// </summary>
        /// <param name="condition">Assert condition</param>
        /// <param name="message">Trace message</param>
        public void Assert(bool condition, string message)
        {
            if (!condition && IsListening && this.IsLevelEnabled(TraceLevel.Warning))
            {
                StackTrace sstrack = new StackTrace(true);

                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    message + ": " + sstrack.ToString(),
                    TraceLevel.Warning));
            }
        }

        /// <summary>
        /// Logs a message and its detail with the current stack trace as a warning
        /// </summary>
        /// <param name="condition">Assert condition</param>
        /// <param name="message">Trace message</param>
        /// <param name="detailMessage">Detail message to accompany primary msg</param>
        public void Assert(bool condition, string message, string detailMessage)
        {
            if (!condition && IsListening && this.IsLevelEnabled(TraceLevel.Warning))
            {
                StackTrace sstrack = new StackTrace(true);

                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    message + ": Detail: " + detailMessage + ": " + sstrack.ToString(),
                    TraceLevel.Warning));
            }
        }

        /// <summary>
        /// Joins a unique id to related traces.
        /// </summary>
        public void StartSession()
        {
            // The session is process-wide, so every Tracer joins it and shares its id.
            SessionTrace.Instance.StartSession();
        }

        /// <summary>
        /// Ends the session and resets its identifier
        /// </summary>
        public void EndSession()
        {
            SessionTrace.Instance.EndSession();
        }

        /// <summary>
        /// Logs a message with the current stack trace as an error
        /// </summary>
        /// <param name="message">Message to display</param>
        public void Fail(string message)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Error))
            {
                StackTrace sstrack = new StackTrace(true);

                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    message + ": " + sstrack.ToString(),
                    TraceLevel.Error));
            }
        }

        /// <summary>
        /// Logs a message and its detail with the current stack trace as an error
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="detailMessage">Detail message to accompany primary msg</param>
        public void Fail(string message, string detailMessage)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Error))
            {
                StackTrace sstrack = new StackTrace(true);

                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    message + ": Detail: " + detailMessage + ": " + sstrack.ToString(),
                    TraceLevel.Error));
            }
        }

        /// <summary>
        /// Writes BEGIN: + Message
        /// </summary>
        /// <param name="sMessage">Message</param>
        public void Begin(string sMessage)
        {
            // Begin is written whenever the tracer is listening, whatever the switch level. Indent
            // rises only when it is written.
            if (IsListening)
            {
                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    "BEGIN: " + sMessage,
                    TraceLevel.Info));
                this.Manager.Formatter.IndentLevel++;
            }
        }

        /// <summary>
        /// Writes BEGIN: + Message
        /// </summary>
        /// <param name="sMessage">Message</param>
        /// <param name="indentLevel">Indentation</param>
        public void Begin(string sMessage, int indentLevel)
        {
            // The indent is set even when the tracer is not listening, so it applies to later
            // output.
            this.Manager.Formatter.IndentLevel = indentLevel;
            this.Begin(sMessage);
        }

        /// <summary>
        /// Writes BEGIN:
        /// </summary>
        public void Begin()
        {
            this.Begin(string.Empty);
        }

        /// <summary>
        /// Writes END
        /// </summary>
        public void End()
        {
            // Each End must pair with a Begin. An unpaired End lowers the indent below where it
            // started.
            if (IsListening)
            {
                // The indent is lowered before writing, so END lines up with its BEGIN.
                this.Manager.Formatter.IndentLevel--;
                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    "END",
                    TraceLevel.Info));
            }
        }

        /// <summary>
        /// Log an error message
        /// </summary>
        /// <param name="message">Trace message</param>
        public void TraceError(string message)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Error))
            {
                StackTrace sstrack = new StackTrace(true);

                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    message + ": " + sstrack.ToString(),
                    TraceLevel.Error));
            }
        }

        /// <summary>
        /// Log an information message.
        /// </summary>
        /// <param name="message">Trace message</param>
        public void TraceInformation(string message)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    message,
                    TraceLevel.Info));
            }
        }

        /// <summary>
        /// Log a warning
        /// </summary>
        /// <param name="message">Trace message</param>
        public void TraceWarning(string message)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Warning))
            {
                StackTrace sstrack = new StackTrace(true);

                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    message + ": " + sstrack.ToString(),
                    TraceLevel.Warning));
            }
        }

        /// <summary>
        /// Writes the value of the object's ToString method to the listeners in the System.Diagnostics.Debug.Listeners collection.
        /// </summary>
        /// <param name="value">An System.Object whose fully qualified class name you want to write.</param>
        public void Write(object value)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTraceFactory.Instance.Write(this.PrepareMessage(this.Manager.Formatter,
                    value,
                    TraceLevel.Info));
            }
        }

        /// <summary>
        /// Writes a message to the listeners in the System.Diagnostics.Debug.Listeners collection.
        /// </summary>
        /// <param name="message">A message to write.</param>
        public void Write(string message)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTraceFactory.Instance.Write(this.PrepareMessage(this.Manager.Formatter,
                    message,
                    TraceLevel.Info));
            }
        }

        /// <summary>
        /// Writes the value of the object's ToString method to the listeners in the System.Diagnostics.Debug.Listeners collection if a condition is true.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="value">An System.Object whose fully qualified class name you want to write.</param>
        public void WriteIf(bool condition, object value)
        {
            // The level check comes before the condition, so the message is formatted even when
            // the condition is false.
            if (IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTraceFactory.Instance.WriteIf(condition,
                    this.PrepareMessage(this.Manager.Formatter,
                    value,
                    TraceLevel.Info));
            }
        }

        /// <summary>
        /// Writes a message to the listeners in the System.Diagnostics.Debug.Listeners collection if a condition is true.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="message">A message to write.</param>
        public void WriteIf(bool condition, string message)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTraceFactory.Instance.WriteIf(condition,
                   this.PrepareMessage(this.Manager.Formatter,
                   message,
                   TraceLevel.Info));
            }
        }

        /// <summary>
        /// Writes the value of the object's ToString method followed by a line terminator to the listeners in the System.Diagnostics.Debug.Listeners collection.
        /// </summary>
        /// <param name="value">An System.Object whose fully qualified class name you want to write.</param>
        public void WriteLine(object value)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    value,
                    TraceLevel.Info));
            }
        }

        /// <summary>
        /// Writes a message followed by a line terminator to the listeners in the System.Diagnostics.Debug.Listeners collection.
        /// </summary>
        /// <param name="message">A message to write.</param>
        public void WriteLine(string message)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTraceFactory.Instance.WriteLine(this.PrepareMessage(this.Manager.Formatter,
                    message,
                    TraceLevel.Info));
            }
        }

        /// <summary>
        /// Writes the value of the object's ToString method followed by a line terminator to the listeners in the System.Diagnostics.Debug.Listeners collection if a condition is true.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="value">An System.Object whose fully qualified class name you want to write.</param>
        public void WriteLineIf(bool condition, object value)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTraceFactory.Instance.WriteLineIf(condition,
                    this.PrepareMessage(this.Manager.Formatter,
                    value,
                    TraceLevel.Info));
            }
        }

        /// <summary>
        /// Writes a message followed by a line terminator to the listeners in the System.Diagnostics.Debug.Listeners collection if a condition is true.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="message">A message to write.</param>
        public void WriteLineIf(bool condition, string message)
        {
            if (IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTraceFactory.Instance.WriteLineIf(condition,
                   this.PrepareMessage(this.Manager.Formatter,
                   message,
                   TraceLevel.Info));
            }
        }

        #endregion Public Methods

        #region Private Methods

        private string PrepareMessage(Prirenor.Trace.Formatters.IFormatter Formatter, object sMessage, TraceLevel oLevelMessage)
        {
            // Each message carries the date, switch level, current session id and the level of the
            // message.
            return Formatter.Format(
                new LogEntry(this.m_eTraceType,
                DateTime.Now, sMessage, this.Switch.Level,
                this.SessionName, oLevelMessage));
        }

        /// <summary>
        /// Indicates whether the message should be sent to the listeners.
        /// </summary>
        /// <param name="oLevel">Level message to be evaluated</param>
        public bool IsLevelEnabled(TraceLevel oLevel)
        {
            // Which levels pass is decided in TraceManager.IsLevelEnabled, not here.
            return TraceManager.IsLevelEnabled(this.Switch.Level, oLevel);
        }

        #endregion Private Methods

        #region IDispose

        /// <summary>
        /// Ends the current session.
        /// </summary>
        public void Dispose()
        {
            // m_bDisposed is never set, so each call ends the shared session again, including
            // sessions started by other tracers.
            if (!m_bDisposed)
            {
                this.EndSession();
                GC.SuppressFinalize(this);
            }
        }

        #endregion IDispose
    }
}
