/*
 * Decides where events go from a single setting: a non-blank StorageConnection selects Azure, and
 * anything else selects Windows.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.Logger.EventLog
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class EventLogKeySelector : IEventLogKeySelector
    {
        private readonly IConfigurationManagerTraces _configurationManager;

        public EventLogKeySelector(IConfigurationManagerTraces configurationManager)
        {
            _configurationManager = configurationManager;
        }

        /// <summary>
        /// EventLogService calls this once, when it is constructed.
        /// </summary>
        public EventLogStorageType GetBusinessKeyLogic()
        {
            if (!UseRunCloudStorage())
            {
                return EventLogStorageType.Windows;
            }

            return EventLogStorageType.Azure;
        }

        public bool UseRunCloudStorage()
        {
            // Null, empty and whitespace-only values all count as absent. For example, "  "
            // returns false and so leads to the Windows writer.
            if (string.IsNullOrWhiteSpace(_configurationManager.StorageConnection))
            {
                return false;
            }

            return true;
        }
    }
}
