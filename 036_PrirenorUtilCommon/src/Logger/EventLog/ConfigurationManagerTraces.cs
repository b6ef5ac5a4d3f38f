/*
 * Supplies the settings used by the event log classes. Each property reads its value again on
 * every get, and ProjectName comes from ConfigurationManager.AppSettings while the other
 * properties come from CSettingsFactory.
 */
using Prirenor.Injection.Attributes;

namespace Prirenor.UtilCommon.Logger.EventLog
{
    using Settings;
    using System.Configuration;

    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class ConfigurationManagerTraces : IConfigurationManagerTraces
    {
        public string StorageConnection { get { return CSettingsFactory.Settings["EngineRunningInCloud"]; } }
        public string ProjectName { get { return ConfigurationManager.AppSettings["Project"]; } }
        public string AuthToken { get { return CSettingsFactory.Settings["authtoken"]; } }
        public string EventLogWebApiAddress { get { return CSettingsFactory.Settings["ManagementConsoleServiceUrl"]; } }
    }
}
