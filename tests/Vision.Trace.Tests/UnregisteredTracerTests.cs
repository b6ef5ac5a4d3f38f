using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Vision.Settings;
using Xunit;

// TraceManager, the path manager and the settings are static, so this class must not run
// alongside TraceTests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Vision.Trace.Tests
{
    /// <summary>
    /// Asking for a tracer whose module is not among the registered defaults must not
    /// wipe the stored trace levels.
    /// </summary>
    public class UnregisteredTracerTests : IDisposable
    {
        private static readonly string WorkingPath = Path.Combine(Path.GetTempPath(), "VisionTraceLevels_" + Guid.NewGuid().ToString("N"));

        public UnregisteredTracerTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "WorkingPath", WorkingPath } });
            CAppSettings.PrireNorApplicationContext = ePrireNorApplication.Studio;
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Studio, true);
        }

        public void Dispose()
        {
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Studio, true);
            CSettingsFactory.Clean();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
            if (Directory.Exists(WorkingPath)) Directory.Delete(WorkingPath, true);
        }

        // A user sets Rules to Verbose, the SOAP request tracer is used, and the settings still say Verbose.
        [Fact]
        public void ConfiguredLevel_SurvivesGettingTheSoapRequestTracer()
        {
            TraceVO oTrace = TraceManager.GetTraceVO();
            oTrace.Settings.TraceSettings.Single(s => s.TraceName == "Rules").Level = TraceLevel.Verbose;
            TraceManager.ModifyTrace(oTrace.Id, new TraceVO(oTrace.Id, oTrace.Settings));

            TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_Soap_Request);

            TraceVO oAfter = TraceManager.GetTraceVO();
            Assert.Equal(TraceLevel.Verbose, oAfter.Settings.TraceSettings.Single(s => s.TraceName == "Rules").Level);
        }
    }
}
