using Prirenor.Trace;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace Prirenor.DataServices.Rules.Policies
{
    /// <summary>
    /// Class to handle log for policies
    /// </summary>
    public class PolicyLogger
    {
        /// <summary>
        /// Both locks are static, so chrono updates and trace writes are serialized across all
        /// logger instances, not just within one.
        /// </summary>
        private static readonly object _executionLock = new object();
        private static readonly object _fileLock = new object();

        // Identifier
        private int idCase;

        // Name of the policy executing
        private string policyName;

        // Start time of the policy
        private DateTime startTime;

        // End time of the policy
        private DateTime endTime;

        // Chronos
        private ConcurrentDictionary<string, TimeSpan> htChronos = new ConcurrentDictionary<string, TimeSpan>();

        // Current timers for handling chronos
        private ConcurrentDictionary<string, DateTime> htCurrentTimers = new ConcurrentDictionary<string, DateTime>();

        // Queue of registered events while chronmeter is recording.
        private ConcurrentQueue<string> events;

        // Indentation level for pretty printing
        private int indentLevel;

        Tracer m_oPolicyTrace;

        public PolicyLogger(string policyName, int idCase)
        {
            this.policyName = policyName;
            this.idCase = idCase;
            this.events = new ConcurrentQueue<string>();
            this.indentLevel = 0;
        }

        /// <summary>
        /// Starts de logger
        /// </summary>
        public void start()
        {
            this.startTime = DateTime.Now;
        }

        /// <summary>
        /// Stops the logger.
        /// </summary>
        public void end()
        {
            this.endTime = DateTime.Now;
        }

        /// <summary>
        /// Recording counter manual instrumentation
        /// </summary>
        /// <param name="key"></param>
        public void startChrono(string key)
        {
            lock (_executionLock)
            {
                if (!htChronos.ContainsKey(key))
                {
                    // Checked under the lock, so the existing total for a key is never reset.
                    htChronos.AddOrUpdate(key, new TimeSpan(0, 0, 0, 0, 0), (keyValue, oldValue) => new TimeSpan(0, 0, 0, 0, 0));
                }
                htCurrentTimers.AddOrUpdate(key, DateTime.Now, (keyValue, oldValue) => DateTime.Now);                
            }
        }

        /// <summary>
        /// Gets time spent recording chronometer.
        /// </summary>
        /// <param name="key"></param>
        public TimeSpan endChrono(string key)
        {
            lock (_executionLock)
            {
                if (!htChronos.ContainsKey(key) || !htCurrentTimers.ContainsKey(key))
                {
                    throw new Exception("No Chrono registered with key " + key);
                }
                DateTime startTime = htCurrentTimers[key];
                TimeSpan spentTime = DateTime.Now - startTime;
                TimeSpan previousTimeSpan = htChronos[key];
                htChronos[key] = previousTimeSpan + spentTime;
                return spentTime;
            }
        }

        /// <summary>
        /// Adds an indentation tab
        /// </summary>
        public void addIndentation()
        {
            // Indentation is neither locked nor atomic. Use it from one thread at a time.
            this.indentLevel++;
        }
        /// <summary>
        /// Removes an indentation tab
        /// </summary>
        public void removeIndentation()
        {
            this.indentLevel--;
        }

        /// <summary>
        /// Resets the indentation level
        /// </summary>
        public void resetIndentation()
        {
            this.indentLevel = 0;
        }

        /// <summary>
        /// Registers a logging event, call createFileLog when done logging to create the file.
        /// </summary>
        /// <param name="sEvent"></param>
        public void addEvent(string sEvent)
        {
            this.events.Enqueue(getTabString() + sEvent);
        }

        /// <summary>
        /// Writes the registered events and the chrono summary to the policy trace.
        /// </summary>
        public void createFileLog(bool bSuceeded)
        {
            try
            {
                lock (_fileLock)
                {
                    m_oPolicyTrace = TraceManager.GetTrace(PrireNorTraces.Rules);
                    TraceLevel eLevel = bSuceeded ? TraceLevel.Info : TraceLevel.Error;
                    
                    if (!m_oPolicyTrace.IsLevelEnabled(eLevel))
                        return;

                    this.m_oPolicyTrace.Begin( "Policy Name=" + this.policyName);
                    this.m_oPolicyTrace.TraceInformation("Start Time:" + this.startTime);
                    string log;
                    while (this.events.TryDequeue(out log))
                    {
                        this.m_oPolicyTrace.TraceInformation(log);
                    }
                    this.m_oPolicyTrace.TraceInformation("Chrono Summary");
                    foreach (var chrono in htChronos)
                    {
                        TimeSpan time = chrono.Value;
                        // Minutes, seconds and milliseconds are components, not totals. For
                        // example, 1h 2m 3.004s prints "2:3.4 - 3723004", and the total carries
                        // the hour.
                        this.m_oPolicyTrace.TraceInformation(string.Format("Chrono {0} : {1}:{2}.{3} - {4}",chrono.Key, time.Minutes, time.Seconds, time.Milliseconds, time.TotalMilliseconds));
                    }

                    this.m_oPolicyTrace.End();
                }
            }
            catch
            {

            }
        }

        private string getDateTimeStamp()
        {
            return System.DateTime.Now.Year + "" + System.DateTime.Now.Month + "" + System.DateTime.Now.Day + "" + System.DateTime.Now.Hour + "" + System.DateTime.Now.Minute + "" + System.DateTime.Now.Second + "" + System.DateTime.Now.Millisecond;
        }

        private string getTabString()
        {
            // A negative level, left by extra removeIndentation calls, gives no tabs.
            if (this.indentLevel <= 0) return "";
            char[] chars = new char[this.indentLevel];
            for(int i = 0; i < this.indentLevel; i++)
            {
                chars[i] = '\t';
            }
            return new string(chars);
        }
    }
}
