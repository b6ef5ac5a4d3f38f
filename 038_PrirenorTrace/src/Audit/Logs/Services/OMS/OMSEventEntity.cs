/*
 * Shapes an audit event for the OMS sender, which serializes it to JSON.
 */
using System;
using Prirenor.Trace.Audit.Logs.Model;

namespace Prirenor.Trace.Audit.Logs.Services.OMS
{
    internal class OMSEventEntity
    {
        public Guid Id { get; set; }
        public string Client { get; set; }
        public string ClientApp { get; set; }
        public string Domain { get; set; }
        public string Username { get; set; }
        public DateTime Date { get; set; }
        public string EventType { get; set; }
        public string EventSubType { get; set; }
        public string EventContent { get; set; }

        /// <summary>
        /// Unlike the database entity, this keeps event type and subtype as enum names from
        /// ToString and carries over the event Id. The clienId and clientApp values fill two
        /// separate fields.
        /// </summary>
        public static OMSEventEntity FromEvent<T>(ILogEvent<T> logEvent, string clienId, string clientApp)
        {
            return new OMSEventEntity
            {
                Id = logEvent.Id,
                Client = clienId,
                ClientApp = clientApp,
                Domain = logEvent.Domain,
                Username = logEvent.Username,
                EventType = logEvent.EventType.ToString(),
                EventSubType = logEvent.EventSubType.ToString(),
                Date = logEvent.Date,
                EventContent = logEvent.EventContent
            };
        }
    }
}
