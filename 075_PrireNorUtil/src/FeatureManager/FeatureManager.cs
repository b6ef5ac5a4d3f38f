using System;
using System.Collections.Generic;
using PrireNor.Commons.FeatureFlag;
using Prirenor.Settings;

namespace PrireNor.Util.FeatureManager
{
    /// <summary>
    /// Feature flags are built from settings whose key starts with "feature", compared
    /// case-insensitively.
    /// </summary>
    public class FeatureManager : IFeatureManager
    {
        private readonly Dictionary<string, Feature> featuresMap = new Dictionary<string, Feature>();
        
        public FeatureManager()
        {
            registerEnableFeatures();
        }

        /// <summary>
        /// Checks whether a Feature (SettingsTypes) is enabled or not. If isn't, returns false, if is, returns true.
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        public bool IsEnabled(string featureName)
        {
            // Unknown names give false. The first check of a known name may run database scripts.
            return featuresMap.ContainsKey(featureName) && featuresMap[featureName].Enabled;
        }

        /// <summary>
        /// Register the enable features for any application in App.config
        /// </summary>
        private void registerEnableFeatures()
        {
            foreach (string key in CSettingsFactory.Settings.Keys)
            {
                if (!key.ToLower().StartsWith("feature")) continue;

                var version = CSettingsFactory.Settings[key];
                // Keys are stored as written, so IsEnabled lookups are case-sensitive.
                featuresMap.Add(key, new Feature
                {
                    Key = key, 
                    Version = version
                });
            }
        }
    }
}
