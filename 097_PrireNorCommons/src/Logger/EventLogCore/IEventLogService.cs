using System.Diagnostics;

namespace PrireNor.Commons.Logger.EventLogCore
{
    /// <summary>
    /// Contract only: the event source, log name and what happens when writing fails are left to
    /// each implementation. Overloads share a method name yet differ in meaning, so a caller
    /// passing two strings gets the event-name overload, not a message plus type. EventLogEntryType
    /// comes from System.Diagnostics, letting callers choose Error, Warning or Information per
    /// entry.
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
        /// <param name="logEntry">The log entry.</param>
        void WriteErrorInEventLog(string eventName, string logEntry);

        /// <summary>
        /// Writes the information in event log.
        /// </summary>
        /// <param name="eventName">The event name.</param>
        /// <param name="logEntry">Log Entry</param>
        void WriteInformationInEventLog(string eventName, string logEntry);

        /// <summary>
        /// Entries the service in event log.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="logEntry">The log entry.</param>
        /// <param name="entryType">Type of the entry.</param>
        void WriteEntryServiceInEventLog(string serviceName, string logEntry, EventLogEntryType entryType);
    }
}
