/*
 * Carries one log record's source name, text and entry type to the cloud sender.
 */
using System.Diagnostics;

namespace PrireNor.Commons.Logger.EventLog
{
    class Event
    {
        public EventLogEntryType Type { get; set; }
        public string Name { get; set; }
        public string LogEntry { get; set; }
    }
}
