using System.Collections;
using System.Reflection;
using Prirenor.Settings;
using Xunit;

// The clients keep their settings, singletons and HTTP client in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prirenor.Diagnostics.Collector.Cloud.Tests
{
    /// <summary>
    /// Gives DiagnosticsSettings the values DiagnosticsSettings.Load would leave for a cloud
    /// storage (Load itself needs the Prirenor.DA catalog).
    /// </summary>
    internal static class TestEnvironment
    {
        private static bool initialized;

        internal static void Init()
        {
            if (initialized)
                return;
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable());
            Set("BreakBytes", new byte[] { (byte)'\n' });
            Set("MachineName", "node1");
            Set("SourceID", "7");
            Set("SourceType", SourceType.Scheduler);
            Set("LoggingSizeLimit", 26214400L);
            Set("LoggingTime", 60);
            initialized = true;
        }

        internal static void Set(string property, object value)
        {
            typeof(DiagnosticsSettings).GetProperty(property, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
        }
    }
}
