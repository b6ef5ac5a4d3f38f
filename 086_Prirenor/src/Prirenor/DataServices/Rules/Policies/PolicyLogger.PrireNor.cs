/*
 * Records one policy run for the Rules trace: a start time, event lines indented with tabs, and
 * named chronometers whose elapsed times add up over repeated start and end pairs. Callers adjust
 * indentation with addIndentation and removeIndentation around addEvent calls, and time sections
 * with startChrono then endChrono. They call createFileLog last, which writes the policy name, the
 * start time, the events in order and a chrono summary as one traced block.
 */
using System;
using System.Collections;
using Vision.Trace;
using System.Diagnostics;

using PrireNor.Commons;

namespace PrireNor.DataServices.Rules.Policies
{
    public class PolicyLogger
    {
        #region Logging internal objects

        /// <summary>
        /// Per key, htChronos holds the total time summed by endChrono, and htCurrentTimers holds
        /// when startChrono was last called.
        /// </summary>
        Hashtable htChronos = new Hashtable();
        Hashtable htCurrentTimers = new Hashtable();
        private int idCase;
        private string policyName;
        private DateTime startTime;
        private DateTime endTime;
        private ArrayList events;
        private int indentLevel;

        private Tracer m_oPolicyTrace;

        #endregion

        #region Logging Policies
        public PolicyLogger(string policyName, int idCase)
        {
            this.policyName = policyName;
            this.idCase = idCase;
            events = new ArrayList();
        }

        public void start()
        {
            startTime = DateTime.Now;
        }

        public void end()
        {
            endTime = DateTime.Now;
        }

        /// <summary>
        /// The first start of a key sets its total to zero. A repeated start without an end only
        /// moves the start time, so the interval since the earlier start is never counted.
        /// </summary>
        public void startChrono(string key)
        {
            if (!htChronos.Contains(key))
            {
                htChronos.Add(key, new TimeSpan(0, 0, 0, 0, 0));
            }

            if (!htCurrentTimers.Contains(key))
            {
                htCurrentTimers.Add(key, DateTime.Now);
            }
            else
            {
                htCurrentTimers[key] = DateTime.Now;
            }
        }

        /// <summary>
        /// calcula el tiempo
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TimeSpan endChrono(string key)
        {
            // A key must have been started first; otherwise a plain Exception is thrown.
            if (!htChronos.Contains(key) || !htCurrentTimers.Contains(key))
            {
                throw new Exception("No Chrono registered with key " + key);
            }

            DateTime startDate = (DateTime)htCurrentTimers[key];
            // Example: started at 10:00:00.000 and ended at 10:00:01.250, this returns 1.25 s and
            // the total becomes 1.25 s; a later 0.5 s pair makes the total 1.75 s. The start entry
            // is kept, so ending twice without restarting measures from the same start both times.
            TimeSpan elapsedTime = (DateTime.Now - startDate);
            TimeSpan currentAmmount = (TimeSpan)htChronos[key];
            htChronos[key] = currentAmmount + elapsedTime;

            return elapsedTime;
        }

        public void addIndentation()
        {
            indentLevel += 1;
        }

        public void removeIndentation()
        {
            indentLevel -= 1;
        }

        public void resetIndentation()
        {
            indentLevel = 0;
        }

        public void addEvent(string sEvent)
        {
            // The tab prefix is fixed when the event is stored, so later indentation changes don't
            // alter it.
            events.Add(getTabString() + sEvent);
        }

        /// <summary>
        /// bSuceeded picks Info or Error as the level to check, and if the Rules trace has that
        /// level off, nothing is written. Any exception is swallowed, so tracing can't make the
        /// caller fail.
        /// </summary>
        public void createFileLog(bool bSuceeded)
        {
            try
            {
                m_oPolicyTrace = TraceManager.GetTrace(PrireNorTraces.Rules);

                TraceLevel tmpLevel = bSuceeded ? TraceLevel.Info : TraceLevel.Error;
                if (!m_oPolicyTrace.IsLevelEnabled(tmpLevel))
                {
                    return;
                }

                m_oPolicyTrace.Begin("Policy Name=" + policyName);
                m_oPolicyTrace.TraceInformation("Start Time:" + startTime.ToString());

                foreach (string step in events)
                {
                    m_oPolicyTrace.TraceInformation(step);
                }
                m_oPolicyTrace.TraceInformation("Chrono Summary");
                // Hashtable enumeration order is not the order the chronos were started.
                foreach (DictionaryEntry chronometerEntry in htChronos)
                {
                    TimeSpan currentAmmount = (TimeSpan)chronometerEntry.Value;
                    // Minutes, Seconds and Milliseconds are components, so 75.25 s prints as
                    // 1:15.250 - 75250. Hours are dropped from the components and show only in the
                    // total milliseconds.
                    m_oPolicyTrace.TraceInformation(
                        string.Format(
                        "Chrono {0} : {1}:{2}.{3} - {4}",
                        chronometerEntry.Key,
                        currentAmmount.Minutes,
                        currentAmmount.Seconds,
                        currentAmmount.Milliseconds,
                        currentAmmount.TotalMilliseconds)
                        );
                }
                m_oPolicyTrace.End();
            }
            catch
            {
            }
        }
        #endregion

        #region Logging Private Methods

        private string getDateTimeStamp()
        {
            return string.Concat(
                    System.DateTime.Now.Year,
                    System.DateTime.Now.Month,
                    System.DateTime.Now.Day,
                    System.DateTime.Now.Hour,
                    System.DateTime.Now.Minute,
                    System.DateTime.Now.Second,
                    System.DateTime.Now.Millisecond);
        }

        /// <summary>
        /// An indentLevel of 3 gives three tabs. Zero or below, which removeIndentation can reach,
        /// gives an empty string.
        /// </summary>
        private string getTabString()
        {
            if (indentLevel <= 0)
                return "";

            char[] chars = new char[indentLevel];
            for (int i = 0; i < indentLevel; i++)
            {
                chars[i] = '\t';
            }
            return new String(chars);
        }

        #endregion
    }
}
