/*
 * Front door for event logging. At construction it asks the key selector for a storage type,
 * obtains the matching IEventLog from the factory, and then forwards each call to it unchanged. As
 * a singleton, it makes the storage choice once, so later configuration changes do not affect this
 * instance.
 */
using PrireNor.Commons.Logger.EventLogCore;
using Prirenor.Injection.Attributes;
using System.Diagnostics;

namespace PrireNor.Commons.Logger.EventLog
{ 
   [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)] 
    public class EventLogService : IEventLogService
    {
        private readonly IEventLog _eventLog;

        public EventLogService(IEventLogFacade eventLogFacade, IEventLogKeySelector eventLogKeySelector)
        {
            EventLogStorageType businessKey = eventLogKeySelector.GetBusinessKeyLogic();

            // Only the synchronous IEventLog methods are exposed; whether a call blocks depends on
            // the chosen writer and overload.
            _eventLog = eventLogFacade.GetInstance(businessKey);
        }


        public void WriteErrorInEventLog(string logEntry)
        {
           _eventLog.WriteErrorInEventLog(logEntry);
        }

        public void WriteErrorInEventLog(string logEntry, EventLogEntryType entryType)
        {
            _eventLog.WriteErrorInEventLog(logEntry, entryType);
        }

        public void WriteErrorInEventLog(string eventName, string logEntry)
        {
           _eventLog.WriteErrorInEventLog(eventName, logEntry);
        }

        public void WriteInformationInEventLog(string eventName, string logEntry)
        {
            _eventLog.WriteInformationInEventLog(eventName, logEntry);
        }

        public void WriteEntryServiceInEventLog(string serviceName, string logEntry, EventLogEntryType entryType)
        {
            _eventLog.WriteEntryServiceInEventLog(serviceName, logEntry, entryType);
        }
    }
}
