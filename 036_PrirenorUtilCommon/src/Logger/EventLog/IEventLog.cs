/*
 * Every write comes in a blocking form and a Task form with the same parameters. The overloads
 * differ in whether they take an event name, a service name or a System.Diagnostics
 * EventLogEntryType besides the entry text, and the type is used as the entry kind by the cloud
 * writer as well as the local one.
 */
using System.Diagnostics;
using System.Threading.Tasks;

namespace Prirenor.UtilCommon.Logger.EventLog
{
    /// <summary>
    /// Common contract for the local and cloud event log writers (EventLogOnPremise, EventLogRunCloud).
    /// </summary>
    public interface IEventLog
    {
        void WriteErrorInEventLog(string logEntry);
        void WriteErrorInEventLog(string logEntry, EventLogEntryType entryType);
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
