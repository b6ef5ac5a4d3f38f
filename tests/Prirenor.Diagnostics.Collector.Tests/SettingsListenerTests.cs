/*
 * Drives SettingsListener while BusyPort already holds its port, so the listening thread cannot
 * bind and has to end on its own. Configure loads settings with a unique node name, giving each
 * test its own file-system path and trace file under a shared temporary folder. One test reads
 * that trace to see the recovery loop give up. The other pulls the private RequestArrive handler
 * out of the listener by reflection, calls it directly with a request buffer, and checks the JSON
 * answer and the logging filter it changes. Both tests join the listener thread so it does not
 * outlive them.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Prirenor.Diagnostics.Collector.Tests
{
    /// <summary>
    /// The settings listener on SettingsServicePort. Each listener here finds its port taken
    /// and ends by itself: a listening one ends only through Stop(), whose thread abort under Mono
    /// lands inside the trace writes and takes the process down.
    /// </summary>
    public class SettingsListenerTests
    {
        /// <summary>
        /// One folder per test run, shared by both tests; the GUID in the name keeps separate runs
        /// apart.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "PrirenorSettingsListenerTests_" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void SettingsListener_OnATakenPort_GivesUpAfterItsRecoveryAttempts()
        {
            using (var busy = new BusyPort())
            {
                // Settings are loaded first so that the listener is created on the held port.
                string traceFile = Configure(busy.Port);

                // The private ServerListener does the socket work, and its listen thread is what
                // the test waits on.
                ServerListener listener = ListenerOf(new SettingsListener());

                // Join returns true only if the thread ended within 20 seconds, after running out
                // of attempts.
                Assert.True(listener.listenthread.Join(TimeSpan.FromSeconds(20)));
                string trace = File.ReadAllText(traceFile);
                Assert.Contains("SOCKET EXCEPTION IN THE RECOVERY LOOP", trace);
                Assert.Contains("Number of attempts exceeded limit", trace);
            }
        }

        [Theory]
        [InlineData("{\"diagnosticsenabled\":true,\"events\":{\"Query\":{\"enabled\":false,\"threshold\":5}}}", "succeed")]
        [InlineData("{\"diagnosticsenabled\":true,\"events\":", "error")]
        public void RequestArrive_UpdatesTheLoggingFilter_OrAnswersTheError(string request, string expected)
        {
            using (var busy = new BusyPort())
            {
                Configure(busy.Port);
                ServerListener listener = ListenerOf(new SettingsListener());
                // RequestArrive is a private delegate field; taking it lets a request be handled
                // without any connection.
                var handler = (RequestArriveHandler)typeof(ServerListener).GetField("RequestArrive", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(listener);

                // Zeros after the request, as in a whole receive buffer, are tolerated.
                byte[] buffer = new byte[8192];
                // The request fills the start of the 8192-byte buffer, and the rest stays zero.
                Encoding.UTF8.GetBytes(request).CopyTo(buffer, 0);
                // The handler returns its JSON answer as UTF-8 bytes.
                JObject response = JObject.Parse(Encoding.UTF8.GetString(handler(buffer)));

                Assert.Equal(expected, (string)response["result"]);
                if (expected == "succeed")
                    Assert.False((bool)EventLoggingFilter.Default.GetFilterSettings()["events"]["Query"]["Enabled"]);
                else
                    Assert.Contains("JsonReaderException", (string)response["exception"]);
                // The thread still has to give up on the held port; waiting for it keeps it from
                // running on into later tests.
                Assert.True(listener.listenthread.Join(TimeSpan.FromSeconds(20)));
            }
        }

        /// <summary>
        /// Settings as the scheduler's app settings give them; returns the listener's trace file.
        /// </summary>
        private static string Configure(int port)
        {
            Directory.CreateDirectory(Folder);
            // A fresh node name on every call gives a fresh FileSystemPath and trace file name, so
            // one test never reads another's trace.
            string node = "node" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The defaults turn Query on with threshold 100, so the succeed case shows a change to
            // disabled.
            DiagnosticsCollectorSettings.DefaultDiagnosticsSettings = "{\"diagnosticsenabled\":true,\"events\":{\"Query\":{\"enabled\":true,\"threshold\":100}}}";
            DiagnosticsCollectorSettings.LoadSettings(new NameValueCollection
            {
                { "DiagnosticsEnabled", "true" },
                { "RaiseSettingsService", "true" },
                { "SettingsServicePort", port.ToString() },
                { "DiagnosticSettingsFolder", Folder },
                { "FileSystemPath", Path.Combine(Folder, node) },
            });
            // The listener's trace file path is made of the folder, the node name and a fixed
            // suffix.
            return Path.Combine(Folder, node + "_SETTINGS_LISTENER_TRACE.txt");
        }

        private static ServerListener ListenerOf(SettingsListener settingsListener)
        {
            // The listener field is private, so reflection is the only way to reach it from here.
            return (ServerListener)typeof(SettingsListener).GetField("listener", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(settingsListener);
        }

        /// <summary>
        /// A free port, held open on every address.
        /// </summary>
        private sealed class BusyPort : IDisposable
        {
            /// <summary>
            /// Binding to IPAddress.Any on port 0 takes a free port on every address, so the
            /// settings listener's bind to that port fails whichever address it uses.
            /// </summary>
            private readonly TcpListener holder = new TcpListener(IPAddress.Any, 0);

            public BusyPort()
            {
                holder.Start();
            }

            public int Port
            {
                get { return ((IPEndPoint)holder.LocalEndpoint).Port; }
            }

            public void Dispose()
            {
                holder.Stop();
            }
        }
    }
}
