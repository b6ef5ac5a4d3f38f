using System;
using System.Diagnostics;

namespace Prirenor.UtilCommon.Logger.EventLog
{
    /// <summary>
    /// Wrapper over System.Diagnostics.EventLog that never lets an exception escape.
    /// </summary>
    static class WindowsEventLog
    {
        /// <summary>
        /// Differs in case from "Prirenor", which callers use as their own fallback source.
        /// </summary>
        public static readonly string DEFAULT_SOURCENAME = "PrireNor";
        /// <summary>
        /// Every entry written by this class uses this event ID.
        /// </summary>
        public static readonly int DEFAULT_EVENTID = 11;
        /// <summary>
        /// Writes the specified entry in the windows event viewer
        /// </summary>
        /// <param name="source">Source name of the entry</param>
        /// <param name="sLogEntry">Text of the entry</param>
        /// <param name="oEntryType">Type of the entry</param>
        public static void Write(string source, string sLogEntry, EventLogEntryType oEntryType = EventLogEntryType.Information)
        {
            // WriteEntry throws if the source is not registered and the process lacks rights to
            // register it.
            try
            {
                System.Diagnostics.EventLog.WriteEntry(source, sLogEntry, oEntryType, DEFAULT_EVENTID);
            }
            catch
            {
                //The event source doesn't exist, it probaly was not registered when the service was started.
                //Then writes with the DEFAULT source
                try
                {
                    // If the default source also fails, the entry is dropped without notice.
                    System.Diagnostics.EventLog.WriteEntry(DEFAULT_SOURCENAME, sLogEntry, oEntryType, DEFAULT_EVENTID);
                }
                catch { }
            }
        }

        /// <summary>
        /// Writes the specified entry in the windows event viewer, in the predefined source name
        /// </summary>
        /// <param name="sLogEntry">Text of the entry</param>
        /// <param name="oEntryType">Type of the entry</param>
        public static void Write(string sLogEntry, EventLogEntryType oEntryType = EventLogEntryType.Information)
        {
            // Any failure here is swallowed with no further fallback.
            try
            {
                System.Diagnostics.EventLog.WriteEntry(DEFAULT_SOURCENAME, sLogEntry, oEntryType, DEFAULT_EVENTID);
            }
            catch { }
        }

        /// <summary>
        /// Writes the entry (text) specified in the windows event viewer using the source specified
        /// </summary>
        /// <param name="source">Source name of the entry</param>
        /// <param name="sLogEntry">Text of the entry</param>
        public static void WriteInformation(string source, string sLogEntry)
        {
            Write(source, sLogEntry, EventLogEntryType.Information);

        }

        /// <summary>
        /// Writes the entry (text) specified in the windows event viewer using the source specified
        /// </summary>
        /// <param name="source">Source name of the entry</param>
        /// <param name="sLogEntry">Text of the entry</param>
        public static void WriteError(string source, string sLogEntry)
        {
            Write(source, sLogEntry, EventLogEntryType.Error);
        }

        /// <summary>
        /// Writes the entry (text) specified in the windows event viewer using the source specified
        /// </summary>
        /// <param name="source">Source name of the entry</param>
        /// <param name="sLogEntry">Text of the entry</param>
        public static void WriteWarning(string source, string sLogEntry)
        {
            Write(source, sLogEntry, EventLogEntryType.Warning);
        }

        /// <summary>
        /// Writes the entry (text) specified in the windows event viewer using the source predefined
        /// </summary>
        /// <param name="sLogEntry">Text of the entry</param>
        public static void WriteWarning(string sLogEntry)
        {
            Write(sLogEntry, EventLogEntryType.Warning);
        }

        /// <summary>
        /// Writes the entry (text) specified in the windows event viewer using the source predefined
        /// </summary>
        /// <param name="sLogEntry">Text of the entry</param>
        public static void WriteInformation(string sLogEntry)
        {
            Write(sLogEntry, EventLogEntryType.Information);

        }

        /// <summary>
        /// Writes the entry (text) specified in the windows event viewer using the source predefined
        /// </summary>
        /// <param name="sLogEntry">Text of the entry</param>
        public static void WriteError(string sLogEntry)
        {
            Write(sLogEntry, EventLogEntryType.Error);
        }
    }
}
