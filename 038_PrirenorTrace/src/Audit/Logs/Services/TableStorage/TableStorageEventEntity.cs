using System;
using Prirenor.Trace.Audit.Logs.Model;
using Microsoft.WindowsAzure.Storage.Table;

namespace Prirenor.Trace.Audit.Logs.Services.TableStorage
{
    /// <summary>
    ///     Class that is used to serialize differnet types of LogEvent to be stored into TableStorage.
    /// </summary>
    class TableStorageEventEntity : TableEntity
    {
        public Guid Id { get; set; }
        public string Client { get; set; }
        public string Domain { get; set; }
        public string Username { get; set; }
        public string EventType { get; set; }
        public string EventSubType { get; set; }
        public string EventContent { get; set; }

        public static TableStorageEventEntity FromEvent<T>(ILogEvent<T> logEvent, string clientApp)
        {
            // Partition by day (ticks at midnight) and row by exact ticks followed by the event id,
            // so events in the same tick get distinct keys.
            return new TableStorageEventEntity
            {
                PartitionKey = logEvent.Date.Date.Ticks.ToString(),
                RowKey = logEvent.Date.Ticks.ToString() + "_" + logEvent.Id.ToString(),
                Id = logEvent.Id,
                Client = clientApp,
                Domain = logEvent.Domain,
                Username = logEvent.Username,
                EventType = logEvent.EventType.ToString(),
                EventSubType = logEvent.EventSubType.ToString(),
                EventContent = logEvent.EventContent
            };
        }
    }
}
