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
        /// Convert.ToBoolean accepts "true" or "false" in any case and returns false for null; any
        /// other text throws.
        /// </summary>
        public MobileAnalyticsSolution(ISettingsFactory prirenorSettings)
        {
            Properties = new Dictionary<string, object>
            {
                { "enabled", Convert.ToBoolean(prirenorSettings.GetSetting(SETTING_KEY)) }
            };
        }

        public IReadOnlyDictionary<string, object> Properties { get; }
    }
}
