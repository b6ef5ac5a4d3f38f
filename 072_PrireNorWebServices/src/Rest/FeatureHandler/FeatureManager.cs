/*
 * Builds the feature settings returned through IFeatureManager. Each call gives a fresh
 * FeatureSettings holding one feature, offline_forms, whose parameters are fixed string values set
 * in code.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Configuration.Environment;
using PrireNor.Web.Interfaces.Features;
using PrireNor.Web.Interfaces.Features.Model;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.FeatureHandler
{
    /// <summary>
    /// Feature Manager Service
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class FeatureManager : IFeatureManager
    {
        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <returns>FeatureSettings.</returns>
        public FeatureSettings GetAllFeatureSettings()
        {
            // Always passes Generic, and GetFeatureSettings does not read its argument, so every
            // call yields the same content.
            return GetFeatureSettings(EnvironmentType.Generic);
        }
        
        /// <summary>
        /// Gets the feature settings.
        /// </summary>
        /// <returns>FeatureSettings.</returns>
        private FeatureSettings GetFeatureSettings(EnvironmentType currentEnvironment)
        {
            var fs = new FeatureSettings()
            {
                Features = new Dictionary<string, Feature>()
            };
            var f = new Feature();
            f.Parameters = new Dictionary<string, string>();
            // Values are stored as strings, so callers must parse them as numbers themselves.
            f.Parameters.Add("max_offline_cases", "100");
            f.Parameters.Add("start_forms_refresh_window", "8");
            f.Parameters.Add("activity_forms_refresh_window", "8");
            fs.Features.Add("offline_forms", f);
            return fs;
        }


    }

}
