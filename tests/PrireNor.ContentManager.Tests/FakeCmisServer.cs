/*
 * Serves HTTP one connection at a time on a background thread. Serve accepts a client, and Handle
 * reads the request line, headers and body (fixed length or chunked) and parses the SOAP envelope.
 * Handle then records the path, the operation name and the operation element in Requests, and
 * writes back the handler's answer wrapped in an envelope with Connection: close. The listener
 * binds port 0 at construction, so Url reports the port actually assigned. Dispose stops the
 * listener, which makes the blocked accept throw and ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace PrireNor.ContentManager.Tests
{
    /// <summary>
    /// A CMIS 1.0 web services endpoint on a free loopback port, speaking only the SOAP requests
    /// the tests make. The answer for a request comes from the handler (path, operation); a null
    /// answer is an HTTP 404.
    /// </summary>
    internal sealed class FakeCmisServer : IDisposable
    {
        /// <summary>
        /// The CMIS 1.0 messaging and core namespaces, which handlers and tests use to build and
        /// read elements.
        /// </summary>
        internal const string Msg = "http://docs.oasis-open.org/ns/cmis/messaging/200908/";
        internal const string Core = "http://docs.oasis-open.org/ns/cmis/core/200908/";

        private readonly TcpListener _listener;
        private readonly Func<string, string, XElement, string> _handler;
        private readonly Thread _thread;
        /// <summary>
        /// Marked volatile so the server thread sees the write made by Dispose without taking a
        /// lock.
        /// </summary>
        private volatile bool _stopped;

        /// <summary>
        /// Each entry is the request path, the local name of the first Body child, and that element
        /// itself, in arrival order. Additions lock the list.
        /// </summary>
        internal readonly List<Tuple<string, string, XElement>> Requests = new List<Tuple<string, string, XElement>>();

        internal FakeCmisServer(Func<string, string, XElement, string> handler)
        {
            _handler = handler;
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            // A background thread, so a server that is never disposed does not keep the test
            // process alive.
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        internal string Url
        {
            // The port is read from the bound endpoint because port 0 was requested.
            get { return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/cmis"; }
        }

        internal static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + body + "</soap:Body></soap:Envelope>";
        }

        private void Serve()
        {
            while (!_stopped)
            {
                TcpClient client;
                try
                {
                    // Blocks until a client connects. Once Dispose stops the listener, this call
                    // throws and Serve returns.
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                using (client)
                {
                    try
                    {
                        // An IOException, such as a client closing early or a short body, ends
                        // only this connection, and the loop goes on to the next one.
                        Handle(client.GetStream());
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        private void Handle(NetworkStream stream)
        {
            // Only one request is read per connection, because the reply closes the connection.
            string requestLine = ReadLine(stream);
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string line;
            while ((line = ReadLine(stream)).Length > 0)
            {
                int colon = line.IndexOf(':');
                // Header names are compared without regard to case, and a repeated header keeps
                // its last value.
                headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            string value;
            // A client that sends "Expect: 100-continue" waits for this interim reply before it
            // sends the body.
            if (headers.TryGetValue("Expect", out value) && value.StartsWith("100", StringComparison.Ordinal))
            {
                Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            }
            byte[] body;
            // Content-Length gives the exact body size. Without it, the body is read as chunked
            // transfer encoding.
            if (headers.TryGetValue("Content-Length", out value))
            {
                body = ReadBytes(stream, int.Parse(value));
            }
            else
            {
                var chunks = new MemoryStream();
                int size;
                // Each chunk starts with a hexadecimal size line, with any extension after ';'
                // dropped. For example, "1a" means 26 bytes. A size of zero ends the loop.
                while ((size = Convert.ToInt32(ReadLine(stream).Split(';')[0], 16)) > 0)
                {
                    byte[] chunk = ReadBytes(stream, size);
                    chunks.Write(chunk, 0, chunk.Length);
                    // Consumes the line break that follows each chunk's data.
                    ReadLine(stream);
                }
                // Reads the line that closes the chunked body.
                ReadLine(stream);
                body = chunks.ToArray();
            }

            // The second token of a request line such as "POST /cmis/ObjectService.svc/basic
            // HTTP/1.1" is the path the handler switches on.
            string path = requestLine.Split(' ')[1];
            // Body and its first child are found by local name only, so the envelope's namespace
            // prefix does not matter.
            XElement operation = XDocument.Parse(Encoding.UTF8.GetString(body)).Root
                .Elements().First(e => e.Name.LocalName == "Body").Elements().First();
            lock (Requests)
            {
                Requests.Add(Tuple.Create(path, operation.Name.LocalName, operation));
            }

            // The handler is called outside the lock, with the same three values that were just
            // recorded.
            string answer = _handler(path, operation.Name.LocalName, operation);
            // A null answer becomes a plain-text "not found" sent with a 404 status.
            byte[] content = Encoding.UTF8.GetBytes(answer == null ? "not found" : Envelope(answer));
            Write(stream, (answer == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\n" +
                "Content-Type: " + (answer == null ? "text/plain" : "text/xml; charset=utf-8") + "\r\n" +
                "Content-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads bytes up to LF, drops CR, and casts each byte to a char, so only ASCII text reads
        /// correctly. At end of stream it returns what it has, which is empty if nothing was read.
        /// </summary>
        private static string ReadLine(Stream stream)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
            {
                if (b != '\r')
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Loops because Read may return fewer bytes than asked for. An end of stream before count
        /// bytes throws IOException, which Serve absorbs.
        /// </summary>
        private static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new IOException("connection closed");
                }
                read += n;
            }
            return buffer;
        }

        /// <summary>
        /// Stopping the listener unblocks AcceptTcpClient in Serve. The thread is not waited for.
        /// </summary>
        public void Dispose()
        {
            _stopped = true;
            _listener.Stop();
        }
    }
}
