/*
 * Supplies the logging configuration values and reads each one again on every property access.
 * ProjectName comes from the application's AppSettings and the rest from CSettingsFactory
 * settings.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using System.Configuration;

namespace PrireNor.Commons.Logger.EventLog
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)] 
    internal class ConfigurationManagerTraces : IConfigurationManagerTraces
    {
        public string StorageConnection
        {
            // Any non-blank value here makes EventLogKeySelector pick cloud storage.
            get { return CSettingsFactory.Settings["EngineRunningInCloud"]; }
        }
        public string ProjectName
        {
            // AppSettings yields null when the Project key is absent.
            get { return ConfigurationManager.AppSettings["Project"]; }
        }

        public string AuthToken
        {
            get { return CSettingsFactory.Settings["authtoken"]; }
        }

        public string EventLogWebApiAddress
        {
            get
            {
                return CSettingsFactory.Settings["ManagementConsoleServiceUrl"];
            }
        }
    }
}
