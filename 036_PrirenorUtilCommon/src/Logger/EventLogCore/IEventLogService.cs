using System.Diagnostics;

namespace Prirenor.UtilCommon.Logger.EventLogCore
{
    /// <summary>
    /// Writes entries to the event log chosen by configuration (EventLogService).
    /// </summary>
    public interface IEventLogService
    {
        /// <summary>
        /// Writes the error in event log.
        /// </summary>
        /// <param name="logEntry">The log entry.</param>
        void WriteErrorInEventLog(string logEntry);

        /// <summary>
        /// Writes the error in event log.
        /// </summary>
        /// <param name="logEntry">The log entry.</param>
        /// <param name="entryType">Type of the entry.</param>
        void WriteErrorInEventLog(string logEntry, EventLogEntryType entryType);

        /// <summary>
        /// Writes the error in event log with event Name.
        /// </summary>
        void WriteErrorInEventLog(string eventName, string logEntry);

        /// <summary>
        /// Writes the information in event log.
        /// </summary>
        void WriteInformationInEventLog(string eventName, string logEntry);

        /// <summary>
        /// Entries the service in event log.
        /// </summary>
        void WriteEntryServiceInEventLog(string serviceName, string logEntry, EventLogEntryType entryType);
    }
}
