using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Prirenor.AutoTesting.UI.ConsoleTestRunner;
using Prirenor.AutoTesting.UI.RecorderService;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Xunit;

namespace Prirenor.AutoTesting.UI.Tests
{
    public class ToolTests
    {
        /// <summary>J113 console runner: a folder without scenarios runs through the real facade and finishes.</summary>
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

        /// <summary>J113 window: MainView is built with its WinForms views and shown (under Xvfb), then closed.</summary>
        [Fact]
        public void MainView_IsCreatedWithItsViewsAndShown()
        {
            StandInResourceManager.Install(typeof(Properties.Resources));
            AppDomain.CurrentDomain.ResourceResolve += EmptyMainViewResources;
            var app = TestApplicationBuilder.Build(ApplicationType.Windows);

            try
            {
                using (var window = app.MainWindow)
                {
                    window.Show();
                    Application.DoEvents();

                    Assert.True(window.Visible);
                    var controls = AllControls(window).ToList();
                    Assert.Contains(controls, c => c is SummaryView);
                    Assert.Contains(controls, c => c is ScenarioListView);
                    Assert.Contains(controls, c => c is TasksView);
                    Assert.Contains(controls, c => c is DataAssertView);
                    Assert.Contains(controls, c => c is MessagesView);
                    window.Close();
                }
            }
            finally
            {
                AppDomain.CurrentDomain.ResourceResolve -= EmptyMainViewResources;
            }
        }

        /// <summary>J113 recorder: when the WCF host cannot be opened the launcher reports the error and does not throw.</summary>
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

        private static System.Reflection.Assembly EmptyMainViewResources(object sender, ResolveEventArgs e)
        {
            return e.Name == "Prirenor.AutoTesting.UI.Tool.View.WinForms.MainView.resources" ? typeof(ToolTests).Assembly : null;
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
