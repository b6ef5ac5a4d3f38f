/*
 * Runs the internal POP3 connector against a local one-connection POP3 server and a recording
 * event log. The constructor registers the log in a SimpleInjector container and installs it as
 * the service locator's injector; Dispose disposes the container again. The tests cover fetching
 * every message in order and logging then rethrowing a socket error when nothing listens. They
 * also cover how the model's SSL flag and port strings become connector settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Aspose.Email;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.MD.BusinessLogic.EmailIntegration;
using Prirenor.MD.BusinessLogic.EmailIntegration.Interfaces;
using Prirenor.MD.BusinessLogic.EmailIntegration.Models;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Xunit;

namespace Prirenor.MD.BusinessLogic.Tests
{
    /// <summary>The POP3 connector of the email integration, as the scheduler's browser uses it.</summary>
    public class EmailIntegrationTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own container
        /// and log.
        /// </summary>
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();
        private readonly RecordingEventLog _eventLog = new RecordingEventLog();

        public EmailIntegrationTests()
        {
            _injector.RegisterInstance<IEventLogService>(_eventLog);
            // The service locator is shared by the whole process, so this replaces any injector an
            // earlier test installed.
            ServiceLocatorInstance.Instance.Injector = _injector;
        }

        public void Dispose()
        {
            _injector.Dispose();
        }

        // The connector is internal; the program gets it through IEmailProtocolConnector.
        private static IEmailProtocolConnector NewPop3Connector()
        {
            Type type = typeof(IEmailProtocolConnector).Assembly.GetType("Prirenor.MD.BusinessLogic.EmailIntegration.Pop3Connector");
            // The connector's constructor is not public, hence the true argument.
            return (IEmailProtocolConnector)Activator.CreateInstance(type, true);
        }

        private static EmailIntegrationConnectionModel Model(int port, string ssl = "0")
        {
            // SSL defaults to "0" because the responder speaks plain text; the empty password is
            // fine since the responder accepts any USER and PASS.
            return new EmailIntegrationConnectionModel
            {
                Protocol = EmailProtocol.POP3,
                EmailIntegrationHost = "127.0.0.1",
                EmailIntegrationPort = port.ToString(),
                EmailIntegrationEnableSSL = ssl,
                EmailIntegrationUsername = "cases@example.test",
                EmailIntegrationPassword = string.Empty
            };
        }

        [Fact]
        public void CheckForNewEmailsFetchesEveryMessageOfTheMailbox()
        {
            var messages = new[]
            {
                Mime("<a1@example.test>", "Case 1001", "Printer broken"),
                Mime("<a2@example.test>", "Case 1002", "Need access"),
            };
            using (var server = new Pop3Responder(messages))
            {
                IEmailProtocolConnector connector = NewPop3Connector();
                // BuildParams has to run before CheckForNewEmails, as it copies host, port and
                // flags from the model into the connector.
                connector.BuildParams(Model(server.Port));

                List<MailMessage> mails = connector.CheckForNewEmails();

                Assert.Equal(new[] { "Case 1001", "Case 1002" }, mails.Select(m => m.Subject));
                Assert.Contains("Need access", mails[1].Body);
                // The id handed on is a hash of the header id and the date, not the header itself.
                Assert.DoesNotContain(mails, m => m.MessageId.Contains("@example.test"));
                Assert.NotEqual(mails[0].MessageId, mails[1].MessageId);
                // The second message was fetched with RETR 2; POP3 numbers messages from 1.
                Assert.Contains("RETR 2", server.Commands);
                // The last command sent is QUIT, so the connector ends the session after fetching.
                Assert.Equal("QUIT", server.Commands.Last());
            }
        }

        [Fact]
        public void CheckForNewEmailsLogsAndRethrowsWhenTheServerRefuses()
        {
            // Binding port 0 lets the system pick a free port; stopping the listener at once
            // leaves a port with nothing behind it, so the connection is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            IEmailProtocolConnector connector = NewPop3Connector();
            connector.BuildParams(Model(closedPort));

            Assert.ThrowsAny<SocketException>(() => connector.CheckForNewEmails());
            // Exactly one error entry, carrying the connector's prefix, is written before the
            // exception reaches the caller.
            Assert.Single(_eventLog.Errors, e => e.StartsWith("Error EMailIntegration Pop3Connector: "));
        }

        [Theory]
        [InlineData("1", true)]
        [InlineData("true", false)]
        [InlineData("0", false)]
        public void BuildParamsFromModelTurnsSslOnOnlyForOne(string enableSsl, bool expected)
        {
            IEmailProtocolConnector connector = NewPop3Connector();
            connector.BuildParams(Model(995, enableSsl));

            // EnableSsl is read by reflection because the interface does not expose it; only "1"
            // turns it on, while "true" leaves it off.
            Assert.Equal(expected, connector.GetType().GetProperty("EnableSsl").GetValue(connector));
        }

        [Fact]
        public void BuildParamsFromModelLeavesAnEmptyPortToTheClient()
        {
            IEmailProtocolConnector connector = NewPop3Connector();
            EmailIntegrationConnectionModel model = Model(0);
            model.EmailIntegrationPort = string.Empty;
            connector.BuildParams(model);

            // An empty port string ends up as -1.
            Assert.Equal(-1, connector.GetType().GetProperty("Port").GetValue(connector));
        }

        private static string Mime(string messageId, string subject, string body)
        {
            // Headers, a blank line, then the body, all with CRLF line endings; the fixed Date
            // header is part of what the message id hash is built from.
            return "Message-ID: " + messageId + "\r\nDate: Sun, 13 Dec 2026 10:00:00 +0000\r\nFrom: customer@example.test\r\n" +
                   "To: cases@example.test\r\nSubject: " + subject + "\r\nContent-Type: text/plain; charset=us-ascii\r\n\r\n" + body + "\r\n";
        }

        private class RecordingEventLog : IEventLogService
        {
            /// <summary>
            /// Collects the entry text from every error overload; the informational writes are
            /// dropped.
            /// </summary>
            public readonly List<string> Errors = new List<string>();

            public void WriteErrorInEventLog(string logEntry) => Errors.Add(logEntry);

            public void WriteErrorInEventLog(string logEntry, EventLogEntryType entryType) => Errors.Add(logEntry);

            public void WriteErrorInEventLog(string eventName, string logEntry) => Errors.Add(logEntry);

            public void WriteInformationInEventLog(string eventName, string logEntry)
            {
            }

            public void WriteEntryServiceInEventLog(string serviceName, string logEntry, EventLogEntryType entryType)
            {
            }
        }

        /// <summary>A one-connection POP3 server on 127.0.0.1 with a fixed mailbox (USER/PASS, STAT, RETR, QUIT).</summary>
        private sealed class Pop3Responder : IDisposable
        {
            /// <summary>
            /// Port 0 again: the listener gets a free loopback port, which is read back through
            /// Port.
            /// </summary>
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly string[] _messages;
            private readonly Task _serve;

            public readonly List<string> Commands = new List<string>();

            public Pop3Responder(string[] messages)
            {
                _messages = messages;
                _listener.Start();
                // Serve runs on a pool thread, so the constructor returns while the listener waits
                // for the connector.
                _serve = Task.Run(() => Serve());
            }

            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            private void Serve()
            {
                // Accepts exactly one client; once that connection ends, the task finishes.
                using (TcpClient client = _listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                using (var reader = new StreamReader(stream, Encoding.ASCII))
                using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    // The greeting the client waits for before it sends USER.
                    writer.WriteLine("+OK POP3 ready");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Added under a lock because the list is written from the serving task
                        // while the test thread reads it.
                        lock (Commands) Commands.Add(line);
                        string[] parts = line.Split(' ');
                        switch (parts[0].ToUpperInvariant())
                        {
                            case "USER":
                            case "PASS":
                            case "NOOP":
                                writer.WriteLine("+OK");
                                break;
                            case "STAT":
                                // STAT answers the count and the total size in characters; for
                                // example, messages of 150 and 140 characters give "+OK 2 290".
                                writer.WriteLine("+OK " + _messages.Length + " " + _messages.Sum(m => m.Length));
                                break;
                            case "LIST":
                                writer.WriteLine("+OK");
                                for (int i = 0; i < _messages.Length; i++) writer.WriteLine((i + 1) + " " + _messages[i].Length);
                                writer.WriteLine(".");
                                break;
                            case "RETR":
                                writer.WriteLine("+OK");
                                // Write rather than WriteLine because each message already ends in
                                // CRLF; the "." line that follows ends the multi-line reply.
                                writer.Write(_messages[int.Parse(parts[1]) - 1]);
                                writer.WriteLine(".");
                                break;
                            case "QUIT":
                                writer.WriteLine("+OK bye");
                                // Returning after QUIT disposes the client and stream and ends the
                                // task.
                                return;
                            default:
                                writer.WriteLine("-ERR unknown command");
                                break;
                        }
                    }
                }
            }

            public void Dispose()
            {
                // Stopping the listener releases an AcceptTcpClient still waiting if no client
                // ever connected; that failure comes out of Wait as an AggregateException, and the
                // wait is capped at five seconds.
                _listener.Stop();
                try { _serve.Wait(5000); } catch (AggregateException) { }
            }
        }
    }
}
