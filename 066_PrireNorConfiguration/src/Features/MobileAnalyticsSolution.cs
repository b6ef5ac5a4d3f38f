using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using ISettingsFactory = Prirenor.Settings.ISettingsReader;

namespace PrireNor.Configuration.Features
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class MobileAnalyticsSolution : IMobileAnalyticsSolution
    {
        private const string SETTING_KEY = "FT_MOB_FireBaseAnalitics";

        /// <summary>
        /// Enabled only when the setting reads "true" in any case; a missing, empty or other value
        /// gives false.
        /// </summary>
        public MobileAnalyticsSolution(ISettingsFactory prirenorSettings)
        {
            bool.TryParse(Convert.ToString(prirenorSettings.GetSetting(SETTING_KEY)), out bool enabled);
            Properties = new Dictionary<string, object>
            {
                { "enabled", enabled }
            };
        }

        public IReadOnlyDictionary<string, object> Properties { get; }
    }
}
