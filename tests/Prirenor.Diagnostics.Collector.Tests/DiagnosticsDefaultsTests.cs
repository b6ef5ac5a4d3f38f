using System;
using System.Collections.Specialized;
using System.IO;
using Xunit;

namespace Prirenor.Diagnostics.Collector.Tests
{
    /// <summary>
    /// The event filter the collector falls back to (Properties/Resources, OnErrorDiagSettings)
    /// when its settings file cannot be read.
    /// </summary>
    public class DiagnosticsDefaultsTests
    {
        // A settings file that is no JSON gives way to the fallback filter: diagnostics stay on and
        // no event has its own threshold.
        [Fact]
        public void AnUnreadableSettingsFileFallsBackToTheDefaultFilter()
        {
            string folder = Path.Combine(Path.GetTempPath(), "PrirenorDiagDefaults_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            DiagnosticsCollectorSettings.LoadSettings(new NameValueCollection { { "DiagnosticsEnabled", "true" }, { "DiagnosticSettingsFolder", folder }, { "FileSystemPath", Path.Combine(folder, "node") } });
            DiagnosticsCollectorSettings.GetSettings = () => "{ not json";
            try
            {
                var filter = new EventLoggingFilter().GetFilterSettings();

                Assert.True((bool)filter["diagnosticsenabled"]);
                Assert.Empty(filter["events"]);
            }
            finally
            {
                DiagnosticsCollectorSettings.GetSettings = null;
                Directory.Delete(folder, true);
            }
        }
    }
}
