using System;
using System.Diagnostics;
using Vision.Trace.Formatters;
using Vision.Settings;

namespace Vision.Trace
{
    /// <summary>
    /// Tracer permite escribir trazas en los Traces definidos
    /// Exposes all the methods of the Trace object.
    /// </summary>
    public sealed class Tracer : IDisposable
    {
        // Variables.
        private const string m_sDefaultSessionName = "None    ";
        /// <summary>
        /// The switch supplies this tracer's level; the constructor rejects null, so Level,
        /// IsListening and IsLevelEnabled can read it without a null check.
        /// </summary>
        private TraceSwitch m_oSwitch;
        /// <summary>
        /// This holds the dotted category key, for example "Workflow.Assignment". TraceManager
        /// compares it by string to find cached tracers and their parents.
        /// </summary>
        internal string m_eTraceType;
        /// <summary>
        /// This is the tracer cached under the key before the last dot. It is null for top-level
        /// keys, for stand-alone tracers, and when the parent was not cached yet.
        /// </summary>
        private Tracer m_oParent;
        //Indica si el objeto ha sido disposed o no
        private bool m_bDisposed = false;

        #region Private Nested Class
        /// <summary>
        /// Private Nested class <see cref="Vision.Trace.Tracer.SessionTrace">SessionTrace</see>
        /// </summary>
        private sealed class SessionTrace
        {
            #region Private Declarations

            /// <summary>
            /// One session is shared by every tracer in the process, so starting or ending it
            /// through any tracer affects all of them.
            /// </summary>
            private static Tracer.SessionTrace m_oSessionTrace;
            /// <summary>
            /// The default name is padded to a fixed width and also marks "no session"; InSession
            /// compares against this exact string.
            /// </summary>
            private string m_sSessionName = m_sDefaultSessionName;

            #endregion //Private Declarations

            #region Properties

            internal string SessionName
            {
                get { return this.m_sSessionName; }
            }

            internal bool InSession
            {
                get
                {
                    // A session counts as active only while its name differs from the padded
                    // default, so a generated name must never equal that default.
                    return this.SessionName != m_sDefaultSessionName;
                }
            }
            #endregion

            #region Constructors

            private SessionTrace() { }

            #endregion

            #region Instance
            /// <summary>
            /// Creates an independent session trace instance
            /// </summary>
            internal static SessionTrace Instance
            {
                get
                {
                    // The lazy creation has no lock, so two threads can each build an instance on
                    // first access.
                    if (m_oSessionTrace == null)
                    {
                        m_oSessionTrace = new SessionTrace();
                    }
                    return Tracer.SessionTrace.m_oSessionTrace;
                }
            }
            #endregion

            #region Public Methods

            /// <summary>
            /// Start a new session
            /// </summary>
            internal SessionTrace StartSession()
            {			
            
                // Starting a session that is already running keeps the current name, so nested
                // StartSession calls do not rename it.
                if (m_sSessionName == m_sDefaultSessionName)
                {

                    long  oTicks;
                    DateTime oCurrentDate = DateTime.Now;
                    // This is midnight of the current day. The later subtraction gives the time
                    // elapsed since then.
                    DateTime oRoundedDate = new DateTime(oCurrentDate.Year, DateTime.Now.Month, DateTime.Now.Day);  
           
                    // A tick is 100 ns, so dividing by 10000 gives milliseconds since midnight.
                    // For example, 10:00:00.5 becomes 36000500. Names therefore repeat every day.
                    oTicks = (DateTime.Now.Ticks - oRoundedDate.Ticks) / 10000; // Ticks to miliseconds.
                    m_sSessionName = oTicks.ToString();					
                }
                // This returns the shared instance, which is the same object the call was made on.
                return m_oSessionTrace;
            }

            /// <summary>
            /// EndSession
            /// </summary>
            internal void EndSession()
            {
                // Restoring the padded default makes InSession false for every tracer, because the
                // session is shared.
                m_sSessionName = m_sDefaultSessionName;
            }
            #endregion
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the parent <see cref="Tracer">Trace Object</see>
        /// </summary>
        public Tracer ParentTrace
        {
            get
            {
                return m_oParent;
            }
        }

        /// <summary>
        /// Indicate the trace object
        /// </summary>
        public TraceManager Manager
        {
            get
            {
                // The manager is stored on InternalTrace, so each assignment replaces the
                // formatter and listeners used by every subsequent write.
                return InternalTrace.TraceManager;
            }
            set
            {
                InternalTrace.TraceManager = value;
            }
        }

        private string SessionName
        {
            get
            {
                return SessionTrace.Instance.SessionName;
            }
        }

        private bool InSession
        {
            get
            {
                return SessionTrace.Instance.InSession;
            }
        }

        /// <summary>
        /// Tracer is listening
        /// </summary>
        public bool IsListening
        {
            get
            {
                // Both the global listening flag and a switch level other than Off are required.
                // Per-level checks are done separately by each method.
                return InternalTrace.IsListening && (this.Switch.Level != TraceLevel.Off);
            }
        }

        private TraceSwitch Switch
        {
            get
            {
                return m_oSwitch;
            }
        }

        /// <summary>
        /// TraceLevel
        /// </summary>
        public TraceLevel Level
        {
            get
            {
                return this.Switch.Level;
            }
        }

        /// <summary>
        /// The indent is read from the manager's shared formatter, so it is common to all tracers
        /// using that manager rather than kept per tracer.
        /// </summary>
        public int IndentLevel
        {
            get
            {
                return this.Manager.Formatter.IndentLevel;
            }
        }

        #endregion

        #region Constructors
        internal Tracer(string sKey, Tracer oParent, TraceSwitch oSwitch)
        {
            // A null switch is refused here because every level check dereferences it.
            if (oSwitch == null) throw new ArgumentException();
            
            m_eTraceType = sKey;
            m_oSwitch = oSwitch;
            m_oParent = oParent;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Checks for a condition;
        /// if the condition is false writes a warning
        /// with the call stack and line numbers.
        /// </summary>
        /// <param name="condition">
        /// Condition to evaluate.
        /// </param>
        public void Assert(bool condition)
        {
            StackTrace stackTrace;            

            // Condition is tested first, so the stack trace is only captured when the assertion
            // fails and Warning or higher is enabled.
            if (!condition && this.IsListening && IsLevelEnabled(TraceLevel.Warning))
            {

                // Passing true captures file and line information. This is costly, so it is done
                // only after the level checks pass.
                stackTrace = new StackTrace(true);
                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, stackTrace.ToString(), TraceLevel.Warning));
            }
        }
        /// <summary>
        /// Checks for a condition;
        /// if the condition is false writes a warning
        /// with the message and the call stack.
        /// </summary>
        /// <param name="condition">
        /// Condition to evaluate.
        /// </param>
        /// <param name="message">
        /// Message to write.
        /// </param>
        public void Assert(bool condition, string message)
        {
            StackTrace stackTrace;
            if (!condition && IsListening && this.IsLevelEnabled(TraceLevel.Warning))
            {
                stackTrace = new StackTrace(true);
                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, message + ": " + stackTrace.ToString(), TraceLevel.Warning));
            }
        }
        /// <summary>
        /// Checks for a condition;
        /// if the condition is false writes a warning
        /// with the messages and the call stack.
        /// </summary>
        /// <param name="condition">
        /// Condition to evaluate.
        /// </param>
        /// <param name="message">
        /// Message to write.
        /// </param>
        /// <param name="detailMessage"></param>
        public void Assert(bool condition, string message, string detailMessage)
        {
            if (!condition && this.IsListening && this.IsLevelEnabled(TraceLevel.Warning))
            {
                StackTrace stackTrace;

                stackTrace = new StackTrace(true);
                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, message + ": Detail: " + detailMessage + ": " + stackTrace.ToString(), TraceLevel.Warning));
            }
        }
        /// <summary>
        /// Start new session
        /// </summary>
        public void StartSession()
        {
            // This delegates to the process-wide session, so the call is not scoped to this
            // tracer.
            SessionTrace.Instance.StartSession();
        }

        /// <summary>
        /// End session
        /// </summary>
        public void EndSession()
        {
            // This ends the session for every tracer in the process, not just this one.
            SessionTrace.Instance.EndSession();
        }
        /// <summary>
        /// Emits an error message to the listener you specify in your configuration file.
        /// </summary>
        /// <param name="message">
        /// A message to emit.
        /// </param>
        public void Fail(string message)
        {

            // Fail writes at Error level, so it still appears when the switch is set only to
            // Error.
            if (IsListening && IsLevelEnabled(TraceLevel.Error))
            {
                StackTrace stackTrace;
                
                stackTrace = new StackTrace(true);
                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, message + ": " + stackTrace.ToString(), TraceLevel.Error));
            }
        }

        /// <summary>
        /// Emits an error message and a detailed error message to the listener you specify in your configuration file.
        /// </summary>
        /// <param name="message">A message to emit. </param>
        /// <param name="detailMessage">A detailed message to emit.</param>
        public void Fail(string message, string detailMessage)
        {
            if (IsListening && IsLevelEnabled(TraceLevel.Error))
            {
                StackTrace stackTrace;
                stackTrace = new StackTrace(true);

                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, message + ": Detail: " + detailMessage + ": " + stackTrace.ToString(), TraceLevel.Error));
            }
        }

        /// <summary>
        /// Writes a Method BEGIN message and increments the indent level.
        /// </summary>
        /// <param name="sMessage">Message to write.</param>
        public void Begin(string sMessage)
        {
            // Only IsListening is checked, not IsLevelEnabled(Info). A switch at Error or Warning
            // still writes BEGIN lines and changes the indent.
            if (this.IsListening)
            {
                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, "BEGIN: " + sMessage, TraceLevel.Info));
                // The indent increases after the BEGIN line, so the BEGIN line itself stays at the
                // outer level. Each Begin needs a matching End to undo it.
                this.Manager.Formatter.IndentLevel++;
            }
        }

        /// <summary>
        /// Writes a Method BEGIN message and increments the indent level.
        /// </summary>
        /// <param name="sMessage">Message to write.</param>
        /// <param name="indentLevel">Indent level to set</param>
        public void Begin(string sMessage, int indentLevel)
        {
            // The indent is overwritten even when not listening, and Begin then adds one more when
            // listening. Passing 2 therefore leaves the indent at 3.
            this.Manager.Formatter.IndentLevel = indentLevel;
            this.Begin(sMessage);
        }

        /// <summary>
        /// Writes a Method BEGIN message and increments the indent level.
        /// </summary>
        public void Begin()
        {
            this.Begin(String.Empty);
        }

        /// <summary>
        /// Writes a Method END message and decrements the indent level.
        /// </summary>
        public void End()
        {
            // End uses the same condition as Begin, so a pair stays balanced only if IsListening
            // does not change between the two calls.
            if (this.IsListening)
            {
                // The indent decreases before END is written, so END lines up with its BEGIN.
                // Extra End calls can drive the indent below zero.
                this.Manager.Formatter.IndentLevel--;
                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, "END", TraceLevel.Info));
            }
        }

        /// <summary>
        /// Writes a error message and the current trace stack to the trace listeners in the Listeners collection.
        /// </summary>
        /// <param name="message">Message to write.</param>
        public void TraceError(string message)
        {
            // Unlike Fail, TraceError also needs validateTraceScheduler. In the Web context it is
            // suppressed when the Scheduler category is Off.
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Error) && validateTraceScheduler())
            {
                StackTrace stackTrace;
                stackTrace = new StackTrace(true);

                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, message + ": " + stackTrace.ToString(), TraceLevel.Error));
            }
        }

        /// <summary>
        /// Writes an informational message to the trace listeners in the Listeners collection.
        /// </summary>
        /// <param name="message">Message to write.</param>
        public void TraceInformation(string message)
        {
            // The scheduler check also applies to informational messages.
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Info) && validateTraceScheduler())
            {
                InternalTrace.WriteLine(
                    this.PrepareMessage(this.Manager.Formatter, message , TraceLevel.Info));
            }
        }

          /// <summary>
          /// Writes a warning message and the current trace stack to the trace listeners in the Listeners collection.
          /// </summary>
          /// <param name="message">Message to write.</param>    
        public void TraceWarning(string message)
        {
            // The stack trace is appended to warnings here, unlike TraceInformation.
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Warning) && validateTraceScheduler())
            {
                StackTrace stackTrace;
                
                stackTrace = new StackTrace(true);

                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, message + ": " + stackTrace.ToString(), TraceLevel.Warning));
            }
        }

        /// <summary>
        /// Validate the schedulers traces, when the application contex is not
        /// the web application return the normal behavor, otherwise return the active levels. 
        /// </summary>
        /// <returns></returns>
        public bool validateTraceScheduler()
        {
            // Only the Web context is gated by the Scheduler category. All other contexts always
            // return true.
            if (TraceManager.ApplicationContext == ePrireNorApplication.Web)
            {
                Tracer SchedulerTrace = TraceManager.GetTrace(PrireNorTraces.Scheduler);

                // This is true when the Scheduler switch is at Error or higher. Because levels are
                // ordered, the Error test alone decides the result.
                if (SchedulerTrace.IsLevelEnabled(TraceLevel.Info) || SchedulerTrace.IsLevelEnabled(TraceLevel.Warning) || SchedulerTrace.IsLevelEnabled(TraceLevel.Error))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Writes a value to the trace listeners in the Listeners collection.
        /// </summary>
        /// <param name="value">An System.Object that defines the message to write to the output listener.</param>
        public void Write(object value)
        {
            // The Write and WriteIf overloads require Info or above and skip
            // validateTraceScheduler, unlike the Trace* methods.
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTrace.Write(
                         this.PrepareMessage(this.Manager.Formatter, value, TraceLevel.Info));
            }
        }
        /// <summary>
        /// 	Writes a message to the trace listeners in the Listeners collection.
        /// </summary>
        /// <param name="message">A message to write. </param>
        public void Write(string message)
        {
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTrace.Write(
                    this.PrepareMessage(this.Manager.Formatter, message, TraceLevel.Info));
            }
        }

        /// <summary>
        /// Writes a value to the trace listeners in the Listeners collection.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="value">An System.Object that defines the message to write to the output listener.</param>
        public void WriteIf(bool condition, object value)
        {
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                // The message is formatted even when condition is false, because
                // InternalTrace.WriteIf decides afterwards whether to write it.
                InternalTrace.WriteIf(condition, this.PrepareMessage(this.Manager.Formatter, value, TraceLevel.Info));
            }
        }
        /// <summary>
        /// Writes the message to the trace listeners in the Listeners collection if a condition is true.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="message">A message to write. </param>
        public void WriteIf(bool condition, string message)
        {
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTrace.WriteIf(condition, this.PrepareMessage(this.Manager.Formatter, message, TraceLevel.Info));
            }
        }

        /// <summary>
        /// Writes a value followed by a line terminator to the trace listeners in the Listeners collection.
        /// </summary>
        /// <param name="value">An System.Object that defines the message to write to the output listener.</param>
        public void WriteLine(object value)
        {
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, value, TraceLevel.Info));
            }
        }
        /// <summary>
        /// 	Writes a message followed by a line terminator to the trace listeners in the Listeners collection.
        /// </summary>
        /// <param name="message">A message to write. </param>
        public void WriteLine(string message)
        {
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTrace.WriteLine(this.PrepareMessage(this.Manager.Formatter, message, TraceLevel.Info));
            }
        }

        /// <summary>
        /// 	Writes a value followed by a line terminator to the trace listeners in the Listeners collection
        ///     if a condition is true.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="value">An System.Object that defines the message to write to the output listener.</param>
        public void WriteLineIf(bool condition, object value)
        {
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTrace.WriteLineIf(condition, this.PrepareMessage(this.Manager.Formatter, value, TraceLevel.Info));
            }
        }
        /// <summary>
        ///     Writes a message followed by a line terminator to the trace listeners
        ///     in the Listeners collection if a condition is true.
        /// </summary>
        /// <param name="condition">true to cause a message to be written; otherwise, false.</param>
        /// <param name="message">A message to write. </param>
        public void WriteLineIf(bool condition, string message)
        {
            if (this.IsListening && this.IsLevelEnabled(TraceLevel.Info))
            {
                InternalTrace.WriteLineIf(condition, this.PrepareMessage(this.Manager.Formatter, message, TraceLevel.Info));
            }
        }

        /// <summary>
        /// Every entry carries the category, the current time, this switch's level, the shared
        /// session name and the message level. The formatter decides how they appear.
        /// </summary>
        private string PrepareMessage(IFormatter Formatter, object sMessage, TraceLevel oLevelMessage)
        {

            // The switch level is recorded alongside the message level, so the output shows both
            // the configured and the emitted level.
            LogEntry oLogEntry = new LogEntry(this.m_eTraceType, System.DateTime.Now, sMessage, this.Switch.Level,this.SessionName, oLevelMessage  );
            return Formatter.Format(
                oLogEntry
                );

        }        
        /// <summary>
        /// Check the active level of he trace
        /// </summary>
        /// <param name="oLevel">Level trace to chek</param>
        /// <returns></returns>
        public bool IsLevelEnabled(TraceLevel oLevel)
        {
           // This relies on the TraceLevel ordering Off=0, Error=1, Warning=2, Info=3, Verbose=4.
           // A switch at Warning (2) enables Warning and Error but not Info (3).
           return  TraceManager.IsLevelEnabled(this.Switch.Level, oLevel);
        }

        #endregion

        /// <summary>
        /// Permite liberar los objetos que ha utilizado a traves de la llamada a Finish
        /// de los objetos que se heredan de la interfaz IDisposable
        /// </summary>
        public void Dispose()
        {
            // Disposing any tracer ends the shared session. CleanTraces disposes every cached
            // tracer, so clearing the cache also ends the session.
            if (!this.m_bDisposed)
            {
                //Terminar la sesión de trace
                EndSession();                

                //Indica que ha terminado la lógica de liberar objetos
                System.GC.SuppressFinalize(this);
            }
        }

    }// Fin clase
}
