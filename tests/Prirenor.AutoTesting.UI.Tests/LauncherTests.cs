using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Prirenor.AutoTesting.UI.Tests
{
    public class LauncherTests
    {
        private static readonly MethodInfo Main = typeof(Launcher).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>The built exe starts under Mono, parses the exit option and ends.</summary>
        [Fact]
        public void Exe_WithExitOption_ParsesAndExits()
        {
            var exe = typeof(Launcher).Assembly.Location;
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" exit")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = TempFolder.Create()
            };

            using (var process = Process.Start(start))
            {
                // A Debug build waits for one more command; none comes.
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.True(process.ExitCode == 0, output);
                Assert.Equal(string.Empty, output.Trim());
            }
        }

        /// <summary>
        /// The launcher builds the application with all its modules (metadata, persistence, engine, tool)
        /// from a provider and connection string; the container gives the console view and the facade it runs.
        /// </summary>
        [Fact]
        public void BuildApplication_WithAllModules_ResolvesTheConsoleViewAndFacade()
        {
            Launcher.Options = new AutoTestingOptions();
            Launcher.RestartApplication(ApplicationType.Console, "MSSqlClient", "Server=nowhere.invalid;Database=none;User Id=u;Password=p");

            Assert.NotNull(Launcher.Application.ConsoleView);
            Assert.Equal("Prirenor.AutoTesting.AutoTestingFacade", Launcher.Application.AutoTestingFacade.GetType().FullName);
        }

        /// <summary>
        /// Scenarios on the launcher's application: a recording's new case and work items are built
        /// through the catalog's data store, whose persister factory takes Prirenor.Injection's
        /// injector from the container; a collection in between must not leave it an empty one.
        /// </summary>
        [Fact]
        public void BuildApplication_AfterACollection_BuildsARecordingThroughTheCatalogServices()
        {
            Launcher.Options = new AutoTestingOptions();
            Launcher.RestartApplication(ApplicationType.Console, "MSSqlClient", "Server=nowhere.invalid;Database=none;User Id=u;Password=p");
            GC.Collect();
            GC.WaitForPendingFinalizers();

            var header = new ScenarioHeaderModel { Name = "RegisterRequest", Type = ScenarioType.Process };
            var options = new OptionsModel { FolderForExecutionLog = TempFolder.Create(), FolderForRecordingLog = TempFolder.Create() };
            var scenario = JObject.Parse(Launcher.Application.AutoTestingFacade.BuildScenario(header, ScenarioRunTests.Recording.Replace('\'', '"'), options));

            Assert.Equal("101", (string)scenario["requests"][1]["params"]["idCase"]);
            Assert.Equal("GETWORKITEMS", (string)scenario["requests"][2]["action"]);
        }

        /// <summary>An option line the parser rejects shows the general help (the HelpText resource).</summary>
        [Theory]
        [InlineData("")]
        [InlineData("/?")]
        [InlineData("console")]
        [InlineData("win /all /bogus")]
        public void Main_InvalidArguments_ShowsHelp(string line)
        {
            var args = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            using (var console = new ConsoleCapture())
            {
                Main.Invoke(null, new object[] { args });
                Assert.StartsWith("Usage: ", console.Text);
            }
        }

        /// <summary>ShowTopic shows the application information; the options it parsed become Launcher.Options.</summary>
        [Fact]
        public void Main_ShowTopic_ShowsAppInfoWithParsedOptions()
        {
            using (var console = new ConsoleCapture())
            {
                Main.Invoke(null, new object[] { new[] { "/ShowTopic", "/all", "/H", "http://portal" } });
                Assert.StartsWith("Visual Studio / AutoTesting.UI.exe  runs the AutoTesting feature", console.Text);
            }
            Assert.Equal(AutoTestingOptions.StartMode.ShowTopic, Launcher.Options.Mode);
            Assert.Equal("http://portal/", Launcher.Options.HostUrl);
        }
    }
}
