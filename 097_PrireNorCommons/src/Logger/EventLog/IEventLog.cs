/*
 * Contract shared by the local and cloud writers. It offers five ways to log an entry, each with a
 * sync form and a Task-returning form. The overloads differ in whether a source name and an entry
 * type are given.
 */
using System.Diagnostics;
using System.Threading.Tasks;
namespace PrireNor.Commons.Logger.EventLog
{
    public interface IEventLog
    {
        void WriteErrorInEventLog(string logEntry);
        void WriteErrorInEventLog(string logEntry, EventLogEntryType entryType);
        /// <summary>
        /// A call with two strings binds here, while a string and an entry type bind to the
        /// overload above.
        /// </summary>
        void WriteErrorInEventLog(string eventName, string logEntry);
        void WriteInformationInEventLog(string eventName, string logEntry);
        void WriteEntryServiceInEventLog(string serviceName, string logEntry, EventLogEntryType entryType);
        Task WriteErrorInEventLogAsync(string logEntry);
        Task WriteErrorInEventLogAsync(string logEntry, EventLogEntryType entryType);
        Task WriteErrorInEventLogAsync(string eventName, string logEntry);
        Task WriteInformationInEventLogAsync(string eventName, string logEntry);
        Task WriteEntryServiceInEventLogAsync(string serviceName, string logEntry, EventLogEntryType entryType);
    }
}
