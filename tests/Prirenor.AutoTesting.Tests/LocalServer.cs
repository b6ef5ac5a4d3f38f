/*
 * The constructor reserves a free loopback port, starts an HttpListener on it, and runs Serve in
 * the background without waiting for it. Serve takes one request at a time: it records the method,
 * path, content type, headers and UTF-8 body, then writes the answer function's result with the
 * fixed content type. Serve and the test both end the server through the same Dispose, which stops
 * the listener only while it is still listening.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Prirenor.AutoTesting.Tests
{
    /// <summary>
    /// A local HTTP server on 127.0.0.1 (a free port) that records each request and answers it with
    /// the given body, or the body the given function makes of it. It stops when disposed, or by
    /// itself after 30 seconds.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        internal sealed class Request
        {
            public string Method;
            public string Path;
            public string ContentType;
            public WebHeaderCollection Headers;
            public string Body;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Func<Request, string> answer;
        private readonly string answerType;
        /// <summary>
        /// Serve adds to Requests under a lock on the list. A test reads it after its call has
        /// returned its answer.
        /// </summary>
        public readonly List<Request> Requests = new List<Request>();
        public string Address { get; }

        /// <summary>
        /// The constant answer is wrapped in a function that ignores the request.
        /// </summary>
        public LocalServer(string answer, string answerType) : this(request => answer, answerType)
        {
        }

        public LocalServer(Func<Request, string> answer, string answerType)
        {
            this.answer = answer;
            this.answerType = answerType;
            // Port 0 lets the system pick a free port, and the probe is stopped so HttpListener
            // can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            // The deadline is created once, so the 30 seconds count from the server's start, not
            // from the last request.
            var deadline = Task.Delay(TimeSpan.FromSeconds(30));
            try
            {
                while (listener.IsListening)
                {
                    var next = listener.GetContextAsync();
                    // When the deadline finishes first, the loop ends and the finally block stops
                    // the listener.
                    if (await Task.WhenAny(next, deadline) == deadline)
                        break;
                    // WhenAny returned next, so it has completed and Result does not block.
                    var context = next.Result;
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    var request = new Request { Method = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath, ContentType = context.Request.ContentType, Headers = (WebHeaderCollection)context.Request.Headers, Body = body };
                    lock (Requests)
                        Requests.Add(request);
                    var bytes = Encoding.UTF8.GetBytes(answer(request));
                    context.Response.ContentType = answerType;
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
            catch (Exception) when (!listener.IsListening)
            {
            }
            finally
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            // The IsListening check lets Dispose run twice, once from the test and once from
            // Serve's finally block.
            if (listener.IsListening)
                listener.Stop();
        }
    }
}
