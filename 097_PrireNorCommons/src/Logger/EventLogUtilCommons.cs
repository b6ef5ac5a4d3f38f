/*
 * Writes to the Windows event log with a fixed event id, falling back to a default source when the
 * requested one fails. Methods that take a source go through Write, which catches any failure and
 * retries under DEFAULT_SOURCENAME, where failures are dropped. Methods without a source write to
 * the default source directly.
 */
using System;
using System.Diagnostics;

namespace PrireNor.Commons.Logger
{
    public static class EventLogUtilCommons
    {
        #region "Constants"

        /// <summary>
        /// Public, static and writable, so an assignment changes the fallback source for every
        /// later write in the process.
        /// </summary>
        public static string DEFAULT_SOURCENAME = "PrireNor";
        /// <summary>
        /// Every entry written by this class carries this id.
        /// </summary>
        public static int DEFAULT_EVENTID = 11;

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Example: if writing under "Sync/Billing" throws, the same message is written under
        /// "PrireNor" instead. If that also fails, nothing is logged and the call still returns
        /// normally.
        /// </summary>
        public static void Write(string source, string sLogEntry, EventLogEntryType oEntryType = EventLogEntryType.Information)
        {
            try
            {
                WriteEventLogEntry(source, sLogEntry, oEntryType);
            }
            catch (Exception)
            {
                WriteEventLogInDefaultSource(sLogEntry, oEntryType);
            }
        }

        public static void WriteInformation(string source, string sLogEntry)
        {
            Write(source, sLogEntry, EventLogEntryType.Information);
        }

        public static void WriteError(string source, string sLogEntry)
        {
            Write(source, sLogEntry, EventLogEntryType.Error);
        }

        public static void WriteWarning(string source, string eventName, string sLogEntry)
        {
            Write(source, sLogEntry, EventLogEntryType.Warning);
        }

        public static void WriteInformation(string sLogEntry)
        {
            WriteEventLogInDefaultSource(sLogEntry, EventLogEntryType.Information);
        }

        public static void WriteError(string sLogEntry)
        {
            WriteEventLogInDefaultSource(sLogEntry, EventLogEntryType.Error);
        }

        public static void WriteWarning(string eventName, string sLogEntry)
        {
            WriteEventLogInDefaultSource(sLogEntry, EventLogEntryType.Warning);
        }

        /// <summary>
        /// Any failure from EventLog.WriteEntry, such as an unregistered source or missing rights,
        /// is passed on to the caller.
        /// </summary>
        private static void WriteEventLogEntry(string source, string message, EventLogEntryType entryType)
        {
            System.Diagnostics.EventLog.WriteEntry(source, message, entryType, DEFAULT_EVENTID);
        }

        /// <summary>
        /// Metodo para generar mensajes en el Log de eventos con Source y EventID en duro
        /// </summary>
        /// <param name="sLogEntry">Mensaje de error</param>
        private static void WriteEventLogInDefaultSource(string sLogEntry, EventLogEntryType oEntryType = EventLogEntryType.Information)
        {
            // Swallowing the exception here ends the fallback chain, so logging failures never
            // reach callers of Write or of the source-less methods.
            try
            {
                // Write event
                System.Diagnostics.EventLog.WriteEntry(DEFAULT_SOURCENAME, sLogEntry, oEntryType, DEFAULT_EVENTID);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
