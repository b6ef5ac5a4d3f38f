/*
 * Checks the trace system end to end. Per-trace levels are changed through TraceManager, tracers
 * write to a daily log under the working path taken from the settings, and a broken settings file
 * is rebuilt from defaults. TraceManager, CAppSettings and CSettingsFactory are static, so the
 * constructor sets the settings source, working path and Studio context before each test. Dispose
 * reapplies the context, clears the settings and deletes the folder. ReadTraceFile also reapplies
 * the context before reading, so the log is complete.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Vision.Settings;
using Xunit;

namespace Vision.Trace.Tests
{
    /// <summary>
    /// Vision trace: the desktop trace writes to files under the working path set in the
    /// settings. TraceManager, the path manager and the settings are static, so every test is in
    /// this one class, shares one working folder and starts from a fresh context.
    /// </summary>
    public class TraceTests : IDisposable
    {
        /// <summary>
        /// Static, so every test writes under one folder that is unique per run.
        /// </summary>
        private static readonly string WorkingPath = Path.Combine(Path.GetTempPath(), "VisionTraceTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Folder under the working path where the Trace and Settings subfolders are expected.
        /// </summary>
        private static readonly string HomeEdition = Path.Combine(WorkingPath, "Prirenor", "Enterprise");

        public TraceTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "WorkingPath", WorkingPath } });
            // Both the application settings and the trace manager use the Studio context, which
            // the log file name BATrace_Studio_*.log reflects.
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

        /// <summary>
        /// Reads the current settings, changes the level of the trace with this name, then saves
        /// them under the same Id. Single throws if the name is absent or appears twice.
        /// </summary>
        private static void SetLevel(string sTraceName, TraceLevel eLevel)
        {
            TraceVO oTrace = TraceManager.GetTraceVO();
            oTrace.Settings.TraceSettings.Single(s => s.TraceName == sTraceName).Level = eLevel;
            TraceManager.ModifyTrace(oTrace.Id, new TraceVO(oTrace.Id, oTrace.Settings));
        }

        private static string ReadTraceFile()
        {
            // Closing the listeners releases the day's file.
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Studio, true);
            // Single fails unless exactly one matching log exists in the Trace folder.
            string sFile = Directory.GetFiles(Path.Combine(HomeEdition, "Trace"), "BATrace_Studio_*.log").Single();
            return File.ReadAllText(sFile);
        }

        [Fact]
        public void Tracer_WritesToTheDailyFile_OnlyTheLevelsItsSettingAllows()
        {
            // Warning lets warnings and errors through and drops information messages.
            SetLevel("Rules.Custom", TraceLevel.Warning);

            Tracer oTracer = TraceManager.GetTrace(PrireNorTraces.Rules_Custom);
            oTracer.TraceInformation("info-message");
            oTracer.TraceWarning("warning-message");
            oTracer.TraceError("error-message");
            // Workflow keeps its default level, Off as the reset test shows, so this error is not
            // written.
            TraceManager.GetTrace(PrireNorTraces.Workflow).TraceError("workflow-is-off");

            string sText = ReadTraceFile();
            Assert.StartsWith("#Software: Prirenor Studio", sText);
            // Each line carries the level word and the parts of the trace name in upper case,
            // padded with dashes.
            Assert.Contains(" WARN RULES--------------- CUSTOM-------------- warning-message", sText);
            Assert.Contains(" ERROR RULES--------------- CUSTOM-------------- error-message", sText);
            Assert.DoesNotContain("info-message", sText);
            Assert.DoesNotContain("workflow-is-off", sText);
            // Saving a level also wrote the settings file.
            Assert.True(File.Exists(Path.Combine(HomeEdition, "Settings", "TraceSettings.xml")));
        }

        [Fact]
        public void BeginAndEnd_IndentTheLinesBetweenThem()
        {
            // Info is enough for Begin, WriteLine and End to be written.
            SetLevel("Render", TraceLevel.Info);

            Tracer oTracer = TraceManager.GetTrace(PrireNorTraces.Render);
            oTracer.Begin("outer");
            oTracer.WriteLine("inside");
            oTracer.End();

            string[] asLines = ReadTraceFile().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Contains(asLines, l => l.EndsWith("-------------------- BEGIN: outer"));
            // A line between Begin and End gains one extra space of indent after the padded name.
            Assert.Contains(asLines, l => l.EndsWith("--------------------  inside"));
            Assert.Contains(asLines, l => l.EndsWith("-------------------- END"));
        }

        [Theory]
        [InlineData("Rules.Unknown")]
        [InlineData("rules")]
        public void GetTrace_OfAnUnregisteredKey_Throws(string sKey)
        {
            // Keys are matched exactly, so an unknown child name and a lower-case parent name both
            // throw.
            Assert.Throws<ArgumentException>(() => TraceManager.GetTrace(sKey));
        }

        [Fact]
        public void SettingsFileThatIsBrokenOrOutdated_IsResetToTheDefaults()
        {
            string sFile = Path.Combine(HomeEdition, "Settings", "TraceSettings.xml");
            // Saving a level first creates the settings file, so the writes below replace an
            // existing file.
            SetLevel("Rules", TraceLevel.Verbose);

            // Well-formed XML in an older layout is expected to be reset just like the unreadable
            // file below.
            File.WriteAllText(sFile, "<TraceConfiguration><TraceSettingsObject><Name>Rules</Name><Level>Verbose</Level></TraceSettingsObject></TraceConfiguration>");
            TraceVO oOutdated = TraceManager.GetTraceVO();
            File.WriteAllText(sFile, "not xml");
            TraceVO oBroken = TraceManager.GetTraceVO();

            foreach (TraceVO oTrace in new[] { oOutdated, oBroken })
            {
                // Reset means one entry per PrireNorTraces member, all at Off.
                Assert.Equal(Enum.GetNames(typeof(PrireNorTraces)).Length, oTrace.Settings.TraceSettings.Count);
                Assert.All(oTrace.Settings.TraceSettings, s => Assert.Equal(TraceLevel.Off, s.Level));
            }
        }

        [Fact]
        public void GetSpecificSettings_GroupsByCategory_CommonInExecutionAndConfiguration()
        {
            TraceVO oTrace = TraceManager.GetTraceVO();

            // Execution and Configuration each include the Common traces, while each leaves out
            // the other's own traces.
            var execution = TraceManager.GetSpecificSettings(oTrace, TraceSet.Execution).Select(s => s.TraceName).ToList();
            var common = TraceManager.GetSpecificSettings(oTrace, TraceSet.Common).Select(s => s.TraceName).ToList();
            var configuration = TraceManager.GetSpecificSettings(oTrace, TraceSet.Configuration).Select(s => s.TraceName).ToList();

            Assert.Equal(new[] { "EntityManager", "EntityManager.MD" }, common);
            Assert.Contains("Workflow.Assignment", execution);
            Assert.Contains("LDAP", execution);
            Assert.DoesNotContain("Process", execution);
            Assert.Contains("Process", configuration);
            Assert.DoesNotContain("Scheduler", configuration);
            Assert.True(common.All(execution.Contains) && common.All(configuration.Contains));
            // All returns the very list held in the settings, not a copy.
            Assert.Same(oTrace.Settings.TraceSettings, TraceManager.GetSpecificSettings(oTrace, TraceSet.All));
        }

        // The web and scheduler contexts keep their trace settings in the database (BATrace);
        // when it cannot be reached, saving says which trace operation failed (TraceRsc).
        [Fact]
        public void SavingTheWebTraceWithoutItsDatabaseSaysWhatFailed()
        {
            // Cleans before re-initializing, so only the new parameters, including a database
            // provider and an unreachable DSN, are in effect.
            CSettingsFactory.Clean();
            CSettingsFactory.Initialize(new Hashtable { { "WorkingPath", WorkingPath }, { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", "Data Source=localhost,1;Initial Catalog=BPM;Connect Timeout=2" } });
            // The Web context takes its trace settings from the database, so creating the default
            // trace needs a connection.
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Web, true);

            var ex = Assert.ThrowsAny<Exception>(() => TraceManager.CreateDefaultTrace());

            // The message starts with the name of the operation that failed, and the expected text
            // is compared exactly as the resource gives it.
            Assert.StartsWith("Création de la trace : getTraceDAById()", ex.Message);
        }
    }
}
