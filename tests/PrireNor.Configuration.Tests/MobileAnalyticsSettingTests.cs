using System;
using PrireNor.Configuration.Features;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Configuration.Tests
{
    /// <summary>The mobile analytics feature with a setting that is not true/false text.</summary>
    public class MobileAnalyticsSettingTests
    {
        private sealed class OneSetting : ISettingsReader
        {
            public string GetSetting(string key) { return key == "FT_MOB_FireBaseAnalitics" ? "1" : null; }
        }

        // A numeric value no longer fails the singleton's construction; the feature reads as off.
        [Fact]
        public void MobileAnalytics_NumericSetting_IsBuiltAndDisabled()
        {
            var type = typeof(IMobileAnalyticsSolution).Assembly.GetType("PrireNor.Configuration.Features.MobileAnalyticsSolution");

            var feature = (IMobileAnalyticsSolution)Activator.CreateInstance(type, new OneSetting());

            Assert.Equal(false, feature.Properties["enabled"]);
        }
    }
}
