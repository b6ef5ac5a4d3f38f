/*
 * Logs events both locally and to the cloud. Each overload builds an Event holding a source name,
 * a text and an entry type, and hands it to CallServiceAsync. That method first writes the event
 * to the Windows event log through an EventLogOnPremise fallback, then queues it as an EventEntry
 * on the cloud log service reached through CloudLogServiceLocator. The overloads that take only a
 * logEntry use "Prirenor" as the name with no project suffix, while the others append
 * GetProjectName(). The sync overloads run in the background, and the async overloads await the
 * whole sequence.
 */
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Logger.CloudLog;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Prirenor.UtilCommon.Logger.EventLog
{
    [DefaultLifetimeScope(Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class EventLogRunCloud : EventLogBase, IEventLog
    {
        private const string Prirenor = "Prirenor";
        private readonly IConfigurationManagerTraces _configurationManager;
        /// <summary>
        /// Built directly in the constructor instead of being injected, and shares the same
        /// configuration manager.
        /// </summary>
        private readonly IEventLog _fallbackEventLogService;

        private static JsonSerializerSettings Settings => new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public EventLogRunCloud(IConfigurationManagerTraces configurationManager) : base(configurationManager)
        {
            _configurationManager = configurationManager;
            // Every instance owns its own on-premise writer, which is used both for the local copy
            // of each entry and for reporting cloud errors.
            _fallbackEventLogService = new EventLogOnPremise(configurationManager);
        }

        #region Sync

        public void WriteErrorInEventLog(string logEntry)
        {
            Event eventLog = new Event()
            {
                LogEntry = logEntry,
                Name = Prirenor,
                Type = EventLogEntryType.Error
            };

            // The Task.Run result is never observed, so the caller does not wait for either the
            // local write or the cloud write.
            Task.Run(() => CallServiceAsync(eventLog));
        }

        public void WriteErrorInEventLog(string logEntry, EventLogEntryType entryType)
        {
            Event eventLog = new Event()
            {
                LogEntry = logEntry,
                Name = Prirenor,
                Type = entryType
            };

            Task.Run(() => CallServiceAsync(eventLog));
        }

        public void WriteErrorInEventLog(string eventName, string logEntry)
        {
            Event eventLog = new Event()
            {
                LogEntry = logEntry,
                Name = eventName + GetProjectName(),
                Type = EventLogEntryType.Error
            };

            // Name example: eventName "Sync" with GetProjectName() returning "Sales" gives
            // "SyncSales".
            Task.Run(() => CallServiceAsync(eventLog));
        }

        public void WriteInformationInEventLog(string eventName, string logEntry)
        {
            Event eventLog = new Event()
            {
                LogEntry = logEntry,
                Name = eventName + GetProjectName(),
                Type = EventLogEntryType.Information
            };

            Task.Run(() => CallServiceAsync(eventLog));
        }

        public void WriteEntryServiceInEventLog(string serviceName, string logEntry, EventLogEntryType entryType)
        {
            Event eventLog = new Event()
            {
                LogEntry = logEntry,
                Name = serviceName + GetProjectName(),
                Type = entryType
            };

            Task.Run(() => CallServiceAsync(eventLog));
        }

        #endregion Sync

        #region Async

        public async Task WriteErrorInEventLogAsync(string logEntry)
        {
            Event eventLog = new Event()
            {
                LogEntry = logEntry,
                Name = Prirenor,
                Type = EventLogEntryType.Error
            };

            // Awaiting here means the caller resumes only after the local write and the cloud
            // queueing are both done.
            await CallServiceAsync(eventLog);
        }

        public async Task WriteErrorInEventLogAsync(string logEntry, EventLogEntryType entryType)
        {
            Event eventLog = new Event()
            {
                LogEntry = logEntry,
                Name = Prirenor,
                Type = entryType
            };

            await CallServiceAsync(eventLog);
        }

        public async Task WriteErrorInEventLogAsync(string eventName, string logEntry)
        {
            Event eventLog = new Event()
            {
                LogEntry = logEntry,
                Name = eventName + GetProjectName(),
                Type = EventLogEntryType.Error
            };

            await CallServiceAsync(eventLog);
        }

        public async Task WriteInformationInEventLogAsync(string eventName, string logEntry)
        {
            Event eventLog = new Event()
            {
                LogEntry = logEntry,
                Name = eventName + GetProjectName(),
                Type = EventLogEntryType.Information
            };

            await CallServiceAsync(eventLog);
        }

        public async Task WriteEntryServiceInEventLogAsync(string serviceName, string logEntry, EventLogEntryType entryType)
        {
            Event eventLog = new Event()
            {
                LogEntry = logEntry,
                Name = serviceName + GetProjectName(),
                Type = entryType
            };

            await CallServiceAsync(eventLog);
        }

        /// <summary>
        /// The local write comes first, so a local copy exists even when the cloud service drops
        /// the entry or throws.
        /// </summary>
        private async Task CallServiceAsync(Event eventLog)
        {
            // Logged locally with the same entry type as eventLog.Type.
            await _fallbackEventLogService.WriteEntryServiceInEventLogAsync(eventLog.Name, eventLog.LogEntry, eventLog.Type);

            // Only the cloud step is guarded. This catches exceptions from resolving the service
            // through the locator as well as from AddEventEntry.
            try
            {
                // Event.Name becomes the cloud Source. CloudLogService ignores the entry when its
                // consumer or the target table is disabled.
                CloudLogServiceLocator.Service.AddEventEntry(new CloudLog.Models.EventEntry()
                {
                    EventType = eventLog.Type,
                    LogEntry = eventLog.LogEntry,
                    Source = eventLog.Name
                });
            }
            catch(Exception e)
            {
                // The exception message is written locally as an Error, under a source made from
                // "EventLoggging:" plus the project name, through the on-premise fallback chain.
                await _fallbackEventLogService.WriteErrorInEventLogAsync("EventLoggging:" + GetProjectName(), e.Message);
            }
        }

        #endregion Async
    }

    /// <summary>
    /// Carries the name, text and entry type from each public overload to CallServiceAsync.
    /// </summary>
    class Event
    {
        public EventLogEntryType Type { get; set; }
        public string Name { get; set; }
        public string LogEntry { get; set; }
    }
}
