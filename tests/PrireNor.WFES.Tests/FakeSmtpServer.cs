/*
 * Listens on a loopback port chosen by the operating system and serves one SMTP client at a time
 * on a background thread, answering every command with a success code. The lines a client sends
 * between DATA and a lone "." are joined into one string and added, under a lock, to a list that
 * Messages copies out for the test thread. A test creates the server, points the SMTPServer
 * setting at Address, sends mail and reads Messages; Dispose stops the listener, which makes the
 * blocked accept throw so Serve ends through its catch blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// A minimal SMTP listener on the loopback interface (a free port) that accepts every command
    /// and keeps the DATA of each message, so mail can be sent without a real server.
    /// </summary>
    internal sealed class FakeSmtpServer : IDisposable
    {
        /// <summary>
        /// Port 0 asks the operating system for any free port; the port actually bound is read back
        /// through LocalEndpoint once the listener has started.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Thread _thread;
        /// <summary>
        /// Written by the serving thread and read by the test thread, so every access locks on the
        /// list itself.
        /// </summary>
        private readonly List<string> _messages = new List<string>();

        public FakeSmtpServer()
        {
            _listener.Start();
            // A background thread cannot keep the test process alive if the listener is never
            // stopped.
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>The SMTPServer setting that reaches this listener.</summary>
        public string Address => "localhost:" + Port;

        public List<string> Messages
        {
            // Returns a copy taken under the lock, so a caller can enumerate it while the serving
            // thread adds; messages stored later do not appear in it.
            get { lock (_messages) { return new List<string>(_messages); } }
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = _listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    using (var reader = new StreamReader(stream, Encoding.ASCII))
                    using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                    {
                        writer.WriteLine("220 localhost ready");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string command = line.ToUpperInvariant();
                            if (command.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 end with <CRLF>.<CRLF>");
                                var data = new StringBuilder();
                                while ((line = reader.ReadLine()) != null && line != ".")
                                {
                                    data.AppendLine(line);
                                }
                                // The message is stored before the 250 reply goes out, so a sender
                                // that waits for that reply already finds it in Messages.
                                lock (_messages) { _messages.Add(data.ToString()); }
                                writer.WriteLine("250 queued");
                            }
                            else if (command.StartsWith("QUIT"))
                            {
                                writer.WriteLine("221 bye");
                                break;
                            }
                            else
                            {
                                writer.WriteLine("250 ok");
                            }
                        }
                    }
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (ObjectDisposedException)
            {
            }
            catch (IOException)
            {
            }
            catch (InvalidOperationException)
            {
                // stopped before the first accept
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
