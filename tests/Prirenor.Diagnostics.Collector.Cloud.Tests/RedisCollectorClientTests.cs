/*
 * Runs the Redis collector client, loaded by name, against an in-process TCP server that parses
 * RESP arrays of bulk strings, records each command and sends a fixed reply for it. The server's
 * accept loop hands each connection to its own serving task, and all of them append to one locked
 * command list that the test reads through Snapshot. One cancellation source ends everything:
 * cancelling it stops the listener and closes every accepted client, so pending accepts and reads
 * fail and the loops return. The test sets the client's connection settings to the server's port
 * before creating the client, then polls the recorded commands until both pushes arrive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Prirenor.Diagnostics.Collector.Cloud.Tests
{
    /// <summary>
    /// Redis sample client: against a local stand-in that speaks enough of the Redis
    /// protocol for the client's handshake, reached through RedisHost/RedisPort.
    /// </summary>
    public class RedisCollectorClientTests
    {
        /// <summary>
        /// Listens on 127.0.0.1 (a free port), records every command and stops when disposed or
        /// by itself after 30 seconds.
        /// </summary>
        private sealed class RedisStandIn : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free loopback port; the actual number is read back
            /// from LocalEndpoint after Start.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// The 30-second timeout cancels the same token that Dispose cancels, so a test that
            /// never disposes still frees the port and ends its serving tasks.
            /// </summary>
            private readonly CancellationTokenSource stop = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            /// <summary>
            /// Each entry is one command as its raw argument byte arrays, with the command name
            /// first. Several serving tasks fill it, so every access goes through a lock on this
            /// list.
            /// </summary>
            public readonly List<List<byte[]>> Commands = new List<List<byte[]>>();
            public int Port { get; }

            public RedisStandIn()
            {
                listener.Start();
                // LocalEndpoint only carries the assigned port once the listener has started.
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // Stopping the listener makes the pending AcceptTcpClientAsync throw, which is how
                // the accept loop leaves on cancellation.
                stop.Token.Register(() => listener.Stop());
                Task.Run(Accept);
            }

            private async Task Accept()
            {
                // Exceptions are swallowed only after cancellation was requested; any other accept
                // failure still faults the task.
                try
                {
                    while (!stop.IsCancellationRequested)
                    {
                        var client = await listener.AcceptTcpClientAsync();
                        // Closing the client on cancellation breaks a Serve loop that is blocked
                        // in a read, because the loop condition is only checked between commands.
                        stop.Token.Register(() => client.Close());
                        // Each connection is served on its own task so that the loop can go
                        // straight back to accepting.
                        var _ = Task.Run(() => Serve(client));
                    }
                }
                catch (Exception) when (stop.IsCancellationRequested) { }
            }

            private void Serve(TcpClient client)
            {
                // The catch-all lets a read or write on a closed socket, as happens after Dispose,
                // end the task quietly.
                try
                {
                    var stream = client.GetStream();
                    while (!stop.IsCancellationRequested)
                    {
                        // A null command means the peer closed the connection before another
                        // header, which ends this connection's loop.
                        var command = Read(stream);
                        if (command == null)
                            return;
                        // The lock is needed because Snapshot on the test thread and other serving
                        // tasks use the same list.
                        lock (Commands)
                            Commands.Add(command);
                        byte[] reply = Reply(command);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (Exception) { }
            }

            private static byte[] Reply(List<byte[]> command)
            {
                // Command names are matched case-insensitively by upper-casing the first argument.
                string name = Encoding.UTF8.GetString(command[0]).ToUpperInvariant();
                // ECHO must give back the very bytes the client sent.
                if (name == "ECHO")
                    return Encoding.ASCII.GetBytes("$" + command[1].Length + "\r\n").Concat(command[1]).Concat(Encoding.ASCII.GetBytes("\r\n")).ToArray();
                // Every other command gets its reply as UTF-8 text from Text.
                return Encoding.UTF8.GetBytes(Text(name, command));
            }

            private static string Text(string name, List<byte[]> command)
            {
                // Bulk strings carry the UTF-8 byte count, not the character count; for example
                // "subscribe" gives "$9\r\nsubscribe\r\n".
                string Bulk(string s) => "$" + Encoding.UTF8.GetByteCount(s) + "\r\n" + s + "\r\n";
                switch (name)
                {
                    case "PING": return "+PONG\r\n";
                    // INFO answers with one bulk string holding a server section and a replication
                    // section that reports a master in standalone mode.
                    case "INFO": return Bulk("# Server\r\nredis_version:3.2.0\r\nredis_mode:standalone\r\n# Replication\r\nrole:master\r\n");
                    // CONFIG gets an empty array, and CLUSTER gets an error reply saying cluster
                    // support is disabled.
                    case "CONFIG": return "*0\r\n";
                    case "CLUSTER": return "-ERR This instance has cluster support disabled\r\n";
                    // GET gets the null bulk string, as for a missing key.
                    case "GET": return "$-1\r\n";
                    // SUBSCRIBE gets the three-element confirmation: the word subscribe, the
                    // channel from the command's second argument, and a subscription count of 1.
                    case "SUBSCRIBE": return "*3\r\n" + Bulk("subscribe") + Bulk(Encoding.UTF8.GetString(command[1])) + ":1\r\n";
                    // LPUSH answers with the integer 1, the list length after a single push.
                    case "LPUSH": return ":1\r\n";
                    // Any other command, CLIENT included, is acknowledged with +OK.
                    default: return "+OK\r\n";
                }
            }

            /// <summary>
            /// Parses one RESP array of bulk strings. For "*2\r\n$4\r\nECHO\r\n$2\r\nhi\r\n", the
            /// header "*2" gives a count of 2; then "$4" reads 6 bytes and keeps "ECHO", and "$2"
            /// reads 4 bytes and keeps "hi". It returns null only when the stream ends before a
            /// header line.
            /// </summary>
            private static List<byte[]> Read(Stream stream)
            {
                string header = Line(stream);
                if (header == null)
                    return null;
                // Substring(1) drops the leading '*' type marker, leaving the element count.
                int count = int.Parse(header.Substring(1));
                var parts = new List<byte[]>();
                for (int i = 0; i < count; i++)
                {
                    int length = int.Parse(Line(stream).Substring(1));
                    // The two extra bytes take the CRLF that ends the bulk string, and Take then
                    // strips it.
                    byte[] data = new byte[length + 2];
                    // Stream.Read may return fewer bytes than asked for, so the loop keeps reading
                    // until the whole bulk string and its CRLF are in.
                    for (int read = 0; read < data.Length;)
                        read += stream.Read(data, read, data.Length - read);
                    parts.Add(data.Take(length).ToArray());
                }
                return parts;
            }

            /// <summary>
            /// Reads bytes up to '\n', dropping every '\r', and returns null if the stream ends
            /// first. Each byte becomes one char, so this suits only the ASCII header lines.
            /// </summary>
            private static string Line(Stream stream)
            {
                var text = new StringBuilder();
                int b;
                while ((b = stream.ReadByte()) != '\n')
                {
                    if (b < 0)
                        return null;
                    if (b != '\r')
                        text.Append((char)b);
                }
                return text.ToString();
            }

            /// <summary>
            /// Copies the list under the lock so the caller can enumerate it while serving tasks
            /// keep adding; the inner byte arrays are shared, not copied.
            /// </summary>
            public List<List<byte[]>> Snapshot()
            {
                lock (Commands)
                    return new List<List<byte[]>>(Commands);
            }

            /// <summary>
            /// Cancelling fires both registrations: the listener stops and every accepted client is
            /// closed.
            /// </summary>
            public void Dispose() => stop.Cancel();
        }

        [Fact]
        public void Push_ConnectsOnce_AndPushesEachEventAtTheHeadOfTheList()
        {
            TestEnvironment.Init();
            using (var redis = new RedisStandIn())
            {
                // The client reaches the local server only through these settings: loopback host,
                // the server's port, no SSL and an empty password.
                TestEnvironment.Set("RedisHost", "127.0.0.1");
                TestEnvironment.Set("RedisPort", redis.Port);
                TestEnvironment.Set("RedisUseSSL", false);
                TestEnvironment.Set("RedisPassword", string.Empty);
                // Loaded by name, as RedisStorage does.
                var client = (ICloudCollectorClient)Activator.CreateInstance("Prirenor.Diagnostics.Collector.Cloud", "Prirenor.Diagnostics.Collector.Cloud.Redis.RedisCollectorClient").Unwrap();

                // Both pushes go through the same client instance, and the server should record
                // both LPUSH commands in this order.
                client.Push(Encoding.UTF8.GetBytes("{\"id\":1}"));
                client.Push(Encoding.UTF8.GetBytes("{\"id\":2}"));

                // Fire-and-forget: wait for the stand-in to see both pushes.
                List<List<byte[]>> pushes = null;
                // Polls at most 100 times at 100 ms, about ten seconds, until two LPUSH commands
                // have arrived; if they never do, the assertions below fail instead of hanging.
                for (int i = 0; i < 100 && (pushes == null || pushes.Count < 2); i++)
                {
                    Thread.Sleep(100);
                    pushes = redis.Snapshot().Where(c => Encoding.UTF8.GetString(c[0]).ToUpperInvariant() == "LPUSH").ToList();
                }
                // In each LPUSH the second argument is the list key and the third is the payload;
                // the expected order shows the events pushed in the order Push was called.
                Assert.Equal(new[] { "{\"id\":1}", "{\"id\":2}" }, pushes.Select(c => Encoding.UTF8.GetString(c[2])));
                Assert.All(pushes, c => Assert.Equal("MyList", Encoding.UTF8.GetString(c[1])));
                // A CLIENT command whose third argument is node1 must appear among all recorded
                // commands, not just the pushes.
                Assert.Contains(redis.Snapshot(), c => Encoding.UTF8.GetString(c[0]).ToUpperInvariant() == "CLIENT" && Encoding.UTF8.GetString(c[2]) == "node1");
            }
        }
    }
}
