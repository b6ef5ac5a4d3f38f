/*
 * Checks that storages keep event bytes intact and that availability checks give an answer rather
 * than throw. The Application Insights storage is observed through a Trace listener, file storage
 * through the .log files it leaves, and the error log through GetErrorLogs. The web-service check
 * runs first against a loopback port with nothing listening, then against an HttpListener that
 * answers with a chunked SOAP fault.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Prirenor.Diagnostics.Collector.Health;
using Prirenor.Diagnostics.Collector.Serializers.Objects;
using Xunit;

namespace Prirenor.Diagnostics.Collector.Tests
{
    /// <summary>
    /// Events and errors the collector writes are kept whole; availability checks answer
    /// instead of throwing.
    /// </summary>
    public class EventStorageAndAvailabilityTests
    {
        public EventStorageAndAvailabilityTests()
        {
            TestEnvironment.Init();
        }

        [Fact]
        public void ApplicationInsightsStorage_TracesTheEventBytes()
        {
            var output = new StringWriter();
            var traceListener = new TextWriterTraceListener(output);
            // The storage writes through System.Diagnostics.Trace, so a listener on a StringWriter
            // captures what it sends.
            Trace.Listeners.Add(traceListener);
            try
            {
                new ApplicationInsightsStorage("ai").Write(new ByteSerializedEvent(Encoding.UTF8.GetBytes("{\"EventType\":\"Query\"}")));
                // Flushed before removal so that the writer holds all the output.
                traceListener.Flush();
            }
            finally
            {
                // Trace.Listeners is process-wide, so the listener is removed even if the write
                // throws.
                Trace.Listeners.Remove(traceListener);
            }

            // The trace carries the event as Base64, and decoding it must give back the exact JSON
            // bytes; FromBase64String skips whitespace, so a trailing newline from the trace does
            // not matter.
            Assert.Equal("{\"EventType\":\"Query\"}", Encoding.UTF8.GetString(Convert.FromBase64String(output.ToString())));
        }

        [Fact]
        public void FileSystemStorage_RotatingSeveralTimesInOneSecond_KeepsEveryEvent()
        {
            string folder = TestEnvironment.UseFileSystemPath("rotate-often");
            // A 1-byte limit makes every event fill its file, so five writes rotate several times
            // within a second; the log names must still differ and every event must survive.
            TestEnvironment.Set("LoggingSizeLimit", 1L);
            try
            {
                EventStorage storage = EventStorageFactory.CreateStorage("FILESYSTEM", "events");
                foreach (string evt in new[] { "e1", "e2", "e3", "e4", "e5" })
                    storage.Write(new ByteSerializedEvent(Encoding.UTF8.GetBytes(evt)));
                storage.Close();

                // Sorting the file names ordinally must give the write order, and joining the logs
                // must give all five events, each with its newline, none lost or overwritten.
                Assert.Equal("e1\ne2\ne3\ne4\ne5\n", string.Concat(Directory.GetFiles(folder, "*.log").OrderBy(f => f, StringComparer.Ordinal).Select(File.ReadAllText)));
            }
            finally
            {
                // Restores the shared limit even when the assertion fails.
                TestEnvironment.Set("LoggingSizeLimit", 26214400L);
            }
        }

        [Fact]
        public void RegisterError_PlainTextContent_IsStoredWithoutCaseNumber()
        {
            string user = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var log = new FileSystemErrorLog();

            // Content that is not JSON is still stored, even though no case number can be read
            // from it.
            Guid id = log.RegisterError("Timeout calling service", "Timeout after 30 s", null, user, "node1");

            ErrorLogItem item = log.GetErrorLogs(user).Single();
            Assert.Equal(id, item.Id);
            // This is the same "N/A" that JSON without a CaseNumber gives.
            Assert.Equal("N/A", item.CaseNumber);
        }

        /// <summary>A local port nothing listens on: one the system gave out, let go again.</summary>
        private static int FreePort()
        {
            // Port 0 asks the system for a free port, and Stop releases it so that a connection to
            // it is refused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void WebServiceCheck_HostRefusingTheConnection_IsUnavailable()
        {
            // A refused connection makes IsAvailable return false rather than throw.
            Assert.False(new WebServiceAvilabilityTest("http://127.0.0.1:" + FreePort() + "/Service.asmx", "Ping").IsAvailable());
        }

        // A SOAP fault sent chunked has no content length; it still proves the service answered.
        [Fact]
        public void WebServiceCheck_ChunkedSoapFault_IsAvailable()
        {
            string address = "http://127.0.0.1:" + FreePort() + "/";
            // HttpListener prefixes must end in '/', which address does.
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            try
            {
                Task serve = Task.Run(() =>
                {
                    // Serves exactly one request, reading its body to the end before answering.
                    HttpListenerContext context = listener.GetContext();
                    context.Request.InputStream.CopyTo(Stream.Null);
                    byte[] fault = Encoding.UTF8.GetBytes("<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\"><soap:Body><soap:Fault/></soap:Body></soap:Envelope>");
                    // Status 500 with a SOAP Fault body, sent chunked, leaves the response without
                    // a Content-Length header.
                    context.Response.StatusCode = 500;
                    context.Response.SendChunked = true;
                    context.Response.OutputStream.Write(fault, 0, fault.Length);
                    context.Response.Close();
                });

                // Runs on the test thread while the serve task answers the single request.
                Assert.True(new WebServiceAvilabilityTest(address + "Service.asmx", "Ping").IsAvailable());
                // Waits up to ten seconds for the serve task so that the response is finished
                // before the listener closes.
                serve.Wait(TimeSpan.FromSeconds(10));
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
