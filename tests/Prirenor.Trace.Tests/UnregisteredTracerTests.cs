using System.Collections;
using System.Diagnostics;
using Prirenor.Settings;
using Xunit;

// The path manager and the trace manager are process-wide, so this class must not run alongside
// TraceTests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prirenor.Trace.Tests
{
    /// <summary>
    /// Asking for a tracer whose name is not among the registered defaults must not wipe
    /// the levels kept in Settings/TraceSettings.xml.
    /// </summary>
    public class UnregisteredTracerTests : IClassFixture<TraceHome>
    {
        public UnregisteredTracerTests(TraceHome home)
        {
            CSettingsFactory.Initialize(new Hashtable { { "WorkingPath", home.Dir }, { "IsLocally", "true" } });
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Unknown, true);
        }

        // A user sets Rules.Custom to Warning, the SOAP request tracer is used, and the configuration screen's read still says Warning.
        [Fact]
        public void ConfiguredLevel_SurvivesGettingTheSoapRequestTracer()
        {
            TraceVO vo = TraceManager.GetTraceVO();
            vo.Settings.Find("Rules.Custom").Level = TraceLevel.Warning;
            TraceManager.ModifyTrace(vo.Id, vo);

            TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_Soap_Request);

            Assert.Equal(TraceLevel.Warning, TraceManager.GetTraceVO(true).Settings.Find("Rules.Custom").Level);
        }
    }
}
