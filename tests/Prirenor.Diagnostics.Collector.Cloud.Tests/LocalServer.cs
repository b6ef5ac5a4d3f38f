/*
 * Serve runs on a background task. For each request it records the request in Requests under that
 * list's lock, passes it to the responder, then closes the response. Snapshot copies the list
 * under the same lock for readers on other threads. Dispose stops the listener, which ends the
 * loop; the loop's finally also calls Dispose, so it can run twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Prirenor.Diagnostics.Collector.Cloud.Tests
{
    /// <summary>
    /// A local HTTP server on 127.0.0.1 (a free port) that records each request and answers it
    /// through the given responder. It stops when disposed, or by itself after 60 seconds.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        internal sealed class Request
        {
            public string Method;
            public string PathAndQuery;
            public WebHeaderCollection Headers;
            public byte[] Body;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Action<Request, HttpListenerResponse> responder;
        public readonly List<Request> Requests = new List<Request>();
        public int Port { get; }
        public string Address { get; }

        public LocalServer(Action<Request, HttpListenerResponse> responder)
        {
            this.responder = responder;
            // Binding a TcpListener to port 0 lets the system pick a free port. The probe is then
            // stopped so the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + Port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            // One deadline covers the server's whole life, not each request.
            var deadline = Task.Delay(TimeSpan.FromSeconds(60));
            try
            {
                while (listener.IsListening)
                {
                    var next = listener.GetContextAsync();
                    if (await Task.WhenAny(next, deadline) == deadline)
                        break;
                    var context = next.Result;
                    var body = new MemoryStream();
                    // The body is copied out before the responder runs, so the recorded request
                    // keeps the bytes.
                    context.Request.InputStream.CopyTo(body);
                    var request = new Request { Method = context.Request.HttpMethod, PathAndQuery = context.Request.Url.PathAndQuery, Headers = (WebHeaderCollection)context.Request.Headers, Body = body.ToArray() };
                    lock (Requests)
                        Requests.Add(request);
                    responder(request, context.Response);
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

        public List<Request> Snapshot()
        {
            lock (Requests)
                return new List<Request>(Requests);
        }

        public void Dispose()
        {
            // The check keeps a second Dispose, one from the test and one from the loop's finally,
            // from stopping the listener twice.
            if (listener.IsListening)
                listener.Stop();
        }
    }
}
