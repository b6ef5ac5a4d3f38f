/*
 * Runs configuration warm-up synchronously: DoLoad builds a CBLConfiguration and subscribes four
 * handlers to CRemoteCache.ApplicationRefreshEvent. It then registers the connector's clean event,
 * loads the web application settings for the machine name and registers a FeatureManager with
 * FeatureToggle. Last, it asks the sites manager to create the sites role. The handlers are
 * attached before the settings load, so a refresh raised afterwards reaches the new configuration
 * object.
 */
using PrireNor.BL;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Util.Sites;
using PrireNor.Commons;
using PrireNor.Commons.FeatureFlag;

using Prirenor.Injection.Attributes;
using PrireNor.Interop.InterfaceConnectors;
using Prirenor.Settings;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Configuration;
using PrireNor.Util.FeatureManager;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace Prirenor.WarmUp.Loaders.Configuration
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class ConfigurationLoader : AbstractLoader, ILoader
    {
        /// <summary>
        /// May be null, in which case LoadSettings skips RegisterCleanEvent.
        /// </summary>
        private readonly ICleanConnectorWebApp _cleanConnectorWebApp;

        private readonly IConfigurationManager _configurationManager;

        public override ELoadingType LoadingType => ELoadingType.Syncronous;

        public ConfigurationLoader(ICleanConnectorWebApp cleanConnectorWebApp, IConfigurationManager configurationManager)
        {
            _cleanConnectorWebApp = cleanConnectorWebApp;
            _configurationManager = configurationManager;
        }

        /// <summary>
        /// Load settings from web.config inside field PrireNorSettingsWorkflow
        /// </summary>
        /// <param name="cleanConnectorWebApp">The clean connector web application.</param>
        /// <param name="oBLConfiguration"></param>
        /// <param name="configurationManager"></param>
        /// <param name="machineName"></param>
        private static void LoadSettings(ICleanConnectorWebApp cleanConnectorWebApp, IBLConfiguration oBLConfiguration, IConfigurationManager configurationManager, string machineName)
        {
            // Register all the changes that can be made over the configuration settings and the clean traces method
            CRemoteCache.ApplicationRefreshEvent += oBLConfiguration.ReloadApplicationSettings;
            CRemoteCache.ApplicationRefreshEvent += CacheTraceUtil.CleanTraces;
            CRemoteCache.ApplicationRefreshEvent += DeleteComponentLibraryFlag;
            CRemoteCache.ApplicationRefreshEvent += configurationManager.CleanResponseHeadersDictionary;

            if (cleanConnectorWebApp != null)
            {
                cleanConnectorWebApp.RegisterCleanEvent();
            }

            oBLConfiguration.LoadSettingsForAppWeb(machineName);

            FeatureToggle.Instance.RegisterManager(new FeatureManager());
        }

        /// <summary>
        /// Refresh handler: command is ignored, and the flag is deleted only when prefix and key
        /// both match, each either as the wildcard "*" or by name; prefix "*" with key "OTHER"
        /// leaves the flag alone.
        /// </summary>
        private static void DeleteComponentLibraryFlag(string command, string prefix, string key)
        {
            if(prefix == "*" || prefix == "FLAG_FILE")
            {
                if(key == "*" || key == "COMPONENT_LIBRARY_FLAG")
                {
                    // Deleting the flag when the cache is refreshed to avoid writing the flag in certain points
                    CBLWFES.DeleteComponentLibraryFlag();
                }
            }
        }

        /// <summary>
        /// Each call creates its own configuration object; AbstractLoader runs this once per loader
        /// instance on its task and waits for it, because LoadingType is Syncronous.
        /// </summary>
        protected override void DoLoad(string machineName)
        {
            CBLConfiguration oBLConfiguration = new CBLConfiguration();

            LoadSettings(_cleanConnectorWebApp, oBLConfiguration, _configurationManager, machineName);

            // Runs only after LoadSettings returns; an exception from either step reaches the
            // waiting caller through the task.
            GlobalLazyComponentForLegacyCode<ISitesManager>.Service.CreateSitesRole();
        }
    }
}
