/*
 * Serves a small POP3 mailbox on a loopback port. A single background thread accepts one client at
 * a time, sends the greeting, and reads commands line by line. Every command is recorded in
 * Commands, and only CAPA, STAT, RETR, USER, PASS, NOOP and QUIT are answered. After QUIT, or when
 * the client disconnects, the connection is closed and the next client is accepted. Dispose stops
 * the listener, which makes the blocked accept throw and ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PrireNor.Interop.Tests
{
    /// <summary>
    /// A minimal POP3 mailbox on the loopback interface (a free port) holding the given messages
    /// (MIME texts) for one user; it keeps the commands it was sent.
    /// </summary>
    internal sealed class LocalPop3Server : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system choose a free port, which Port reads back once the
        /// listener has started.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string[] _messages;
        public readonly List<string> Commands = new List<string>();

        public LocalPop3Server(params string[] messages)
        {
            _messages = messages;
            _listener.Start();
            // The thread is a background thread so it does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (var client = _listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    using (var reader = new StreamReader(stream, Encoding.ASCII))
                    using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                    {
                        writer.WriteLine("+OK ready");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Tests read Commands from their own thread, hence the lock.
                            lock (Commands) { Commands.Add(line); }
                            var command = line.Split(' ');
                            switch (command[0].ToUpperInvariant())
                            {
                                case "CAPA": writer.WriteLine("+OK"); writer.WriteLine("USER"); writer.WriteLine("."); break;
                                // The size is the total character count of all messages. For
                                // example, texts of 10 and 20 characters give "+OK 2 30".
                                case "STAT": writer.WriteLine("+OK " + _messages.Length + " " + string.Concat(_messages).Length); break;
                                case "RETR":
                                    writer.WriteLine("+OK");
                                    // Message numbers start at 1. Line endings are normalized to
                                    // "\n" and each line is sent with CRLF. A line starting with
                                    // "." gets an extra dot, so no message line can be read as the
                                    // closing ".".
                                    foreach (var text in _messages[int.Parse(command[1]) - 1].Replace("\r\n", "\n").Split('\n'))
                                    {
                                        writer.WriteLine(text.StartsWith(".") ? "." + text : text);
                                    }
                                    writer.WriteLine(".");
                                    break;
                                // Setting line to null makes the check after the switch leave the
                                // read loop. The using blocks then close the connection.
                                case "QUIT": writer.WriteLine("+OK bye"); line = null; break;
                                case "USER": case "PASS": case "NOOP": writer.WriteLine("+OK"); break;
                                default: writer.WriteLine("-ERR unknown"); break;
                            }
                            if (line == null) break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        /// <summary>
        /// Stopping the listener makes AcceptTcpClient throw, and Serve's catch ends the thread.
        /// </summary>
        public void Dispose() => _listener.Stop();
    }
}
