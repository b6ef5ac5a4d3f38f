/*
 * Resolves Windows performance counters from English category and counter names, falling back to
 * the names the system reports in its display language, and finds which Process instance is the
 * running process. The static constructor does that lookup once and turns counter collection off
 * in DiagnosticsSettings when it finds nothing.
 */
using System;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Prirenor.Diagnostics.Collector.Counters
{
    class CountersHelper
    {
        /// <summary>
        /// A return of zero means success; pcchNameBufferSize passes in the buffer size in
        /// characters and receives the size needed.
        /// </summary>
        [DllImport("pdh.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern uint PdhLookupPerfNameByIndex(string szMachineName, uint dwNameIndex, StringBuilder szNameBuffer, ref uint pcchNameBufferSize);

        public static string CurrentInstanceName { get; private set; }

        /// <summary>
        /// Runs on first use of the class; if counters are already disabled at that point,
        /// CurrentInstanceName stays null.
        /// </summary>
        static CountersHelper()
        {
            if (DiagnosticsSettings.PerformanceCountersEnabled)
            {
                CurrentInstanceName = GetInstanceNameForCurrentProcess();
                if (String.IsNullOrEmpty(CurrentInstanceName))
                    DiagnosticsSettings.PerformanceCountersEnabled = false;
            }
        }

        private static string GetInstanceNameForCurrentProcess()
        {
            Process currentProcess = Process.GetCurrentProcess();
            PerformanceCounter currentProcessPidCounter = GetCounterUsingEnglishName("Process", "ID Process", String.Empty);
            if (currentProcessPidCounter == null)
                return null;
            PerformanceCounterCategory category = new PerformanceCounterCategory((currentProcessPidCounter.CategoryName));

            // Instances of processes with the same name share a prefix, such as app and app#1, so
            // each candidate's ID Process value is compared with this process's PID.
            foreach (string instanceName in category.GetInstanceNames())
            {

                if (instanceName.StartsWith(currentProcess.ProcessName, StringComparison.OrdinalIgnoreCase))
                {
                    currentProcessPidCounter.InstanceName = instanceName;
                    try
                    {
                        // A read that throws, for example for a process that has exited, is logged
                        // and the search moves on to the next instance.
                        if (Convert.ToInt32(currentProcessPidCounter.NextValue()) == currentProcess.Id)
                        {
                            return instanceName;
                        }
                    }
                    catch (Exception ex)
                    {
                        PrirenorDiagnostics.AttemptInformationLog("Unable to retrieve instance name for performance counters. Counters monitor is disabled.\r\nException message:" + ex.Message + "\r\nStack trace:\r\n" + ex.StackTrace);
                    }
                }
            }
            return null;
        }

        public static PerformanceCounter GetCounterUsingEnglishName(string englishCategoryName, string englishCounterName, string instanceName)
        {
            try
            {
                // try to use the names as they are
                return new PerformanceCounter(englishCategoryName, englishCounterName, instanceName, true);
            }
            catch
            {
            }
            // This value holds the English names as alternating index and name strings; each name
            // becomes its index and then the display-language name that PDH reports for that
            // index.
            var counters = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Perflib\009", "Counter", null) as string[];
            string idCategory = GetNameByIndex(FindNameId(counters, englishCategoryName));
            string idCounter = GetNameByIndex(FindNameId(counters, englishCounterName));

            // An unresolved name is null, so that constructor call throws and GetCounterIfExists
            // returns null; the method returns null only when every attempt fails.
            return
                    GetCounterIfExists(idCategory, idCounter, instanceName)
                        ?? GetCounterIfExists(idCategory, englishCounterName, instanceName)
                        ?? GetCounterIfExists(englishCategoryName, idCounter, instanceName);
        }
     
        private static PerformanceCounter GetCounterIfExists(string categoryName, string counterName, string instanceName)
        {
            try
            {
                // try to use passed names
                return new PerformanceCounter(categoryName, counterName, instanceName, true);
            }
            catch
            {
                return null;
            }
        }

        private static int FindNameId(string[] englishNames, string name)
        {
            // Names sit at odd positions right after their index: for ["2","A","4","B"], a search
            // for B checks positions 1 and 3 and returns 4.
            for (int i = 1; i < englishNames.Length; i += 2)
            {
                if (englishNames[i] == name)
                    return int.Parse(englishNames[i - 1]);
            }

            return -1;
        }

        private static string GetNameByIndex(int id)
        {
            if (id < 0)
                return null;
            // A name longer than 1024 characters makes the call return nonzero, which gives null.
            var sb = new StringBuilder(1024);
            uint length = (uint)sb.Capacity;
            uint result = PdhLookupPerfNameByIndex(null, (uint)id, sb, ref length);

            // error or empty
            if (result != 0 || sb.Length == 0)
                return null;

            return sb.ToString();
        }
    }
}
