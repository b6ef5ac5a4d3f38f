/*
 * Flattens an audit event into the row shape that AuditLogDA inserts.
 */
using Prirenor.Trace.Audit.Logs.Model;
using System;

namespace Prirenor.Trace.Audit.Logs.Services.DA
{
    internal class DataBaseEventEntity
    {
        public string Client { get; set; }
        public string Domain { get; set; }
        public string Username { get; set; }
        public DateTime Date { get; set; }
        public int EventType { get; set; }
        public int EventSubType { get; set; }
        public string EventContent { get; set; }

        /// <summary>
        /// The subtype is turned back into its enum value by parsing its own name, then cast to
        /// int, so T must be an enum stored as int, or Enum.Parse or the cast throws. The client
        /// comes from the caller, not from the event.
        /// </summary>
        public static DataBaseEventEntity FromEvent<T>(ILogEvent<T> logEvent, string clientApp)
        {
            return new DataBaseEventEntity
            {
                Client = clientApp,
                Domain = logEvent.Domain,
                Username = logEvent.Username,
                EventType = (int)logEvent.EventType,
                EventSubType = (int)Enum.Parse(logEvent.EventSubType.GetType(), logEvent.EventSubType.ToString()),
                Date = logEvent.Date,
                EventContent = logEvent.EventContent
            };
        }
    }
}
