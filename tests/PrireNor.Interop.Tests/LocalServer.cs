/*
 * Runs an HTTP endpoint on a free loopback port for tests. A background thread serves one request
 * at a time. It reads the whole body, records the request as a Received, and passes it to the
 * handler. It then writes back the status, content type and body from the handler's tuple. A
 * handler exception becomes a 500 plain-text answer carrying its message. Dispose closes the
 * listener, which makes GetContext throw and lets the thread return.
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
    /// <summary>A request the local server received.</summary>
    internal sealed class Received
    {
        public string Method;
        public string Path;
        public string Query;
        public string ContentType;
        public string Authorization;
        public string SoapAction;
        public string Body;
    }

    /// <summary>
    /// An HTTP endpoint on 127.0.0.1 (free port) that answers each request with the handler's
    /// status, content type and body, and keeps what it received.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<Received, Tuple<int, string, string>> _handler;
        private readonly Thread _thread;

        public readonly List<Received> Requests = new List<Received>();

        public LocalServer(Func<Received, Tuple<int, string, string>> handler)
        {
            _handler = handler;
            // A TcpListener on port 0 finds a free port, then releases it so the HttpListener
            // prefix can name that port explicitly.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + Port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public int Port { get; }

        public string Url { get; }

        /// <summary>
        /// The tuple is ordered (status, content type, body), unlike this method's parameters.
        /// Serve reads the fields in that tuple order.
        /// </summary>
        public static Tuple<int, string, string> Answer(int status, string body, string contentType = "application/json")
        {
            return Tuple.Create(status, contentType, body);
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch
                {
                    // GetContext throws once the listener is closed, and returning ends the
                    // serving thread.
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                var received = new Received
                {
                    Method = context.Request.HttpMethod,
                    Path = context.Request.Url.AbsolutePath,
                    Query = context.Request.Url.Query,
                    ContentType = context.Request.ContentType,
                    Authorization = context.Request.Headers["Authorization"],
                    SoapAction = context.Request.Headers["SOAPAction"],
                    Body = body
                };
                // The request is recorded before the handler runs, so it is kept even when the
                // handler throws.
                lock (Requests)
                {
                    Requests.Add(received);
                }

                Tuple<int, string, string> answer;
                try
                {
                    answer = _handler(received);
                }
                catch (Exception e)
                {
                    // The exception message becomes the response body.
                    answer = Answer(500, e.Message, "text/plain");
                }

                // A null body is sent as empty. The content length counts UTF-8 bytes, not
                // characters.
                var bytes = Encoding.UTF8.GetBytes(answer.Item3 ?? string.Empty);
                context.Response.StatusCode = answer.Item1;
                context.Response.ContentType = answer.Item2;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                // Closing the response sends it and finishes this request before the loop waits
                // for the next one.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
