/*
 * LogEntry holds one trace record: six values passed to the constructor and kept as given, plus
 * read-only properties that query the runtime environment. The environment properties are read
 * live on each access instead of being captured when the entry is built. Only the process name is
 * cached, in a static field shared by every instance, so it is looked up once per process.
 */
using System;
using System.Diagnostics;

using Vision.Util;

namespace Vision.Trace
{
    internal class LogEntry
    {
        #region local objects
        /// <summary>
        /// Empty means not yet resolved; ProcessName fills it on first read and every instance
        /// reuses it.
        /// </summary>
        private static string processname = string.Empty;
        #endregion

        #region private attributes
        private string m_eTrace;
        private DateTime m_dDate;
        private object m_sMessage;
        private TraceLevel m_eLevelTrace;
        private string m_sSessionName;
        private TraceLevel m_eTraceMessage; 
        #endregion

        #region public properties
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
            set { m_eTraceMessage = value;  }
        }

        /// <summary>
        /// This and the following environment properties are evaluated at each get, so they
        /// describe the moment of reading, not the moment the entry was created.
        /// </summary>
        public String CurrentDirectory
        {
            get { return CFile.ApplicationStartupPath; }
        }

        public String MachineName
        {
            get { return Environment.MachineName; }
        }

        public Int32 ProcessorCount
        {
            get { return Environment.ProcessorCount; }
        }

        public String SystemDirectory
        {
            get { return Environment.SystemDirectory; }
        }

        public String UserDomainName
        {
            get { return Environment.UserDomainName; }
        }

        public String UserName
        {
            get { return Environment.UserName; }
        }

        public String Version
        {
            // ToString(4) gives all four version parts, major.minor.build.revision.
            get { return Environment.Version.ToString(4); }
        }

        public String OSVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }

        public String ProcessName
        {
            get
            {
                // If the process reports an empty name, the process Id is stored instead, e.g.
                // "1234", so later reads never retry the lookup.
                if (String.IsNullOrEmpty(processname))
                {
                    Process proc = Process.GetCurrentProcess();
                    if (String.IsNullOrEmpty(proc.ProcessName))
                    {
                        processname = proc.Id.ToString();
                    }
                    else
                    {
                        processname = proc.ProcessName;
                    }
                }
                return processname;
            }
        }

        public Int32 ThreadId
        {
            // Returns the id of whichever thread reads the property, which differs from the
            // creating thread if the entry is read elsewhere.
            get { return System.Threading.Thread.CurrentThread.ManagedThreadId; }
        } 
        #endregion

        #region constructor
        /// <summary>
        /// Arguments are stored without checks, so nulls are kept as they are.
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
        #endregion
    }
}
