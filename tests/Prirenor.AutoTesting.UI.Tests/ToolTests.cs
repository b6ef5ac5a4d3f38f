using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Prirenor.AutoTesting.Tests;
using Prirenor.AutoTesting.UI.ConsoleTestRunner;
using Prirenor.AutoTesting.UI.RecorderService;
using Prirenor.AutoTesting.UI.Tool.View.WinForms;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Prirenor.AutoTesting.UI.Tests
{
    public class ToolTests
    {
        private const string Database = "Server=127.0.0.1;Database=none;User Id=u;Password=p";

        /// <summary>A scenario whose requests need no render definitions from the catalog database.</summary>
        private const string EventsScenario =
            "{\"name\":\"Events\",\"type\":\"process\",\"version\":\"1.2\",\"requests\":[" +
            "{\"taskName\":\"\",\"action\":\"QUICKLOGIN\",\"url\":\"Rest/Users/QuickLogin\",\"params\":{\"userName\":\"domain\\\\admon\"},\"assert\":[],\"requestCount\":1}," +
            "{\"taskName\":\"\",\"action\":\"GETEVENTS\",\"url\":\"Rest/Cases/101/Events\",\"params\":{\"idCase\":\"101\"},\"assert\":[{\"type\":\"workflow\",\"elements\":[{\"equals\":{\"type\":\"success\"}}]}],\"requestCount\":2}]}";

        private static readonly MethodInfo Main = typeof(Launcher).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>A recorded run: a new case, its work items and the next step (ids 101 and 501, mapped on replay).</summary>
        private const string RegisterScenario =
            "{\"name\":\"RegisterRequest\",\"type\":\"process\",\"version\":\"1.2\",\"requests\":[" +
            "{\"taskName\":\"\",\"action\":\"NEWCASE\",\"url\":\"Handlers/Render\",\"params\":{\"h_action\":\"NEWCASE\",\"idWfClass\":\"3\",\"idCase\":\"101\"},\"assert\":[{\"type\":\"workflow\",\"elements\":[{\"equals\":{\"type\":\"Success\"}}]}],\"requestCount\":1}," +
            "{\"taskName\":\"Register\",\"action\":\"GETWORKITEMS\",\"url\":\"Rest/Cases/101/WorkItems\",\"params\":{\"idCase\":\"101\",\"workItems\":\"[{\\\"idWorkItem\\\":501,\\\"idTask\\\":7}]\"},\"assert\":[],\"requestCount\":2}," +
            "{\"taskName\":\"Register\",\"action\":\"NEXT\",\"url\":\"Handlers/Render\",\"params\":{\"h_action\":\"NEXT\",\"h_idCase\":\"101\",\"h_idWorkitem\":\"501\"},\"assert\":[],\"requestCount\":3}]}";

        /// <summary>Runs the built exe in a working folder and gives back what it printed.</summary>
        private static string RunExe(string work, string arguments)
        {
            var start = new ProcessStartInfo("mono", "\"" + typeof(Launcher).Assembly.Location + "\" " + arguments)
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = work };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(start))
            {
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return output;
            }
        }

        /// <summary>
        /// Console runner, from the built exe: the scenarios of a folder run against the portal
        /// the command line names, the recorded case and work item are mapped to the new ones, and the
        /// run is written to the log folder its configuration names.
        /// </summary>
        [Fact]
        public void Exe_ConsoleMode_RunsTheFolderScenariosAndLogsTheRun()
        {
            // A path that starts with "/" reads as an option, so the folder is given relative to the
            // working folder.
            var work = TempFolder.Create();
            Directory.CreateDirectory(Path.Combine(work, "scenarios"));
            File.WriteAllText(Path.Combine(work, "scenarios", "register.test"), RegisterScenario);
            using (var server = new LocalServer(ScenarioRunTests.Portal, "application/json"))
            {
                var output = RunExe(work, string.Format("console scenarios /H {0} /PROVIDER MSSqlClient /DSN \"{1}\"", server.Address, Database));

                Assert.Contains("Scenario Completed: RegisterRequest IdCase: 202", output);
                Assert.Contains("TEST RUN FINISHED", output);
                Assert.Equal(new[] { "/Handlers/Render", "/Rest/Cases/202/WorkItems", "/Handlers/Render" }, server.Requests.Select(r => r.Path));
                Assert.Equal("h_action=NEXT&h_idCase=202&h_idWorkitem=602", server.Requests[2].Body);
            }
            var log = Directory.GetFiles(Path.Combine(work, "Log"), "*.log", SearchOption.AllDirectories).Select(File.ReadAllText).ToList();
            Assert.Contains(log, text => text.Contains("Rest/Cases/202/WorkItems"));
        }

        /// <summary>
        /// Console /all, from the built exe: the program's daily-build list (its
        /// Resources/RunAllScenarios.xml, pointed at the local portal) runs the scenarios of its
        /// project's folder; a failing scenario stops the daily build and says why.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Exe_ConsoleAll_RunsTheScenariosOfTheDailyBuildList(bool portalAnswers)
        {
            var work = TempFolder.Create();
            var list = XDocument.Load(Path.Combine(Path.GetDirectoryName(typeof(Launcher).Assembly.Location), "Resources", "RunAllScenarios.xml"));
            var project = list.Descendants("TestProject").Single();
            var folder = Path.Combine(work, "Resources", "Scenarios", project.Attribute("AutoTestFilesFolder").Value);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "register.test"), RegisterScenario);
            using (var server = new LocalServer(r => portalAnswers ? ScenarioRunTests.Portal(r) : "{\"status\":\"error\",\"message\":\"No such class\"}", "application/json"))
            {
                project.SetAttributeValue("WebAppUrl", server.Address);
                list.Save(Path.Combine(work, "Resources", "RunAllScenarios.xml"));

                var output = RunExe(work, "console /all /PROVIDER MSSqlClient /DSN \"" + Database + "\"");

                Assert.Contains("Running Project " + project.Attribute("ProjectName").Value, output);
                if (portalAnswers)
                {
                    Assert.Contains("All Test Scenarios Ok", output);
                    Assert.Equal("/Rest/Cases/202/WorkItems", server.Requests[1].Path);
                }
                else
                {
                    Assert.DoesNotContain("All Test Scenarios Ok", output);
                    Assert.Contains("No such class", output);
                    Assert.Single(server.Requests);
                }
            }
        }

        /// <summary>Console runner: a folder without scenarios runs through the real facade and finishes.</summary>
        [Fact]
        public void TestRunner_EmptyScenarioFolder_RunsThroughFacadeAndFinishes()
        {
            var app = TestApplicationBuilder.Build(ApplicationType.Console);
            var folder = TempFolder.Create();
            var currentDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = TempFolder.Create();
            try
            {
                using (var console = new ConsoleCapture())
                {
                    new TestRunner().Main(new[] { "console", folder, "/I", "1" }, app.AutoTestingFacade);

                    Assert.Contains("Test case file read!", console.Text);
                    Assert.Contains("Task started.", console.Text);
                    Assert.Contains("TEST RUN FINISHED!!", console.Text);
                }
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
            }
        }

        /// <summary>A scenario file that does not exist is reported and nothing runs.</summary>
        [Fact]
        public void TestRunner_MissingScenarioFile_ReportsTheErrorAndRunsNothing()
        {
            var app = TestApplicationBuilder.Build(ApplicationType.Console);
            var file = Path.Combine(TempFolder.Create(), "missing.test");
            using (var console = new ConsoleCapture())
            {
                new TestRunner().Main(new[] { "console", file }, app.AutoTestingFacade);

                Assert.Contains("The file " + file + " does not exist", console.Text);
                Assert.DoesNotContain("Task started.", console.Text);
                Assert.DoesNotContain("TEST RUN FINISHED!!", console.Text);
            }
        }

        /// <summary>
        /// Main opens the window (under Xvfb); its Open folder button, answered with a folder of
        /// scenarios, lists them and shows the selected one's summary.
        /// </summary>
        [Fact]
        public void Main_WindowMode_OpensTheWindowAndListsTheScenariosOfAFolder()
        {
            var folder = TempFolder.Create();
            File.WriteAllText(Path.Combine(folder, "events.test"), EventsScenario);
            File.WriteAllText(Path.Combine(folder, "second.test"), EventsScenario.Replace("\"Events\"", "\"Second\""));
            List<string> listed = null;
            string requestCount = null;
            Exception error = null;

            var thread = new Thread(() =>
            {
                EventHandler opened = null;
                opened = (sender, e) =>
                {
                    var window = Application.OpenForms.OfType<MainView>().FirstOrDefault();
                    if (window == null) return;
                    Application.Idle -= opened;
                    try
                    {
                        ((FolderBrowserDialog)Field(window, "FolderBrowserDialog")).SelectedPath = folder;
                        EventHandler answer = null;
                        answer = (s, a) =>
                        {
                            var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != window && f.Visible);
                            if (dialog == null) return;
                            Application.Idle -= answer;
                            dialog.DialogResult = DialogResult.OK;
                        };
                        Application.Idle += answer;
                        ((Button)Field(window, "BtnOpenDir")).PerformClick();
                        listed = AllControls(window).OfType<ScenarioListView>().Single().Scenarios;
                        requestCount = AllControls(window).OfType<SummaryView>().Single().RequestCount;
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    window.Close();
                };
                Application.Idle += opened;
                using (new ConsoleCapture())
                {
                    Main.Invoke(null, new object[] { new[] { "win", "/all", "/H", "http://127.0.0.1:1/", "/PROVIDER", "MSSqlClient", "/DSN", Database } });
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            Assert.True(thread.Join(60000));
            Assert.Null(error);
            Assert.Equal(new[] { "events.test", "second.test" }, listed.OrderBy(n => n));
            Assert.Equal("2", requestCount);
        }

        /// <summary>
        /// Recorder: its WCF host opens on this machine; recorded requests handed to the service it
        /// hosts are built into a scenario file. (The browser posts them as one wrapped JSON body with two
        /// members, which Mono's WCF web host cannot read; so the test hands them to the hosted service.)
        /// </summary>
        [Fact]
        public void ServiceLauncher_RecordedRequestsPostedToTheHost_AreSavedAsAScenario()
        {
            TestApplicationBuilder.Build(ApplicationType.Console);
            var launcher = new ServiceLauncher { Options = new AutoTestingOptions { HostUrl = "http://portal/" } };
            var currentDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = TempFolder.Create();
            try
            {
                using (new ConsoleCapture())
                {
                    launcher.LaunchRecorder();
                }
                var host = (ServiceHost)Field(launcher, "_recorderHost");
                Assert.Equal(CommunicationState.Opened, host.State);
                var saved = host.SingletonInstance.GetType().GetMethod("SendRecordedRequests").Invoke(host.SingletonInstance,
                    new object[] { "{\"name\":\"RegisterRequest\",\"type\":\"process\"}", ScenarioRunTests.Recording.Replace('\'', '"') });
                var answer = JsonConvert.SerializeObject(saved);

                var location = (string)JObject.Parse(answer)["location"];
                Assert.StartsWith("RegisterRequest_", (string)JObject.Parse(answer)["fileName"]);
                var scenario = JObject.Parse(File.ReadAllText(location));
                Assert.Equal("RegisterRequest", (string)scenario["name"]);
                Assert.Equal(4, ((JArray)scenario["requests"]).Count);
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
                ((ServiceHost)Field(launcher, "_recorderHost"))?.Close();
            }
        }

        /// <summary>Recorder: when the WCF host cannot be opened the launcher reports the error and does not throw.</summary>
        [Fact]
        public void ServiceLauncher_HostCannotOpen_ReportsTheError()
        {
            TestApplicationBuilder.Build(ApplicationType.Console);
            var messages = new List<string>();
            var launcher = new ServiceLauncher { Options = new AutoTestingOptions { HostUrl = "http://portal/" } };
            launcher.OnServiceResponse += (sender, e) => messages.Add(e.Message);

            // The host listens on http://localhost/ (port 80); the port is held here, so the host
            // cannot open whether or not this process could bind it.
            var blocker = new TcpListener(IPAddress.Any, 80);
            try { blocker.Start(); } catch (SocketException) { blocker = null; }
            try
            {
                using (new ConsoleCapture())
                {
                    launcher.LaunchRecorder();
                }
            }
            finally
            {
                if (blocker != null) blocker.Stop();
            }

            Assert.Equal("The Recorder service is starting...", messages.First());
            Assert.Contains(messages, m => m.StartsWith("There was an error launching the recorder service. Error: "));
            Assert.DoesNotContain(messages, m => m.StartsWith("Launching Recorder Interface"));
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var descendant in AllControls(child)) yield return descendant;
            }
        }
    }
}
