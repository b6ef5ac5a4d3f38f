/*
 * Chooses one IEventLog implementation when it is constructed and then forwards each synchronous
 * call to it unchanged. The key selector supplies the storage type, and the facade turns that key
 * into the instance.
 */
using System.Diagnostics;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using static Prirenor.Injection.Factories.Bind;

namespace Prirenor.UtilCommon.Logger.EventLog
{
    using EventLogCore;
    using Injection.Factories;

    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class EventLogService : IEventLogService
    {
        private readonly IEventLog _eventLog;
       

        /// <summary>
        /// The choice is made once for each service instance, so later changes to whatever drives
        /// the key selector do not affect an instance that already exists.
        /// </summary>
        public EventLogService(IEventLogFacade eventLogFacade, IEventLogKeySelector eventLogKeySelector)
        {
            var eventLogStorageType = eventLogKeySelector.GetBusinessKeyLogic();

            // Every method below depends on this field, which is assigned only here.
            _eventLog = eventLogFacade.GetInstance(eventLogStorageType);
        }
  
        #region Sync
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
        #endregion
    }
}
