using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Prirenor.Settings;
using Xunit;

// The collector keeps its settings, queues and threads in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prirenor.Diagnostics.Collector.Tests
{
    /// <summary>
    /// Puts the collector in the state DiagnosticsSettings.Load leaves it in for a scheduler with
    /// file-system storage (Load itself needs the Prirenor.DA catalog), with every folder under
    /// one temp directory.
    /// </summary>
    internal static class TestEnvironment
    {
        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "PrirenorDiagnosticsTests_" + Guid.NewGuid().ToString("N"));

        internal const string UserSettingsJson = @"{ ""DiagnosticsEnabled"": true, ""ErrorLogsEnabled"": true, ""PerformanceCountersEnabled"": true, ""PerformanceWarningsEnabled"": true,
            ""Events"": { ""Query"": { ""Enabled"": true, ""Threshold"": 50 } },
            ""Counters"": { ""SchedulerOnly"": { ""Enabled"": true, ""Instance"": ""Custom"", ""Scope"": ""Scheduler"", ""Category"": ""NoSuchCategory"", ""CounterName"": ""NoSuchCounter"", ""CustomValue"": ""x"" } } }";

        private static bool initialized;

        internal static void Init()
        {
            if (initialized)
                return;
            Directory.CreateDirectory(Path.Combine(Root, "Diagnostics", "Warnings"));
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "UploadPath", Root }, { "ErrorLogsSqliteEnabled", "true" } });

            Set("UserSettings", new UserSettings(UserSettingsJson));
            Set("BreakBytes", new byte[] { (byte)'\n' });
            Set("MachineName", "node1");
            Set("SourceID", "7");
            Set("LoggingSizeLimit", 26214400L);
            Set("LoggingTime", 60);
            Set("WarningsFolder", Path.Combine(Root, "Diagnostics", "Warnings"));
            // The default storage opens its own file as soon as the factory is first used.
            UseFileSystemPath("default");
            var defaultStorage = EventStorageFactory.DefaultStorage;
            DiagnosticsSettings.ErrorLogsEnabled = true;
            DiagnosticsSettings.DiagnosticsEnabled = true;
            initialized = true;
        }

        /// <summary>
        /// Points FileSystemPath at a fresh folder, so each test's files stand apart.
        /// </summary>
        internal static string UseFileSystemPath(string name)
        {
            string folder = Path.Combine(Root, name + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(folder);
            Set("FileSystemPath", Path.Combine(folder, "app"));
            return folder;
        }

        internal static void Set(string property, object value)
        {
            typeof(DiagnosticsSettings).GetProperty(property, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
        }
    }
}
