/*
 * Runs SimulationEngine with no native simulator present and checks that it reports
 * SimulationFailed, never SimulationCompleted, and writes no results file. The mapper tests feed a
 * single XML element to a statistics mapper and check the counters or times it reads: missing
 * attributes default to zero, while non-numeric ones throw.
 */
using System;
using System.IO;
using System.Xml;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.BusinessLogic.Simulation;
using PrireNor.PM.BusinessLogic.Simulation.Results;
using Xunit;

namespace PrireNor.PM.BusinessLogic.Tests
{
    /// <summary>
    /// The simulation engine up to the native LSIM bridge (absent here) and the result mapping the
    /// run feeds.
    /// </summary>
    public class SimulationTests
    {
        [Fact]
        public void Engine_WithoutTheNativeSimulator_ReportsFailureNotCompletion()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pm-sim-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var engine = new SimulationEngine();
            Exception failure = null;
            bool completed = false;
            // Both handlers are attached before the run starts.
            engine.SimulationFailed += (s, e) => failure = e.Exception;
            engine.SimulationCompleted += (s, e) => completed = true;

            // The input file is never created, and the simulated span is one day.
            engine.SetupSimulation(Path.Combine(folder, "input.xml"), Path.Combine(folder, "results.xml"), TimeSpan.FromDays(1));
            // The asserts follow directly, so they rely on the failure having been reported by the
            // time StartSimulation returns.
            engine.StartSimulation();

            Assert.NotNull(failure);
            Assert.False(completed);
            Assert.False(File.Exists(Path.Combine(folder, "results.xml")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void IntermediateEventMapper_ReadsTokenCountersAndDefaultsTheMissingOnes()
        {
            var document = new XmlDocument();
            document.LoadXml("<intermediateEvent numberOfTokensStarted='7' numberOfTokensCompleted='5'/>");

            // GetStatistics returns a general statistics object that has to be cast to the
            // concrete type.
            var statistics = (IntermediateEventStatistics)new IntermediateEventStatisticsMapper().GetStatistics(document.DocumentElement);

            Assert.Equal(7, statistics.NumberOfTokensStarted);
            Assert.Equal(5, statistics.NumberOfTokensCompleted);
            // numberOfTokensFailed is absent, so it reads as 0.
            Assert.Equal(0, statistics.NumberOfTokensFailed);
        }

        [Fact]
        public void IntermediateEventMapper_RejectsANonNumericCounter()
        {
            var document = new XmlDocument();
            document.LoadXml("<intermediateEvent numberOfTokensStarted='many'/>");

            // A malformed value throws FormatException instead of defaulting to 0 as a missing one
            // does.
            Assert.Throws<FormatException>(() => new IntermediateEventStatisticsMapper().GetStatistics(document.DocumentElement));
        }

        [Fact]
        public void ProcessMapper_ReadsTotalTimeFromItsOwnAttribute()
        {
            var document = new XmlDocument();
            document.LoadXml("<process totalTime='120.5' totalTimeBusy='30'/>");

            var statistics = (ProcessStatistics)new ProcessStatisticsMapper().GetStatistics(document.DocumentElement);

            // TotalTime comes from totalTime (120.5) and TotalTimeBusy from totalTimeBusy (30);
            // neither value is taken from the other.
            Assert.Equal(120.5, statistics.TotalTime);
            Assert.Equal(30, statistics.TotalTimeBusy);
        }
    }
}
