/*
 * Samples the configured performance counters on a background thread and queues their values as
 * Counter control events. Start builds the counter list from the user settings, keeping only
 * counters whose scope matches the source type, and then starts the thread. The thread reads every
 * counter every ten seconds, drops counters that fail, and exits once counter collection is
 * disabled. Start refills the list only while the thread is not running.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Web.Hosting;

namespace Prirenor.Diagnostics.Collector.Counters
{
    internal class CountersMonitor
    {

        private static List<PerformanceCounter> counters = new List<PerformanceCounter>();
        public static ConcurrentDictionary<string, float> countervalues = new System.Collections.Concurrent.ConcurrentDictionary<string, float>();
        /// <summary>
        /// Created once, with IsBackground set so it does not keep the process alive at shutdown.
        /// </summary>
        static public Thread countersthread = new Thread(CountersMonitorThreadMethod) { IsBackground = true };
        /// <summary>
        /// Holds the exception from InitializeCounters or Thread.Start when Start fails, because
        /// Start does not rethrow it.
        /// </summary>
        public static Exception StartupException;

        public static bool IsEnabled = false;
        public static bool IsRunning
        {
            get
            {
                return countersthread != null && countersthread.IsAlive;
            }
        }

        public static void Start()
        {
            if (!DiagnosticsSettings.PerformanceCountersEnabled)
                return;

            if (countersthread.IsAlive)
                return;

            try
            {
                InitializeCounters();
                // start thread
                countersthread.Start();
            }
            catch (Exception ex)
            {
                CountersMonitor.StartupException = ex;
                return;
            }
        }

        /// <summary>
        /// Web counters apply only to a web application and Scheduler counters only to a scheduler;
        /// a Database source matches neither, so it collects no counters.
        /// </summary>
        private static bool IsValidCounterForScope(PerfCounterScope counterScope)
        {
            return (DiagnosticsSettings.SourceType == SourceType.WebApplication && counterScope == PerfCounterScope.Web)
                || (DiagnosticsSettings.SourceType == SourceType.Scheduler && counterScope == PerfCounterScope.Scheduler);
        }
        
        private static void InitializeCounters()
        {
            // Clearing first keeps a repeated Start from adding each counter twice.
            counters.Clear();
 
            foreach (PerfCounterInfo counterinfo in DiagnosticsSettings.UserSettings.Counters.Values)
            {
                // check if is counter for current scope
                if (!IsValidCounterForScope(counterinfo.Scope))
                    continue;

                // get instance
                string instanceName = String.Empty;
                try
                {
                    switch (counterinfo.Instance)
                    {
                        case PerfInstanceType.Process:
                            // Reading this triggers the CountersHelper static constructor; it is
                            // null when the process instance could not be found.
                            instanceName = CountersHelper.CurrentInstanceName;
                            break;
                        case PerfInstanceType.AppID:
                            // Slashes in the application ID become underscores in the instance
                            // name, so "/a/b" gives "_a_b"; with no ID the instance stays empty.
                            if (!String.IsNullOrEmpty(HostingEnvironment.ApplicationID))
                                instanceName = HostingEnvironment.ApplicationID.Replace('/', '_');
                            break;
                        case PerfInstanceType.Custom:
                            instanceName = counterinfo.CustomInstanceValue;
                            break;
                        default:
                            instanceName = String.Empty;
                            break;
                    }

                    // A counter that cannot be resolved comes back null and is skipped without
                    // logging; only exceptions are logged, and the loop continues with the next
                    // counter.
                    PerformanceCounter counter = CountersHelper.GetCounterUsingEnglishName(counterinfo.CounterCategory, counterinfo.CounterName, instanceName);

                    if (counter != null)
                    {
                        counters.Add(counter);
                    }
                }
                catch (Exception ex)
                {
                    PrirenorDiagnostics.AttemptExceptionLog("Can't initialize counter " + counterinfo.CounterCategory + "\\" + counterinfo.CounterName + " for instance '" + instanceName + "'.\r\nException message:" + ex.Message + "\r\nStack Trace:" + ex.StackTrace);
                }
            }
        }

        private static void CountersMonitorThreadMethod()
        {
            while (true)
            {
                try
                {
                    // Failed counters are gathered here and removed after the loop, because
                    // removing from a List during foreach throws.
                    List<PerformanceCounter> remove = new List<PerformanceCounter>();
                    foreach (PerformanceCounter counter in counters)
                    {
                        try
                        {
                            // calculate performance counter value and queue event.
                            // should never fail but better safe than sorry
                            EventQueue.Enqueue(new ControlEvent("Counter")
                                ["Category", counter.CategoryName]
                                ["Name", counter.CounterName]
                                ["Value", counter.NextValue()]);
                        }
                        catch
                        {
                            // A counter that fails once is not read again until InitializeCounters
                            // runs.
                            remove.Add(counter);
                        }
                    }

                    foreach (PerformanceCounter counter in remove)
                    {
                        counters.Remove(counter);
                    }
                }
                catch { }

                // check if still enabled
                if (!DiagnosticsSettings.PerformanceCountersEnabled)
                {
                    // The flag is checked after each pass, so a full pass always runs before the
                    // thread notices that collection was disabled.
                    break;
                }
                // sleep for 10 seconds
                Thread.Sleep(10 * 1000);
            }
        }


    }
}
