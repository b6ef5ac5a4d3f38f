using Prirenor.Injection.Attributes;

namespace Prirenor.UtilCommon.Logger.EventLog
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class EventLogKeySelector : IEventLogKeySelector
    {
        private readonly IConfigurationManagerTraces _configurationManager;

        public EventLogKeySelector(
            IConfigurationManagerTraces configurationManager)
        {
            _configurationManager = configurationManager;
        }

        /// <summary>
        /// Gets the business key logic.
        /// </summary>
        /// <returns></returns>
        public EventLogStorageType GetBusinessKeyLogic()
        {
            // Null, empty or whitespace storage connection selects Windows. Any other value
            // selects Azure.
            if (!UseRunCloudStorage())
            {
                return EventLogStorageType.Windows;
            }

            return EventLogStorageType.Azure;

        }

        /// <summary>
        /// Determon sin el almacenamiento de logs se grabará en la nube. Cambio requerido para el booster
        /// </summary>
        /// <returns>Si el almacenamiento de logs es Nube</returns>
        public bool UseRunCloudStorage()
        {
            // Only blankness is checked here. The connection value itself is not validated.
            if (string.IsNullOrWhiteSpace(_configurationManager.StorageConnection))
            {
                return false;
            }

            return true;
        }
    }
}
