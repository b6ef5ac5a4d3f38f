/*
 * Carries one trace message with its context. The trace key, time, message object, switch level,
 * session name and message level are fixed when Tracer.PrepareMessage builds the entry for a
 * formatter. Machine, user and runtime details are read through CachedEnvironment only when asked
 * for, and ProcessName and ThreadId are resolved at the moment they are read.
 */
using System;
using System.Diagnostics;

namespace Prirenor.Trace
{
    /// <summary>
    /// Class to represent the trace message
    /// </summary>
    public class LogEntry
    {
        #region Atributes
        /// <summary>
        /// Static, so it is shared by every entry; it is filled on the first ProcessName read and
        /// reused after that.
        /// </summary>
        static string processname = string.Empty;
        private string m_eTrace;
        private DateTime m_dDate;
        /// <summary>
        /// Held as object because Tracer.Write and WriteLine accept any object as well as strings;
        /// the formatter decides how to render it.
        /// </summary>
        private object m_sMessage;
        /// <summary>
        /// Tracer passes its switch level here, which is the threshold the tracer is set to and not
        /// the level of this message.
        /// </summary>
        private TraceLevel m_eLevelTrace;
        private string m_sSessionName;
        /// <summary>
        /// Level of this message itself, e.g. TraceLevel.Warning from Tracer.TraceWarning, as
        /// opposed to the switch level held in m_eLevelTrace.
        /// </summary>
        private TraceLevel m_eTraceMessage;
        #endregion Atributes

        #region Properties
        public string ETrace
        {
            get { return m_eTrace; }
            set { m_eTrace = value; }
        }

        public DateTime Date
        {
            get { return m_dDate; }
            set { m_dDate = value; }
        }

        public object Message
        {
            get { return m_sMessage; }
            set { m_sMessage = value; }
        }

        public TraceLevel ELevelTrace
        {
            get { return m_eLevelTrace; }
            set { m_eLevelTrace = value; }
        }

        public string SessionName
        {
            get { return m_sSessionName; }
            set { m_sSessionName = value; }
        }

        public TraceLevel ETraceMessage
        {
            get { return m_eTraceMessage; }
            set { m_eTraceMessage = value; }
        }

        #region Cached System Environment attributes

        /// <summary>
        /// Current directory
        /// </summary>
        public string CurrentDirectory
        {
            get { return CachedEnvironment.CurrentDirectory; }
        }

        /// <summary>
        /// Machine name
        /// </summary>
        public string MachineName
        {
            get { return CachedEnvironment.MachineName; }
        }

        /// <summary>
        /// Processor count
        /// </summary>
        public int ProcessorCount
        {
            get { return CachedEnvironment.ProcessorCount; }
        }

        /// <summary>
        /// System directory
        /// </summary>
        public string SystemDirectory
        {
            get { return CachedEnvironment.SystemDirectory; }
        }

        /// <summary>
        /// Domain name
        /// </summary>
        public string UserDomainName
        {
            get { return CachedEnvironment.UserDomainName; }
        }

        /// <summary>
        /// Current user logged
        /// </summary>
        public string UserName
        {
            get { return CachedEnvironment.UserName; }
        }

        /// <summary>
        /// CLR version
        /// </summary>
        public string Version
        {
            get { return CachedEnvironment.Version; }
        }

        /// <summary>
        /// Operating system
        /// </summary>
        public string OSVersion
        {
            get { return CachedEnvironment.OSVersion; }
        }

        /// <summary>
        /// Process name
        /// </summary>
        public string ProcessName
        {
            get
            {
                // The first reader asks the current process for its name and stores it. If the
                // name comes back empty, the process id text is used instead.
                if (processname == string.Empty || processname == null)
                {
                    Process p = Process.GetCurrentProcess();
                    if (p.ProcessName == string.Empty || p.ProcessName == null)
                    {
                        processname = p.Id.ToString();
                    }
                    else
                    {
                        processname = p.ProcessName;
                    }
                }

                return processname;
            }
        }

        /// <summary>
        /// Thread id
        /// </summary>
        public int ThreadId
        {
            // Gives the id of the thread reading this property, not the thread that created the
            // entry.
            get { return System.Threading.Thread.CurrentThread.ManagedThreadId; }
        }
        #endregion Cached System Environment attributes

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Tracer.PrepareMessage passes its key, DateTime.Now, the message, its switch level, the
        /// current session name and the message level, in that order.
        /// </summary>
        internal LogEntry(string eTrace, DateTime dDate, object sMessage, TraceLevel eLevelTrace, string sSessionName, TraceLevel eTraceMessage)
        {
            m_eTrace = eTrace;
            m_dDate = dDate;
            m_sMessage = sMessage;
            m_eLevelTrace = eLevelTrace;
            m_sSessionName = sSessionName;
            m_eTraceMessage = eTraceMessage;
        }

        #endregion Constructors
    }
}
