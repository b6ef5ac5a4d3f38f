using System;
using System.IO;

namespace PrireNor.Scheduler.AsynchExecution
{
    internal class CommonServices : ICommonServices
    {
        /// <summary>
        /// Logs messages to temp file
        /// </summary>
        /// <param name="sEntry">The string entry to log</param>
        public void Log(object sEntry)
        {
            try
            {
                // FileShare.ReadWrite lets other writers and readers open the same log file at the
                // same time.
                using (var fs = new FileStream(
                    $"{Path.GetTempPath()}{Defs.UtilServer.GetSchedulerServiceName()}.log",
                    FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using var s = new StreamWriter(fs);
                    // Line format: timestamp, then the entry in square brackets.
                    s.WriteLine("{0}: [{1}]", FormattedDateNow(), sEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Check if a date is past date and now
        /// </summary>
        /// <param name="dCheck">The datetime to check</param>
        /// <returns>True or false depending on past date</returns>
        public bool IsPastDate(DateTime dCheck)
        {
            // DateTime.MinValue counts as "not set" and is never treated as past.
            return dCheck != DateTime.MinValue && DateTime.Compare(dCheck, DateTime.Now) <= 0;
        }

        private static string FormattedDateNow()
        {
            // The millisecond format applies only when the setting is exactly "1". Otherwise the
            // culture's default ToString format is used.
            var format = 
                (Prirenor.Settings.CSettingsFactory.Settings["EnabledMillisecondsTrace"] == "1") 
                ? "yyyy-MM-dd HH:mm:ss.fff" : string.Empty;

            return (!string.IsNullOrEmpty(format))
                ? DateTime.Now.ToString(format)
                : DateTime.Now.ToString();
        }
    }
}
