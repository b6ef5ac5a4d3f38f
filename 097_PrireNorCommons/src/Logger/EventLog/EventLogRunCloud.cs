/*
 * Sends events to the cloud log service and also keeps a copy in the local Windows event log.
 * Every public method packs its arguments into an Event and hands it to CallServiceAsync. That
 * method first writes the local copy through an EventLogRelational created here, then posts an
 * EventEntry to ICloudLogService. The sync overloads start this work without waiting, and the
 * async overloads await it.
 */
using Prirenor.UtilCommon.Logger.CloudTrace;
using Prirenor.UtilCommon.Logger.CloudLog.Models;
using PrireNor.Commons.Logger.EventLogCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Commons.Logger.EventLog
{
    internal class EventLogRunCloud : EventLogBase, IEventLog
    {
        private const string Prirenor = "Prirenor";
        private readonly IConfigurationManagerTraces _configurationManager;
        private readonly IEventLog _fallbackEventLogService;

        public EventLogRunCloud(IConfigurationManagerTraces configurationManager) :base(configurationManager)
        {
            _configurationManager = configurationManager;
            // The fallback is built directly rather than resolved, so the local copy and error
            // reporting use the relational writer whatever the injector is configured with.
            _fallbackEventLogService = new EventLogRelational(configurationManager);
        }

        public void WriteErrorInEventLog(string logEntry)
        {
            Event eventLog = new Event
            {
                LogEntry = logEntry,
                Name = Prirenor,
                Type = EventLogEntryType.Error
            };
            // Not awaited: the caller returns immediately and does not observe when the local and
            // cloud writes finish.
            Task.Run(() => CallServiceAsync(eventLog));
        }
        public void WriteErrorInEventLog(string logEntry, EventLogEntryType entryType)
        {
            Event eventLog = new Event
            {
                LogEntry = logEntry,
                Name = Prirenor,
                Type = entryType
            };
            Task.Run(() => CallServiceAsync(eventLog));
        }

        public void WriteErrorInEventLog(string eventName, string logEntry)
        {
            Event eventLog = new Event
            {
                LogEntry = logEntry,
                Name = eventName + GetProjectName(),
                Type = EventLogEntryType.Error
            };
            Task.Run(() => CallServiceAsync(eventLog));
        }

        public void WriteInformationInEventLog(string eventName, string logEntry)
        {
            Event eventLog = new Event
            {
                LogEntry = logEntry,
                Name = eventName + GetProjectName(),
                Type = EventLogEntryType.Information
            };
            Task.Run(() => CallServiceAsync(eventLog));
        }

        public void WriteEntryServiceInEventLog(string serviceName, string logEntry, EventLogEntryType entryType)
        {
            Event eventLog = new Event
            {
                LogEntry = logEntry,
                Name = serviceName + GetProjectName(),
                Type = entryType
            };
            Task.Run(() => CallServiceAsync(eventLog));
        }

        public async Task WriteErrorInEventLogAsync(string logEntry)
        {
            Event eventLog = new Event
            {
                LogEntry = logEntry,
                Name = Prirenor,
                Type = EventLogEntryType.Error
            };
            // Because of the await, this task completes only after both the local write and the
            // cloud attempt have finished.
            await CallServiceAsync(eventLog);
        }

        public async Task WriteErrorInEventLogAsync(string logEntry, EventLogEntryType entryType)
        {
            Event eventLog = new Event
            {
                LogEntry = logEntry,
                Name = Prirenor,
                Type = entryType
            };
            await CallServiceAsync(eventLog);
        }

        public async Task WriteErrorInEventLogAsync(string eventName, string logEntry)
        {
            Event eventLog = new Event
            {
                LogEntry = logEntry,
                Name = eventName + GetProjectName(),
                Type = EventLogEntryType.Error
            };
            await CallServiceAsync(eventLog);
        }

        public async Task WriteInformationInEventLogAsync(string eventName, string logEntry)
        {
            Event eventLog = new Event
            {
                LogEntry = logEntry,
                Name = eventName + GetProjectName(),
                Type = EventLogEntryType.Information
            };
            await CallServiceAsync(eventLog);
        }

        public async Task WriteEntryServiceInEventLogAsync(string serviceName, string logEntry, EventLogEntryType entryType)
        {
            Event eventLog = new Event
            {
                LogEntry = logEntry,
                Name = serviceName + GetProjectName(),
                Type = entryType
            };
            await CallServiceAsync(eventLog);
        }

        /// <summary>
        /// The local write is awaited before the cloud call, so a cloud failure cannot prevent it.
        /// Its retries, up to 600 ms of waits, delay the cloud send.
        /// </summary>
        private async Task CallServiceAsync(Event eventLog)
        {
            // The local copy is written with the type the event carries.
            await _fallbackEventLogService.WriteEntryServiceInEventLogAsync(eventLog.Name, eventLog.LogEntry, eventLog.Type);

            try
            {
                // Resolving the client sits inside the try, so a failure to obtain the service is
                // reported the same way as a failed send.
                var client = GlobalLazyComponentForLegacyCode<ICloudLogService>.Service;
                client.AddEventEntry(new EventEntry
                {
                    LogEntry = eventLog.LogEntry,
                    Source = eventLog.Name,
                    EventType = eventLog.Type,
                });
            }
            catch (Exception e)
            {
                // Only the exception message is kept, logged as an Error under a source made from
                // "EventLoggging:" and the project suffix.
                await _fallbackEventLogService.WriteErrorInEventLogAsync("EventLoggging:" + GetProjectName(), e.Message);
            }
        }

        /// <summary>
        /// Returns a fresh settings object on each read, with ISO 8601 dates, null members omitted
        /// and camel-case property names.
        /// </summary>
        private static JsonSerializerSettings Settings
        {
            get
            {
                return new JsonSerializerSettings
                {
                    DateFormatHandling = DateFormatHandling.IsoDateFormat,
                    NullValueHandling = NullValueHandling.Ignore,
                    ContractResolver = new CamelCasePropertyNamesContractResolver()
                };
            }
        }
    }
    }
